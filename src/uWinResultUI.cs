/*
 * Level-complete screen that shows the level name, star rating, objective panel, pearl gain and an
 * animated score count. SetupWinResultData takes the score and banks collected resources. SetupUI
 * then derives stars from that score, picks the objective panel and may grant a three-star gold
 * reward. Show slides the win panel in after a frame; once it lands, it enables the buttons and
 * runs a sequence that reveals stars and counts the score up from zero. Hide slides the panel out
 * and opens screenToOpen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// The default UI that appears when the player completes a level.
/// </summary>
public class uWinResultUI : uGUIScreen
{
	//==========================================================================================
	// MEMBERS:
	//==========================================================================================
	#region Properties

	// UI Objects
	[SerializeField] private RectTransform	winPanel				= null;
	[SerializeField] private Text			levelName				= null;
	[SerializeField] private Text			collectObjLevelScore	= null;
	[SerializeField] private Text			levelScore				= null;
	[SerializeField] private Text			rescueScore				= null;

	[SerializeField] private List< GameObject > scoreStars			= null;

	[SerializeField] private GameObject		panelScoreObjective		= null;		// Reached score goal
	[SerializeField] private GameObject		panelCollectObjective	= null;		// Collected target tiles
	[SerializeField] private GameObject		panelRescue				= null;

	[SerializeField] private uEndGameObjectiveGrid endGameGridUI = null;

	[SerializeField] private Button buttonOnTutorial = null;

	[SerializeField] private Button			buttonReplay			= null;
	[SerializeField] private Button			buttonNext				= null;

	[SerializeField] private GameObject buttonShare					= null;

	[SerializeField] private GameObject		plusOneGoldAnimation	= null;

	[SerializeField] private RectTransform	socialTransform			= null;
	[SerializeField] private Vector3	    mainPanelPosition		= Vector3.zero;
	[SerializeField] private Vector3	    socialPanelPosition		= Vector3.zero;
	[SerializeField] private float			hideValue				= 0.0f;

	[SerializeField] private GameObject			panelLoggedIn		= null;
	[SerializeField] private GameObject			panelLoggedOut		= null;

	[SerializeField] private uFriendsList		friendsList			= null;

	[SerializeField] private Transform rescueFishFishViewParent     = null; //To parent our fish views with.

	[SerializeField] private GameObject pearlGainDisplay			= null;
	[SerializeField] private Text pearlGainText						= null;

	private int					starCount				= 0;
	/// <summary>
	/// Public because HOTween animates this field by name in AnimateScoreAchieved; it also feeds
	/// the star thresholds and the share message.
	/// </summary>
	public int					scoreAchieved			= 0;

	// Animation Properties
	private Sequence		mainAnimSeq				= null;


    public bool IsAnimating
    {
        get
        {
            // No sequence exists before the first AnimatePanel, so the screen reports idle.
            if (mainAnimSeq == null)
                return false;
            return !(mainAnimSeq.isComplete);
        }
    }
	#endregion // Properties

	#region MonoBehaviour Functions
	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Killing the sequence first keeps its update and completion callbacks from writing to the
		// texts and buttons nulled below.
		if (mainAnimSeq != null)
		{
			mainAnimSeq.Pause();
			mainAnimSeq.Kill();
			mainAnimSeq.Clear();
			mainAnimSeq = null;
		}
		
		levelScore = collectObjLevelScore = levelName = null;
		
		// Clear star list
		scoreStars.Clear();
		scoreStars = null;
		
		// Null out UI elements
		panelScoreObjective = panelCollectObjective = plusOneGoldAnimation = 
			panelRescue = null;
		
		endGameGridUI					= null;

		buttonNext = buttonReplay				= null;
	}
	#endregion // MonoBehaviour Functions
	
	#region uGUIScreen Overrides
	public void SetupUI()
	{
		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchorMax = Vector2.one;
		
		rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
		
		rectTransform.pivot		= new Vector2( 0.5f, 0.5f );
		
		// Players whose last unlocked level is 2 or lower see only the tutorial button; from level
		// 3 on, replay and next replace it.
		buttonOnTutorial.gameObject.SetActive( PlayerProfile.GetInstance().GetLastUnlockedLevel() <= 2 );
		
		buttonReplay.gameObject.SetActive( PlayerProfile.GetInstance().GetLastUnlockedLevel() > 2 );
		buttonNext.gameObject.SetActive( PlayerProfile.GetInstance().GetLastUnlockedLevel() > 2 );

		levelName.text		= LevelDataManager.GetLevelDataById(PlayerProfile.GetInstance().SelectedLevel).name;
		levelScore.text		= "0";

		collectObjLevelScore.text = "0";
		rescueScore.text	= "0";

		ResetStars();
		
		// DetermineStarsAchieved reads scoreAchieved, so SetupWinResultData must run before
		// SetupUI for the stars to match the score.
		DetermineStarsAchieved();
		SetupObjectivesPanel();

		//Update star rewards if there are any
		int level = PlayerProfile.GetInstance().SelectedLevel;
		if( starCount >= 3 )
		{
			// A redemption result above zero means the reward was granted. Analytics then logs a
			// gain of 1 with the current gold minus one as the balance; for example, 41 gold
			// reports 40.
			if( PPLSDK.GoldStore.RewardManager.RedeemReward( "threeStars", level ) > 0)
			{
				AnalyticsManager.GetInstance().GetAnalytics().GoldGain( 1, DCAnalytics.GoldSource.ThreeStars, PlayerProfile.GetInstance().GetGold() - 1 );
				plusOneGoldAnimation.SetActive(true);
				DCSoundManager.GetInstance().PlaySfx( "Gold3Stars", true, 2.0f );
			}
			else
			{
				plusOneGoldAnimation.SetActive(false);
			}
		}
		else
		{
			plusOneGoldAnimation.SetActive(false);
		}

	}

	public override void Show()
	{
		JustShow();
		
		StartCoroutine( BeginShowRoutine() );

		// Sharing appears only once the last unlocked level is above 3.
		if(PlayerProfile.GetInstance().GetLastUnlockedLevel() > 3){
			buttonShare.SetActive(true);
		}
		else{
			buttonShare.SetActive(false);
		}
	}

	public void Share()
	{
		//Just in case we use level
		int level = PlayerProfile.GetInstance().SelectedLevel;

		//Setup message to share
		string appLink = "http://m.onelink.me/YOUR_LINK_ID";
		// scoreAchieved equals the final score here once the count-up tween has finished.
		string bcMessage = "I just reached a score of " + scoreAchieved + " points in Level " + level + " of Bubble Cubes!";
		
		new NorneRel.Sharing.SharingContent().Share( bcMessage, appLink );

		AnalyticsManager.GetInstance().GetAnalytics().ShareEvent(FacebookStoryIDs.SHARED_SCORE_KEY);
	}

	IEnumerator BeginShowRoutine()
	{
		// Make the controls not interactible until this screen is visible
		DisableButtons();
		
		// The logged-in panel needs a valid session and a last unlocked level above 2; the
		// logged-out panel is always hidden here.
		panelLoggedIn.SetActive(PPLSDK.IsLoggedInWithValidSession && PPLSDK.IsLoggedIn && (PlayerProfile.GetInstance().GetLastUnlockedLevel() > 2));

		panelLoggedOut.SetActive(false);

		// Waits one frame before loading friends and starting the slide-in.
		yield return (0);

		if(PlayerProfile.GetInstance().GetLastUnlockedLevel() > 2)
		{
			if(PPLSDK.IsLoggedIn)
			{
				friendsList.LoadUserFriends(PlayerProfile.GetInstance().SelectedLevel);
				yield return (0);
			}
		}

		DCActivityFeedHelper.GetInstance().LevelCompleted( PlayerProfile.GetInstance().SelectedLevel, starCount );

		TweenParms showWinParms = new TweenParms();
		// Tweening both offsets to zero slides the panel into its stretched rest layout;
		// OnShowCompleted then enables the buttons and starts AnimatePanel.
		showWinParms.Prop("offsetMax", Vector2.zero);
		showWinParms.Prop("offsetMin", Vector2.zero);
		showWinParms.Ease(EaseType.EaseOutBack);
		showWinParms.OnComplete(OnShowCompleted);
		HOTween.To(winPanel, 0.5f, showWinParms);
	}
	
	protected override void OnShowCompleted ()
	{
		base.OnShowCompleted ();
		
		EnableButtons();
		
		AnimatePanel();
	}

	public void SetupWinResultData()
	{
		scoreAchieved = DiggyCubesGameScene.Instance.DCGameStats.Score;

		// Pearls from objectives and combos are summed; for example, 3 and 2 show "+5!", and a
		// total of zero hides the display.
		int pearlsGained = DCInGameResourceCollectionTracker.GetInstance().CollectedPearlsFromObjectives + DCInGameResourceCollectionTracker.GetInstance().CollectedPearlsFromCombos;
		if (pearlsGained > 0)
		{
			pearlGainDisplay.SetActive(true);
			pearlGainText.text = "+" + pearlsGained + "!";
		}
		else
		{
			pearlGainDisplay.SetActive(false);
		}

		//Update pending rewards.
		DCInGameResourceCollectionTracker.GetInstance().AddCollectedResourcesToPlayerBank(true);
	}

	public override void Hide()
	{
		TweenParms hideWinParms = new TweenParms();
		// The next screen opens only after the win panel has slid out and been hidden.
		hideWinParms.Prop("offsetMin", hideOffsetMin);
		hideWinParms.Prop("offsetMax", hideOffsetMax);
		hideWinParms.Ease(EaseType.EaseInBack);
		hideWinParms.OnComplete( () =>
		{
			JustHide();
			uGUIScreenManager.GetInstance().Show(screenToOpen);
		});

		HOTween.To(winPanel, 0.5f, hideWinParms);
	}
	#endregion // uGUIScreen Overrides
	#region Helpers
	// Prevent the user from accessing the options.
	private void DisableButtons()
	{
		// Only enabled is toggled, so the buttons stay visible but ignore clicks.
		buttonReplay.enabled		= false;
		buttonNext.enabled			= false;
	}

	// Enable back the controls.
	private void EnableButtons()
	{
		buttonReplay.enabled		= true;
		buttonNext.enabled			= true;
	}

	// Reset all stars.
	private void ResetStars()
	{
		foreach( GameObject t in scoreStars )
		{
			t.SetActive( false );
		}
	}
	
	// Find out how many stars the player has achieved.
	private void DetermineStarsAchieved()
	{
		DiggyCubesGameScene.DCLevelData dcLevelData = DiggyCubesGameScene.Instance.DCLevelDataProperty;
		
		starCount = 0;
		
		// Thresholds are checked from the highest down: with gold 5000, silver 3000 and objective
		// 1000, a score of 3200 gives 2 stars.
		if( scoreAchieved >= dcLevelData.scoreGold )	// Gold objective
		{
			starCount = 3;
		}
		else if( scoreAchieved >= dcLevelData.scoreSilver )	// Silver objective
		{
			starCount = 2;
		}
		else if( scoreAchieved >= dcLevelData.scoreObjective )	// Bronze objective
		{
			starCount = 1;
		}
		else if( DiggyCubesGameScene.Instance.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles )	// Collecting Stars
		{
			// Collect-tile levels that miss the score objective still earn 1 star when their
			// collect goal is met. scoreAchieved is then raised to scoreObjective so the count-up
			// shows that value.
			if( DiggyCubesGameScene.Instance.HasCollecObjectivesAchieved() )
			{
				starCount = 1;
				
				scoreAchieved = dcLevelData.scoreObjective;
			}
		}
		else if (DiggyCubesGameScene.Instance.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.CollectCube ||
		         DiggyCubesGameScene.Instance.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.CollectLitter)
		{
			// Cube and litter collection levels follow the same rule.
			if (DiggyCubesGameScene.Instance.HasCubeCollectObjectivesAchieved())
			{
				starCount = 1;

				scoreAchieved = dcLevelData.scoreObjective;
			}

		}
	}
	
	private void SetupObjectivesPanel()
	{
		// All three panels are hidden first so that only the one matching the objective type
		// shows; other types show none.
		panelScoreObjective.SetActive(false);
		panelCollectObjective.SetActive(false);
		panelRescue.SetActive(false);

		switch( DiggyCubesGameScene.Instance.GetLevelObjectiveType )
		{
		case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
		{
			panelScoreObjective.SetActive(true);
			break;
		}
		case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
		case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
        case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
		{
			panelCollectObjective.SetActive(true);

			endGameGridUI.SetupObjectiveGrid();

			break;
		}
		case DiggyCubesGameScene.LevelObjectiveType.Rescue:
		{
			RawDCLevelData rawLevelData = AdventureMapLoader.GetInstance().GetRawDCLevelData(PlayerProfile.GetInstance().SelectedLevel);
			panelRescue.SetActive(true);

			// Loads the rescued pet's prefab from Resources by name and parents a new instance at
			// the origin with unit scale; each call adds another instance.
			string resPath = "Prefabs/Gachapon/" + rawLevelData.petToRescue + "_1";
			GameObject fishToRescuePrefab = Resources.Load(resPath) as GameObject;
			GameObject fishView = Instantiate(fishToRescuePrefab) as GameObject;
			fishView.transform.parent = rescueFishFishViewParent;
			fishView.transform.localPosition = Vector3.zero;
			fishView.transform.localScale = Vector3.one;
			break;
		}
		default:
		{
			break;
		}
		}
	}

	// Animate the win panel
	private void AnimatePanel()
	{
		mainAnimSeq = new Sequence();
		
		// The buttons are enabled again when the sequence completes.
		mainAnimSeq.ApplyCallback( CallbackType.OnComplete, () => { EnableButtons(); } );
		
		// Stars are switched on directly, not tweened, so scoreStars needs at least starCount
		// entries, up to 3.
		for( int i = 0; i < starCount; ++i )
		{
			GameObject star = scoreStars[i];
			
			star.SetActive(true);
		}

		// A zero-star result plays no sound.
		switch( starCount )
		{
		case 1:
			DCSoundManager.GetInstance().PlaySfx( "Acquire1Star", true, 0.0f );
			break;
		case 2:
			DCSoundManager.GetInstance().PlaySfx( "Acquire2Stars", true, 0.0f );
			break;
		case 3:
			DCSoundManager.GetInstance().PlaySfx( "Acquire3Stars", true, 0.0f );
			break;
		}
		
		mainAnimSeq.Insert( 0.0f, AnimateScoreAchieved( 0.3f ) );
		
		mainAnimSeq.Play();
	}
	
	private Sequence AnimateScoreAchieved( float duration = 0.3f )
	{
		// The field is zeroed and tweened back to the cached score. Each update writes the current
		// value to all three score texts, so whichever panel is visible counts up.
		int cachedScore = scoreAchieved;
		scoreAchieved = 0;
		
		Sequence seq = new Sequence();
		
		TweenParms scoreParms = new TweenParms();
		scoreParms.Prop( "scoreAchieved", cachedScore );
		scoreParms.Ease( EaseType.EaseOutCubic );
		scoreParms.OnUpdate( () =>
		{
			levelScore.text				= string.Empty + scoreAchieved;
			collectObjLevelScore.text	= string.Empty + scoreAchieved;
			rescueScore.text			= string.Empty + scoreAchieved;
		});
		
		seq.Append( HOTween.To( this, duration, scoreParms ) );
		
		return seq;
	}

	#endregion // Helpers
	#region Callbacks
	public void OnRetry()
	{
		DiggyCubesGameScene.Instance.RetryLevel();
	}
	
	public void OnCloseOrContinue()
	{
		// The level is read before GoToMap. Levels 1 to 8 each send their own funnel event, and
		// later levels send none.
		int selectedLevel = PlayerProfile.GetInstance().SelectedLevel;
		DiggyCubesGameScene.Instance.GoToMap();

		switch(selectedLevel)
		{
		case 1:
			AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel1Complete();
			break;
		case 2:
			AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel2Complete();
			break;
		case 3:
			AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel3Complete();
			break;
		case 4:
			AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel4Complete();
			break;
		case 5:
			AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel5Complete();
			break;
		case 6:
			AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel6Complete();
			break;
		case 7:
			AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel7Complete();
			break;
		case 8:
			AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel8Complete();
			break;
		default:
			break;
		}
	}
	#endregion // UI Callbacks

	protected override void OnBackButtonPressed()
	{
		// Back acts like the close or continue button.
		OnCloseOrContinue();
	}

	public void OnFBIconClicked()
	{
		if (PPLSDK.IsLoggedIn)
		{
			return;
		}


		// Hide will open the login screen, which is told to return to this win screen; players who
		// are already logged in get nothing.
		this.screenToOpen = "FBLoginLogoutScreen";
		uMapCentralFB mapCentralFB = 
			uGUIScreenManager.GetInstance().GetLoadedScreenInstance("FBLoginLogoutScreen") 
				as uMapCentralFB;

		if (mapCentralFB != null)
		{
			mapCentralFB.SetScreenToOpen("WinScreen");
		}

		this.Hide();
	}
}
