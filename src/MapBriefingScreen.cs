/*
 * Shows the level briefing popup for PlayerProfile's selected level: its name, the stars earned,
 * and one goal panel chosen by objective type. The friends list loads once the SHOW tween ends.
 * When no hearts are left, Play hides the popup and opens GetMoreHearts. Otherwise it caches the
 * last unlocked level, logs analytics and switches to the in-game loader scene. Close returns to
 * MapHUD, and the login button opens the account panel set to return to MapHUD.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapBriefingScreen : DCUIComponent {

	[SerializeField]private UILabel					levelName;
	
	[SerializeField]private GameObject				panelScore;
	[SerializeField]private GameObject				panelTargetObjectives;
	[SerializeField]private GameObject				panelRescue;
	
	[SerializeField]private UILabel					targetScore;
	[SerializeField]private LevelObjectiveGridUI	levelObjGridUI;
	
	[SerializeField]private FriendsListUI			friendsListUI;
	
	[SerializeField]private	List<UISprite>			starsList;
	
	[SerializeField]private TweenCreatorBundle		tweenBundle;
	
	[SerializeField]private UIPanel					socialLayerPanel;
	
	private int selectedLevel = 0;
	
	private DiggyCubesGameScene.LevelObjectiveType levelObjType;
	
	public override void UpdateDepth (int panelDepth)
	{
		base.UpdateDepth (panelDepth);
		
		// Keeps the social layer two depths above the popup's panel, so that layer draws above the
		// rest of the popup.
		this.socialLayerPanel.depth = panelDepth + 2;
	}
	
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	void OnDestroy()
	{
		this.levelName = null;
		
		this.panelScore = null;
		this.panelTargetObjectives = null;
		this.panelRescue = null;
		
		this.targetScore = null;
		this.levelObjGridUI = null;
		
		this.starsList.Clear();
		this.starsList = null;
		
		this.tweenBundle.StopAllSequences();
		this.tweenBundle = null;
	}
	
	public override void Show()
	{
		base.Show ();
		
		this.Initialize();
		
		DCSoundManager.GetInstance().PlaySfx("MainPopUpIn", true, 0f);
		
		this.friendsListUI.gameObject.SetActive(true);
		this.tweenBundle.GetSequence("SHOW").BeginSequence(delegate{
			// Loading friends after the SHOW tween uses the level chosen in Initialize.
			this.friendsListUI.LoadUserFriends(this.selectedLevel);
		});
	}
	
	public void OnPlayClick()
	{
		// Zero or fewer hearts blocks play.
		if(UserItemHandler.GetInstance().Controller.Hearts <= 0)
		{
			this.tweenBundle.GetSequence("HIDE").BeginSequence(delegate
			{
				GetMoreHearts getMoreHeartsUI = DCUIManager.Instance.GetUIComponent("GetMoreHearts") as GetMoreHearts;
				if(getMoreHeartsUI != null)
				{
					// This call only records the caller; the manager call below does the actual
					// show.
					getMoreHeartsUI.ShowFromScreen("LevelScreen", false);
				}
				
				DCUIManager.Instance.Show("GetMoreHearts");
			}); 
		}
		else
		{
			AdventureMapController.CACHED_LAST_LEVEL = PlayerProfile.GetInstance().GetLastUnlockedLevel();
			AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;
			AnalyticsManager.GetInstance().GetAnalytics().DCPlayLevel();
			
			// References are dropped before the scene changes to the in-game loader.
			DCUIManager.Instance.RemoveReferencesFromCurrentScene();
			SceneTransitionManager.ChangeScene("IngameLoader", false);
		}
	}
	
	public void OnCloseClick()
	{
		DCSoundManager.GetInstance().PlaySfx("MainPopUpOut", true, 0f);
		this.tweenBundle.GetSequence("HIDE").BeginSequence(delegate
		{
			// CancelInvoke stops any pending Invoke calls on the friends list before it is reset
			// and hidden.
			this.friendsListUI.CancelInvoke();
			this.friendsListUI.ResetListPosition();
			DCUIManager.Instance.Show("MapHUD");
		});
	}
	
	public void OnFBLoginClick()
	{
		MapCentralFB fbUI = DCUIManager.Instance.GetUIComponent("MapCentralFB") as MapCentralFB;
		
		// A Unity object tests false when the component is missing or destroyed.
		if(fbUI)
		{
			fbUI.ReturningUIName = "MapHUD";
		}
		
		this.tweenBundle.GetSequence("HIDE").BeginSequence(delegate
		{
			this.friendsListUI.CancelInvoke();
			DCUIManager.Instance.Show("MapCentralFB");
		});
	}
	
	private void Initialize()
	{
		this.selectedLevel = PlayerProfile.GetInstance().SelectedLevel;
		
		RawDCLevelData rawLevelData = AdventureMapLoader.GetInstance().GetRawDCLevelData(this.selectedLevel);
		
		this.levelName.text = rawLevelData.levelName;
		this.friendsListUI.Initialize();
		
		this.InitializeStars();
		this.InitializePanels(rawLevelData);
	}
	
	private void InitializeStars()
	{
		int lastUnlockLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
		
		// Stars are set only for unlocked levels. For a later level, the sprites keep the alphas
		// from the previous showing.
		if(this.selectedLevel <= lastUnlockLevel)
		{
			int starsEarned = PlayerProfile.GetInstance().GetStarsForLevel(this.selectedLevel);
			
			int totalStars = this.starsList.Count;
			for(int i=0; i<totalStars; i++)
			{
				// Star i is lit when i + 1 <= earned, so 2 earned out of 3 gives alphas 1, 1, 0.
				bool starsEarnedCount = (i + 1) <= starsEarned;
				this.starsList[i].alpha = (starsEarnedCount ? 1 : 0);
			}
		}
	}
	
	private void InitializePanels(RawDCLevelData rawLevelData)
	{
		this.levelObjType = AdventureMapLoader.GetInstance().DetermineLevelObjectiveType(this.selectedLevel);
		
		// All three panels are hidden first, so only the one for this type stays on. A type not
		// listed leaves all three hidden.
		this.panelScore.SetActive(false);
		this.panelTargetObjectives.SetActive(false);
		this.panelRescue.SetActive(false);
		
		switch(this.levelObjType)
		{
			case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
			case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
			case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
				this.panelTargetObjectives.SetActive(true);
				this.levelObjGridUI.SetupObjectiveGrid(rawLevelData, this.levelObjType);
				break;
			
			case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
				this.panelScore.SetActive(true);
				this.InitializeBeatScorePanel(rawLevelData);
				break;
				
			case DiggyCubesGameScene.LevelObjectiveType.Rescue:
				this.panelRescue.SetActive(true);
				break;
		}
	}
	
	private void InitializeBeatScorePanel(RawDCLevelData rawLevelData)
	{
		this.targetScore.text = "" + rawLevelData.scoreBronze;
	}
}
