/*
 * Runs one node on the adventure map and switches its child views between level marker, locked,
 * coming-soon and gate states. Setting LevelNumber picks the state from the id, and Initialize
 * fills in the label, the earned stars and the objective icon. A tap first passes through the
 * tutorial system. It then opens the gate screen for gate nodes, or records the selected level and
 * notifies the map HUD for level nodes. The gate view depends on whether the gate of the player's
 * current chapter has enough map pieces, not on this cube's own id.
 */
using UnityEngine;
using System.Collections.Generic;
using static DiggyCubesGameScene;
using Holoville.HOTween;

public class MapCube : MonoBehaviour
{
	[SerializeField]
	private GameObject levelMarkerView;
	[SerializeField]
	private GameObject lockedView;
	
	[SerializeField]
	private GameObject comingSoonView;

	[SerializeField]
	private GameObject gateOpenView;
	[SerializeField]
	private GameObject gateIdleOpenView;
	[SerializeField]
	private GameObject gateClosedView;
	[SerializeField]
	private GameObject buildButton;
	
	[SerializeField]
	private SpriteRenderer markerIcon;
	[SerializeField]
	private UnityEngine.UI.Text levelLabel;
	[SerializeField]
	private List<SpriteRenderer> starsList;
	[SerializeField]
	private Sprite beatScoreSprite;
	[SerializeField]
	private Sprite collectCubeSprite;
	[SerializeField]
	private Sprite collectTargetSprite;
	
	[SerializeField]
	private MapTopFriendsInLevel topFriends;
	
	[SerializeField]
	private int levelNumber;	
	/// <summary>
	/// Setting the id also reconfigures the visuals. The last gate id is checked first, so that
	/// node shows as coming soon even if PlayerProfile also counts it as a gate.
	/// </summary>
	public int LevelNumber 
	{   
		get{ return levelNumber; }
		set
		{
			levelNumber = value;
			
			if (levelNumber == LevelDataManager.LastGateNodeId)
				// this is the LAST gate! Coming-soon marker.
			{
				this.SetAsComingSoon ();
			}
			else if(PlayerProfile.IsNodeAGate(levelNumber))	// this is gate.
			{
				this.SetAsGate();
			}
			else 
			{
				this.SetAsLevelMarker ();
			}
		}
	}
	
	/// <summary>
	/// The null checks let a coming-soon cube exist without marker, lock, build or idle-gate views;
	/// comingSoonView itself must be assigned.
	/// </summary>
	public void SetAsComingSoon()
	{
		if(levelMarkerView != null)
			levelMarkerView.SetActive(false);
		if(lockedView != null)
			lockedView.SetActive(false);
		if(buildButton != null)
			buildButton.SetActive(false);

		comingSoonView.SetActive(true);
		
		if(gateIdleOpenView != null)
			gateIdleOpenView.SetActive(false);
	}
	
	/// <summary>
	/// This is a fixed threshold rather than PlayerProfile.IsNodeAGate: any id of 10000 or more
	/// counts as a gate here, and SetLevelAsLocked and MapMarkersManager rely on it.
	/// </summary>
	public bool IsGate
	{
		get{ return levelNumber >= 10000; }
	}
	
	public void SetAsGate()
	{
		this.levelMarkerView.SetActive (false);
		this.lockedView.SetActive (false);
		
		// UpdateGateView decides between the open, idle-open and closed gate views and the build
		// button.
		this.UpdateGateView();
	}
	
	private void SetAsLevelMarker()
	{
		this.levelMarkerView.SetActive (true);
		this.lockedView.SetActive (false);
		this.buildButton.SetActive (false);
	}
	
	private void SetLevelAsLocked()
	{
		this.levelMarkerView.SetActive (false);
		// A locked gate keeps lockedView hidden, so only its own gate views stay visible.
		if(IsGate == false)
			this.lockedView.SetActive (true);
		this.buildButton.SetActive (false);
	}
	
	private void Awake()
	{
		
	}
	
	private void Start () 
	{
		
	}
	
