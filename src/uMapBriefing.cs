/*
 * Shows the level briefing on the map. The panel slides down from 833 units above with HOTween and
 * fills in the level name, earned stars and one objective panel for the level's objective type. It
 * also shows a logged-in friends list or a logged-out panel. Show calls Initialize before loading
 * friends because the friends list needs selectedLevel. OnPlayClicked routes to the pub equipment
 * screen, the hearts screen or the level loader, and always saves the profile.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using LitJson;

public class uMapBriefing : uGUIScreen
{
    #region EDITOR VARIABLES
    [SerializeField]
    private RectTransform 	briefingRect;
    [SerializeField]
    private Image[] 		stars;
    [SerializeField]
    private Text 			levelName;
    [SerializeField]
    private Text 			targetScore;
    [SerializeField]
    private Text            rescueLabel;
    [SerializeField]
    private GameObject 		panelScore;
    [SerializeField]
    private GameObject 		panelTargetObjectives;
    [SerializeField]
    private GameObject      panelRescue; 
    [SerializeField]
    private GameObject      panelLoggedIn;
    [SerializeField]
    private GameObject      panelLoggedOut;
    [SerializeField]
    private uFriendsList    friendsList;
    [SerializeField]
    private uLevelObjectivesGrid levelObjectives;
    [SerializeField]
    private Transform       rescueFishFishViewParent;
    [SerializeField]
    private Animator        rescueFishAnimator;
    #endregion 

    private DiggyCubesGameScene.LevelObjectiveType levelObjType;
    /// <summary>
    /// Read by Initialize and checked by OnPlayClicked to decide whether the equipment screen comes
    /// first.
    /// </summary>
    private string[] pubsInInventory;
    /// <summary>
    /// Stays -1 until Initialize copies the profile's selected level.
    /// </summary>
    private int selectedLevel = -1;

    protected override void Awake()
    {
        base.Awake();

        // Offset and speed used by Start and both animations.
        yOffsetAmount = 833;
        showOrHideSpeed = 0.5f;
    }

    void Start()
    {
        // Stretches the panel over its parent with a centered pivot, then parks it 833 units above
        // so it starts off screen.
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
        rectTransform.pivot = new Vector2(0.5f, 0.5f);

        Vector3 tStartPos = Vector3.zero;
        tStartPos.y += yOffsetAmount;
        rectTransform.anchoredPosition3D = tStartPos;
    }
    
    public override void EntranceAnimation()
    {
        // Snaps back to the off-screen start before tweening to screenPosition with an overshoot
        // ease, so every entrance starts from the same place.
        isAnimating = true;
        Vector3 tStartPos = Vector3.zero;
        tStartPos.y += yOffsetAmount;
        rectTransform.anchoredPosition3D = tStartPos;

        // Animate
        TweenParms tParms = new TweenParms();
        tParms.Prop("anchoredPosition3D", screenPosition);
        tParms.Ease(EaseType.EaseOutBack);
        tParms.OnComplete(delegate()
		{
			OnShowCompleted();

	        // Reapplies the full-parent stretch once the slide has finished.
	        rectTransform.anchorMin = Vector2.zero;
	        rectTransform.anchorMax = Vector2.one;
	        rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
	        rectTransform.pivot = new Vector2(0.5f, 0.5f);
		});
        HOTween.To(rectTransform, showOrHideSpeed, tParms);
    }
    
    protected override void ExitAnimation()
    {
        isAnimating = true;

        // Animate
        TweenParms tParms = new TweenParms();
		// Exits to the same height it entered from, using an ease that pulls back before leaving.
		Vector3 tTargetPos = new Vector3(screenPosition.x, screenPosition.y + yOffsetAmount, screenPosition.z);
        tParms.Prop("anchoredPosition3D", tTargetPos);
        tParms.Ease(EaseType.EaseInBack);
        tParms.OnComplete(OnHideCompleted);
        HOTween.To(rectTransform, showOrHideSpeed, tParms);
    }
    
    public override void Show ()
    {
        base.Show();
        // Initialize must run before the friends list loads, because it sets selectedLevel.
        Initialize();

		if(PPLSDK.IsLoggedIn)
		{
	        friendsList.LoadUserFriends(selectedLevel);
		}
		else
		{
            LoggedOutUI loggedOutUI = panelLoggedOut.GetComponent<LoggedOutUI>();
			// A missing LoggedOutUI component is skipped rather than initialized.
			if(loggedOutUI != null)
			{
				loggedOutUI.Initialize();
			}
		}
    }

    protected override void OnShowCompleted()
    {
        base.OnShowCompleted();
    }
    
    public void OnCloseClicked()
    {
        // Closing and the back button both return to the map HUD.
        screenToOpen = "MapHUD";
        uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
    }

    protected override void OnBackButtonPressed()
    {
        OnCloseClicked();
    }

    private void Initialize()
    {
		pubsInInventory = PlayerProfile.GetInstance().GetListOfPubInInventory();
        selectedLevel = PlayerProfile.GetInstance().SelectedLevel;
        
        RawDCLevelData rawLevelData = AdventureMapLoader.GetInstance().GetRawDCLevelData(selectedLevel);
		
        levelName.text = rawLevelData.levelName;
        
        panelLoggedIn.SetActive(PPLSDK.IsLoggedIn);
        panelLoggedOut.SetActive(!PPLSDK.IsLoggedIn);
        
        InitializeStars();
        InitializePanels(rawLevelData);
    }

    private void InitializeStars()
    {
        // Stars are updated only for levels up to the last unlocked one. Locked levels keep
        // whatever alpha the images already had.
        int lastUnlockedIndex = PlayerProfile.GetInstance().GetLastUnlockedLevel() ;
        if(selectedLevel <= lastUnlockedIndex)
        {
             int pStarCount = PlayerProfile.GetInstance().GetStarsForLevel( selectedLevel );
             int iCtr =  stars.Length;
             for ( int i = 0; i < iCtr ;i++)
            {
                // Star i is opaque when i+1 <= count. With 2 stars, the first two are shown and
                // the third is transparent.
                bool isActive =  (i+1) <= pStarCount;
                Color tColor = stars[i].color; tColor.a = (isActive ? 1:0);
                stars[i].color = tColor;
            }
        }
    }

    private void InitializePanels(RawDCLevelData rawLevelData)
    {
        levelObjType = AdventureMapLoader.GetInstance().DetermineLevelObjectiveType(selectedLevel);
        
        // All three panels are hidden first, so an objective type not listed below shows none.
        panelScore.SetActive(false);
        panelTargetObjectives.SetActive(false);
        panelRescue.SetActive(false);


        switch (levelObjType)
        {
        case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
        case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
        case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
        {
            panelTargetObjectives.SetActive(true);
            levelObjectives.SetupObjectiveGrid(rawLevelData, levelObjType);
        }
            break;
        case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
        {
            panelScore.SetActive(true);
		    // Beat-score levels show their bronze score as the target.
		    targetScore.text = "" + rawLevelData.scoreBronze;
        }
            break;
        case DiggyCubesGameScene.LevelObjectiveType.Rescue:
        {
            rescueLabel.text = rawLevelData.levelObjectiveMessage;

            // check to see if a pub is already set
            Transform petChild = rescueFishFishViewParent.FindChild(rawLevelData.petToRescue);
            // An existing child named after the pet is reused, so showing the same level again
            // skips the reload and the cage animation.
            if(petChild == null)
            {
                // destroy all other childern
                for(int i = 0; i < rescueFishFishViewParent.childCount; ++i)
                {
                    // Unity's Destroy takes effect later in the frame, so childCount stays stable
                    // during this loop.
                    Destroy(rescueFishFishViewParent.GetChild(i).gameObject);
                }

                // load and instantiate needed pub
                string petPath = "Prefabs/Gachapon/"+ rawLevelData.petToRescue + "_1";
                GameObject objPrefab = Resources.Load(petPath) as GameObject;
                GameObject newPub = Instantiate(objPrefab) as GameObject;
                // The clone is renamed to the bare pet id so the FindChild check above matches it
                // next time.
                newPub.name = newPub.name.Replace("(Clone)", "");
                newPub.transform.SetParent(rescueFishFishViewParent);
                newPub.transform.localPosition = Vector3.zero;
                newPub.transform.localScale = Vector3.one;
                rescueFishAnimator = newPub.transform.Find("view_offset/main").GetComponent<Animator>();


                // after a delay play cage open anim
                StartCoroutine(DelayedAction(0.5f, () => 
                    {
                        // The cage trigger fires half a second after the pet is created.
                        rescueFishAnimator.SetTrigger("cage");
                    }));
            }

		    panelRescue.SetActive(true);
		    panelRescue.SetActive(true);
        }
            break;
        }
    }

    private static IEnumerator DelayedAction(float secondsDelay, Action delayedAction)
    {
        yield return new WaitForSeconds(secondsDelay);
        delayedAction();
    }
	
    public void OnPlayClicked()
    {
        bool isEnteringLevel = true;
        // Owning any pub sends the player to the equipment screen first, without a heart check
        // here. Only with no pubs are hearts checked before loading the level.
        if (pubsInInventory.Length > 0)
        {
            screenToOpen = "PubEquipmentScreen";
            uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
        }
        else if (UserItemHandler.GetInstance().Controller.Hearts <= 0)
        {
            isEnteringLevel = false;
			uGetHeartScreen getMoreHeartScr = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetMoreHearts") as uGetHeartScreen;
			if (getMoreHeartScr != null)
			{
				// The hearts screen is told to return to this briefing.
				getMoreHeartScr.SetScreenToOpen("MapLevelBriefingScreen");
	            screenToOpen = "GetMoreHearts";
	            uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
			}
			else
			{
				Debug.LogWarning("OnPlayClicked : Get More Hearts Screen not found.");
				Hide();
			}
        }
        else
        {
            DCSoundManager.GetInstance().PlaySfx("SFXPlayLevelClicked", true, 0f);
            // Records the last unlocked level before the scene changes.
            AdventureMapController.CACHED_LAST_LEVEL = PlayerProfile.GetInstance().GetLastUnlockedLevel();
			AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;
            AnalyticsManager.GetInstance().GetAnalytics().DCPlayLevel();
			SceneTransitionManager.ChangeScene("IngameLoader", false);
        }
        // Runs on every path, including the hearts screen.
        PlayerProfile.GetInstance().Save();
		
        if (isEnteringLevel)
        switch (selectedLevel)
        {
        case 1:
            break;
        case 2:
            break;
        case 3:
            AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel3Enter();
            break;
        case 4:
            AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel4Enter();
            break;
        case 5:
            AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel5Enter();
            break;
        case 6:
            AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel6Enter();
            break;
        case 7:
            AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel7Enter();
            break;
        case 8:
            AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel8Enter();
            break;
        }
    }

    // FB
    public void OnFBIconClicked()
    {
		// Does nothing for a logged-in player. Otherwise it opens the login screen and sets it to
		// return to this briefing.
		if(PPLSDK.IsLoggedIn)
		{
			return;
		}
		
        screenToOpen = "FBLoginLogoutScreen";

        uMapCentralFB fbScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("FBLoginLogoutScreen") as uMapCentralFB;

        if (fbScreen != null)
        {
            fbScreen.SetScreenToOpen("MapLevelBriefingScreen");
        }

        uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
    }
}