	private void OnDestroy()
	{
		this.levelLabel = null;
		this.markerIcon = null;
		this.starsList.Clear();
	}
	
	/// <summary>
	/// Stars show for each index below starsAchieved. For example, 2 with three star sprites shows
	/// the first two; 0 or less shows none, and anything above Count shows all.
	/// </summary>
	public void Initialize(int starsAchieved = 0, LevelObjectiveType levelObjType = LevelObjectiveType.BeatScore)
	{
		this.levelLabel.text = "" + this.levelNumber;
		this.levelMarkerView.SetActive( true );
		this.lockedView.SetActive( false );
		
		// set stars
		for (int i=0, n = starsList.Count; i<n; ++i) 
		{
			bool active = i<starsAchieved;
			starsList[i].gameObject.SetActive(active);
		}
		
		markerIcon.gameObject.SetActive (true);
		
		// CollectCube and CollectLitter share one icon. An objective type not listed here leaves
		// whatever sprite markerIcon already had.
		switch(levelObjType)
		{
		case LevelObjectiveType.BeatScore:
			markerIcon.sprite = this.beatScoreSprite;
			break;
		case LevelObjectiveType.CollectCube:
		case LevelObjectiveType.CollectLitter:
			markerIcon.sprite = this.collectCubeSprite;
			break;
		case LevelObjectiveType.CollectTargetTiles:
			markerIcon.sprite = this.collectTargetSprite;
			break;
		}
		
	}
	
	public void InitializeTopFriends()
	{
		this.topFriends.Initialize(levelNumber);
	}
	
	public void AddTopFriends(FriendProgress friendProgress)
	{
		// Each social id is added on its own; an empty array adds nothing.
		string[] fbIds = friendProgress.FriendSocialIds;
		for (int i=0; i< fbIds.Length; ++i) 
		{
			topFriends.AddFriend(fbIds[i]);
		}
	}
	
	/// <summary>
	/// Plays the reveal for the earned stars only. Each one is scaled up from zero over 0.3s with
	/// EaseOutBack, its start staggered by i*0.1s, so three stars begin at 0, 0.1 and 0.2s.
	/// </summary>
	public void AnimateStars()
	{
		this.HideAllStars();
		
		int starsAchieved = PlayerProfile.GetInstance().GetStarsForLevel(this.levelNumber);
		Sequence mySequence = new Sequence();
		
		float lapseBeforeNextStarAppears = 0.1f;
		
		int numStars = starsList.Count;
		for (int i=0; i<numStars; ++i) 
		{
			if(i >= starsAchieved)
				continue;
			
	        TweenParms parms = new TweenParms().Ease (EaseType.EaseOutBack);
	        parms.Prop("localScale", Vector3.zero);
	        
	        this.starsList[i].gameObject.SetActive(true);
			mySequence.Insert(i*lapseBeforeNextStarAppears , HOTween.From( this.starsList[i].transform, 0.3f, parms ));
		}
		
		mySequence.Play();
		
	}
	
	public void HideAllStars()
	{
		int numStars = starsList.Count;
		for (int i=0; i<numStars; ++i) 
		{
			this.starsList[i].gameObject.SetActive( false );
		}
	}
	
	public void DisableCube()
	{
		// The last gate node is left untouched so it keeps its coming-soon view. Other nodes are
		// locked and their friends display is re-initialised for this level.
		if( levelNumber == LevelDataManager.LastGateNodeId)
			return;

		SetLevelAsLocked ();
		topFriends.Initialize(levelNumber);
	}
    
	// called only on Levels before player
	public void EnableCube()
	{
		this.levelLabel.gameObject.SetActive (true);
	}
	
	public void OpenBuildGateScreen()
	{
		// Proceeds when no tutorial is running, or when the running tutorial accepts this button
		// through OnButtonClick.
		if ((null == TutorialSystem.Instance || !TutorialSystem.Instance.IsInTutorial)
			|| (TutorialSystem.Instance.IsInTutorial
			    && TutorialSystem.Instance.OnButtonClick("MapCube", "OpenBuildGateScreen")))		
		{
			// The gate screen must already be loaded. The cube is handed over as SelectedMapCube
			// before the screen is shown.
			DCResourcePaidChapterGateScreen gateScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("ChapterGateScreen") as DCResourcePaidChapterGateScreen;
			gateScreen.SelectedMapCube = this;
			
			uGUIScreenManager.GetInstance().AnimationSafeShow("ChapterGateScreen");
		}
	}
	
	public void OnCubeClicked()
	{
		if ((null == TutorialSystem.Instance || !TutorialSystem.Instance.IsInTutorial)
			|| (TutorialSystem.Instance.IsInTutorial
			    && TutorialSystem.Instance.OnButtonClick("MapCube", "OnCubeClicked")))
		{
			// Only ordinary levels are range-checked. The loop finds the player's current chapter
			// and drops taps on levels beyond its LastLevelId; for example, if the chapter ends at
			// 20, tapping 21 returns before analytics or sound. If no chapter matches, there is no
			// restriction.
			if( levelNumber != LevelDataManager.LastGateNodeId && !PlayerProfile.IsNodeAGate(levelNumber))
			{
				// prevent selecting levels ahead of unfinished chapter. That will break player flow.
				for(int i=0;i<AdventureMapLoader.GetInstance().AdventureDataProperty.Count;i++)
				{
					if( AdventureMapLoader.GetInstance().AdventureDataProperty[i].ChapterId == PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs)
					{
						
						if( levelNumber > AdventureMapLoader.GetInstance().AdventureDataProperty[i].LastLevelId )
							return;

						break;
					}
				}
			}
			
			AnalyticsManager.GetInstance().GetAnalytics().FirstAction();
			
			DCSoundManager.GetInstance().PlaySfx("LevelNodeTap", true, 0f);
			
            // then approve this action
			if( levelNumber == LevelDataManager.LastGateNodeId)
			{
				// coming soon screen
                Debug.LogError("OnCubeClicked(): NO COMING SOON SCREEN!");
			}
			else if( PlayerProfile.IsNodeAGate(levelNumber) )   // gate screen?
			{
				OpenBuildGateScreen();
			}
			else
			{
				// required to pass this to uMapLevelScreen to show correct level at next viewing
				PlayerProfile.GetInstance().SelectedLevel = this.levelNumber;
				
				uMapHUDView mapHUDView = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD") as uMapHUDView;
				
				if( mapHUDView != null )
				{
					if(mapHUDView != null)
						mapHUDView.OnCubeClicked();
					else
						Debug.LogWarning("OnCubeClicked : Map HUD does not contain uMapHUDView.");
				}
				else
				{
					Debug.LogWarning("OnCubeClicked : Map HUD not found.");
				}
            }
		}

	}

	/// <summary>
	/// The gate checked is the one for the chapter the player is currently in; this cube's own id
	/// is used only if no chapter matches. With enough pieces, updateFromConstruction picks the
	/// opening view over the idle-open view. Otherwise the closed view and build button are shown.
	/// </summary>
	public void UpdateGateView(bool updateFromConstruction = false)
	{
		int currChDestGate = this.levelNumber;
		for(int i=0;i<LevelDataManager.adventureData.Count;i++)
		{
			
			if( LevelDataManager.adventureData[i].ChapterId == PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs)
			{
				currChDestGate = LevelDataManager.adventureData[i].GateId;
				break;
			}
		}
		
		// Update view
		levelMarkerView.SetActive(false);
		lockedView.SetActive(false);
		
		if( PlayerProfile.GetInstance().DoesGateHaveEnoughMapPieces(currChDestGate) )
		{
			if(updateFromConstruction)
			{
				gateOpenView.SetActive(true);
				gateIdleOpenView.SetActive(false);
			}
			else
			{
				gateOpenView.SetActive(false);
				gateIdleOpenView.SetActive(true);

			}
			
			gateClosedView.SetActive(false);
			buildButton.SetActive(false);
		}
		else
		{
			gateOpenView.SetActive(false);
			gateIdleOpenView.SetActive(false);
			gateClosedView.SetActive(true);
			buildButton.SetActive(true);
		}
	}
}
