using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Adventure Map controller. Manipulates logic of the adventure map
/// communicates between monobehaviours, best to have a single instance
/// </summary>
public class AdventureMapController : MonoBehaviour {
    private const string MAP_PREFABS_DIR = "Prefabs/Maps";
    private const string MAP_PREFAB_FILENAME_PREFIX = "map_ch";

    [SerializeField]
    private Canvas mapObjectCanvas;
    public Canvas MapObjectCanvas { get { return mapObjectCanvas; } }

    private static AdventureMapController SINGLE_INSTANCE;
    public static bool enteredMap = false;
    private MapMarkersManager mapMarkers;

    [SerializeField]
    private DCMapResourcesController mapResourcesController;
    [SerializeField]
    private PlayerIndicator playerIcon;
    [SerializeField]
    private MapCamera mapCamera;
    [SerializeField]
    private DCPinchZoom zoomCamera;
    [SerializeField]
    private DCMapCameraPan mapCameraPan;
    [SerializeField]
    private Camera mapHudCamera;
    [SerializeField]
    private GameObject chapterMapObject;

    private bool isZooming = false;
    private uMapHUDView hud;

    public static int CACHED_LAST_LEVEL = -1;
    public static bool IS_FIRST_LOAD = true;
    private bool isInputAllowed = true;
    private int currentChapterId = 1;

    public static AdventureMapController GetInstance()
    {
        return SINGLE_INSTANCE;
    }

    public MapMarkersManager MapMarkers {
        get { return mapMarkers; }
    }

    public DCMapResourcesController MapResources {
        get { return mapResourcesController; }
    }

    public MapCamera MapCameraProperty {
        get { return mapCamera; }
    }

    public DCMapCameraPan MapCameraPan {
        get { return mapCameraPan; }
    }

    public Camera MapHudCamera {
        get { return mapHudCamera; }
    }

    public bool IsInputAllowed {
        get { return isInputAllowed; }
    }

    public bool IsZooming {
        get { return isZooming; }
    }

    private uMapHUDView MapHUDView {
        get {
            if (hud == null) {
                hud = (uMapHUDView)uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD");
            }
            return hud;
        }
    }

    private void Awake()
    {
        if (SINGLE_INSTANCE != null) {
            Debug.Log("Duplicate Instance of AdventureMapController! Deleting this object now.");
            Destroy(this.gameObject);
            return;
        }
        SINGLE_INSTANCE = this;
    }

    /// <summary>
    /// Updates all dungeon gate views.
    /// Called by DCMapHUDModel when a fb progress is loaded from the cloud
    /// </summary>
    public void UpdateAllChapterGateViews() {
        mapMarkers.UpdateAllGateViews();
    }

    /// <summary>
    /// Initializes the map.
    /// </summary>
    private void Initialize()
    {
        SubscribeToEvents();
        mapMarkers.InitializeCubeMarkers(currentChapterId); // initialize the all the markers for all the levels
        playerIcon.UpdateProfilePic(); // updated profile pic
        int latestUnlockedLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel(); // capture the latest unlocked level

        //LOGGING
        AnalyticsManager.GetInstance().GetAnalytics().FunnelMapIntro();
        switch (latestUnlockedLevel)
        {
            case 4:  AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel3ToMap();
                break;
            case 5:  AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel4ToMap();
                break;
            case 6:  AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel5ToMap();
                break;
            case 7:  AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel6ToMap();
                break;
            case 8: AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel7ToMap();
                break;
        }
        //ENDLOGGING

        if (CACHED_LAST_LEVEL == -1)
        {
            CACHED_LAST_LEVEL = latestUnlockedLevel;
        }

        //UPDATE TUTORIAL BLOCKERS
        TutorialSystem.Instance.UpdateMarkersRaycaster();

        if (!enteredMap)
        {
            enteredMap = true;
            InitializeMarkerPosition(latestUnlockedLevel == 3 && !(CACHED_LAST_LEVEL == latestUnlockedLevel));
            InitializeWithZooming();
        }
        else
        {
            ExtendedInitialize(false);
        }
    }
    
    private void ExtendedInitialize(bool fromZoom = true) 
    {
        isZooming = false; // make sure it is set to false

        int latestUnlockedLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel(); // capture the latest unlocked level

        //check if there is a tutorial that follows
        string tutorialName = CheckForTutorial();

        if (tutorialName != "__NONE__")
        {
            TutorialSystem.Instance.CheckForTutorial(TutorialType.MAP, tutorialName);
            if (TutorialSystem.Instance.HasActiveTutorial)
            {
                TutorialSystem.Instance.StartTutorial(null);
            }
        }
        
        //move the map indicator to the latest unlocked level
        if (!TutorialSystem.Instance.HasActiveTutorial) // no active tutorials found
        {
            //only if the latest unlocked level has changed
            if (CACHED_LAST_LEVEL != latestUnlockedLevel)
            {
                if (!fromZoom && CheckAndFocusOnMapElement(false))
                {
                    InitializeMarkerPosition();
                    float yLocation = playerIcon.gameObject.transform.localPosition.y;
                    FollowPlayerIndicator(yLocation);
                }
                else
                {
                    AnimatePlayerToNextMarker();
                }
            }
            else //latest unlocked level has not changed
            {
                InitializeMarkerPosition();
                if (IS_FIRST_LOAD)
                {
                    IS_FIRST_LOAD = false;
                }

                if (!fromZoom)
                {
                    float yLocation = playerIcon.gameObject.transform.localPosition.y;
                    FollowPlayerIndicator(yLocation);
                }
            }
        }
        else // there is an active tutorial
        {
            bool isLastLevelToUnlock = false;
            int lastUnlockedLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
            if (CACHED_LAST_LEVEL != latestUnlockedLevel &&
                tutorialName != "IntroduceChest" &&
                tutorialName != "IntroduceBubblePedia" &&
                !PUBDialog.IsAPUBMonologuing)
            { 
                isLastLevelToUnlock = true;
                lastUnlockedLevel--;
            }

            //PUT THE INDICATOR ON THE LAST UNLOCKED CUBE
            MapCube cubeOne = mapMarkers.GetCubeMarkerAtLevel(lastUnlockedLevel);
            
            if (cubeOne == null)
            {
                return;
            }

            playerIcon.transform.localPosition = cubeOne.transform.localPosition;

            if (!isLastLevelToUnlock)
            {
                float camZ = mapCamera.transform.position.z;
                Vector3 v = playerIcon.transform.position;
                v.z = camZ;
                mapCamera.transform.position = v; //follow the icon
            }
           //END        
        }

        DCMapCanvas.GetInstance().StatusLayer.ShowStatusLayer();

        if (!TutorialSystem.Instance.HasActiveTutorial && DailyRewardsManager.Instance.CheckDailyRewards())
            ViewHandler.Instance.Show("DailyRewardsScreen");

        // This information will be used in the Splash Screen to go back to
        // the Map Screen when the game is restarted.
        AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;
        StartCoroutine(DelayStatusLayerButtons());
    }

    IEnumerator DelayStatusLayerButtons()
    {
        yield return new WaitForSeconds(.5f);
        DCMapCanvas.GetInstance().StatusLayer.EnableButtons();
    }

    private void InitializeWithZooming() {
        isZooming = true;


        TutorialMapDisable disableInput = new TutorialMapDisable();

        disableInput.enableMapScroll = disableInput.enableMarkerTap = disableInput.enableUIInteraction = false;

        TutorialSystem.Instance.UpdateMapDisabledComponents(disableInput);

        TutorialSystem.Instance.ShowCinematicsBanner(null);

        Vector3 focusTransform = playerIcon.transform.position;
        zoomCamera.ZoomOutToZoomIn(focusTransform, OnZoomComplete); // increasingly zoom out then zoom in
    }

    private void OnZoomComplete() {
        TutorialMapDisable disableInput = new TutorialMapDisable();

        disableInput.enableMapScroll = disableInput.enableMarkerTap = disableInput.enableUIInteraction = true;

        TutorialSystem.Instance.UpdateMapDisabledComponents(disableInput);

        TutorialSystem.Instance.HideCinematicsBanner(null);

        ExtendedInitialize(true);

        // Check for rating every 5 levels after 10th level
        if (!PlayerProfile.GetInstance().GetPlayerHasRated()
            && PlayerProfile.GetInstance().GetLastUnlockedLevel() >= 10
            && PlayerProfile.GetInstance().GetLastUnlockedLevel() % 5 == 0)
        {
            uGUIScreenManager.GetInstance().AnimationSafeShow("RateGameScreen");
        }
        else if (TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial)
        {//This block marks the end of initialization. Any callback that call attention to a part of the map should be done here.
            CheckAndFocusOnMapElement();
        }

    }


    private bool CheckAndFocusOnMapElement(bool autoFocus = true)
    {
        if (CheckForUnlockedMysteryBox(autoFocus))
        {
            Debug.Log("Focusing on a Mystery Box Unlocked.");
            return true;
        } else if (PUBDialogHandler.Instance.CheckForPUBAutoDialog(autoFocus))
        {
            Debug.Log("Focusing on a Mystery Box Unlocked.");
            return true;
        }
        else return false;
    }

    private bool CheckForUnlockedMysteryBox(bool autoFocus = true)
    {
        for (int i = 0; i < mapResourcesController.StructureListing.BoxCount; i++)
        {
            DCMapMysteryBox box = mapResourcesController.StructureListing.GetMysteryBox(i);
            if (box != null && box.CheckForFocus(autoFocus))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks if there are any tutorials to show at map entry
    /// </summary>
    /// <returns></returns>
    private string CheckForTutorial() 
    {
        string retTutorialName = "__NONE__";
        if (!PlayerProfile.GetInstance().IsTutorialComplete("IntroduceChest") 
            && PlayerProfile.GetInstance().GetLastUnlockedLevel() == 6
            && !PlayerProfile.GetInstance().IsMysteryBoxRedeemed("BOX_1")) //Check for first time from level 6
        {
            retTutorialName = "IntroduceChest";
        }
		else if (!PlayerProfile.GetInstance().IsTutorialComplete("BuildPufferHome") //Check first time from level 7
            && PlayerProfile.GetInstance().GetLastUnlockedLevel() > 7 &&
            !PlayerProfile.GetInstance().IsStructureBuilt("SHIPWRECK_AREA"))
        {
            foreach (DCStructure structure in mapResourcesController.StructureListing.StructuresList)
            {
                if (structure.StructureData.structureId == "SHIPWRECK_AREA"
                    && PlayerProfile.GetInstance().Pearls >= structure.StructureData.pearlCost) // if there is enough pearls
                {
                        retTutorialName = "BuildPufferHome";
                        break;
                }
            }
            if (retTutorialName == "__NONE__" && TutorialSpecialConditions.IsBubblePedia()) return "IntroduceBubblePedia";
        }
        else if (TutorialSpecialConditions.IsBubblePedia())
        {
            return "IntroduceBubblePedia";
        }        
		else if (!PlayerProfile.GetInstance().IsTutorialComplete("BuildSubmarine")
			&& PlayerProfile.GetInstance().GetLastUnlockedLevel() >= 21
			&& PlayerProfile.GetInstance().Pearls >= DCStructureDataManager.GetInstance().GetResourceCostForGate(10001, ResourceType.Pearl)
			&& !PlayerProfile.GetInstance().DoesGateHaveEnoughMapPieces(10001)
			&& PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs == 1
			)
		{
			return "BuildSubmarine";
		}
        else if(TutorialSpecialConditions.IsExtraManaTutorial())
        {
            return "BuyExtraMana";
        }
        else if(TutorialSpecialConditions.IsPUBSlotTutorial())
        {
            return "BuyPUBThirdSlot";
        }

        return retTutorialName;
    }

    public void OnMapTutorialComplete()
    {
        FollowIndicatiorWithCubeFlag();
    }

    public void OnMapIntroduced()
    {
        OnMapTutorialComplete();
    }

    public void OnChestIntroduced()
    {
        OnMapTutorialComplete();
    }

    public void OnNewThingComplete()
    {
        FollowIndicatiorWithCubeFlag( false );
    }
    private void FollowIndicatiorWithCubeFlag(bool autoClickCube = true) {

        //fetch the newly unlocked marker
        int lastLevelUnlocked = PlayerProfile.GetInstance().GetLastUnlockedLevel();
        MapCube newMarker = mapMarkers.GetCubeMarkerAtLevel(lastLevelUnlocked);
            if (newMarker == null)
            {
                for (int i = 0; i < AdventureMapLoader.GetInstance().AdventureDataProperty.Count; i++)
                {
                    if (AdventureMapLoader.GetInstance().AdventureDataProperty[i].ChapterId ==
                        currentChapterId)
                    {
                        int targetAtLastLevel =
                            AdventureMapLoader.GetInstance().AdventureDataProperty[i].LastLevelId;
                        newMarker = mapMarkers.GetCubeMarkerAtLevel(targetAtLastLevel);
                        break;
                    }
                }
            }

        //then animate the player icon to that location
        playerIcon.AnimateToNextMarker(newMarker.transform.localPosition, () => {
            //flag the newly unlocked cube
            newMarker.AnimateStars();
            //set the map scrolling
            SetMapScrollEnabled(true);
            isInputAllowed = true;

            if (autoClickCube && MapHUDView != null)
            {
                int level = PlayerProfile.GetInstance().GetLastUnlockedLevel();
                PlayerProfile.GetInstance().SelectedLevel = level;
                if (lastLevelUnlocked > 10000) //Check if the cube is for a dungeon
                {                    
                    newMarker.OpenBuildGateScreen();
                }
                else
                {
                    MapHUDView.OnCubeClicked();
                }
            }
        });
    }

    public void LoadChapterWhereThePlayerCurrentlyIsBenzopyreneDiolepoxyde(Action endAction = null)
    {
        DCMapCanvas.GetInstance().StatusLayer.DisableButtons();

        if (chapterMapObject != null)
        {
            DestroyImmediate(chapterMapObject);
            chapterMapObject = null;

            Debug.Log("Thus, the world is destroyed.");
        }

        currentChapterId = PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs;
        string levelPrefix = MAP_PREFAB_FILENAME_PREFIX + currentChapterId;
        GameObject chapterPrefab = Resources.Load(MAP_PREFABS_DIR+"/"+levelPrefix) as GameObject;

        chapterMapObject = Instantiate(chapterPrefab) as GameObject;
        mapCameraPan.boundingBox = chapterMapObject.collider;
        mapMarkers = chapterMapObject.GetComponentInChildren<MapMarkersManager>();
        mapResourcesController.StructureListing = chapterMapObject.GetComponent<DCMapStructuresLister>();
        Canvas[] toUpdateCanvas = chapterMapObject.GetComponentsInChildren<Canvas>();
        for (int i = 0; i < toUpdateCanvas.Length; i++)
        {
            toUpdateCanvas[i].worldCamera = mapCamera.camera;
            mapObjectCanvas = toUpdateCanvas[i];
        }

        mapResourcesController.Initialize();

        Initialize();

        if (MapHUDView != null) {
            MapHUDView.ChapterChanged();
        }

        if (endAction != null)
        {
            endAction();
        }
    }

    private void Start() {
        uGUIScreenManager.GetInstance().PreInstantiateScreen("MapLevelBriefingScreen");
        DCMapCanvas.GetInstance().StatusLayer.HideStatusLayer();
        LoadChapterWhereThePlayerCurrentlyIsBenzopyreneDiolepoxyde();
    }

    private void ShowCentralFBLogIn()
    {
        uMapCentralFB screen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("FBLoginLogoutScreen") as uMapCentralFB;
        if (screen != null)
        {
            screen.SetScreenToOpen("MapHUD");
        }
        uGUIScreenManager.GetInstance().Show("FBLoginLogoutScreen");
    }


    /// <summary>
    /// Level was loaded. used for fadeout pevc.
    /// </summary>
    private void OnLevelWasLoaded() {
        if(BCTransitionHandler.Instance != null) {
            BCTransitionHandler.Instance.HideActiveScreen();
        }
    }

    void OnDestroy()
    {
        if (SINGLE_INSTANCE == this)
        {
            SINGLE_INSTANCE = null;
        }

        UnsubscribeToEvents();
    }

    /// <summary>
    /// Update this instance.
    /// Updates the player's hearts every frame.
    /// </summary>
    void Update () {
        UserItemHandler.GetInstance().Controller.UpdateHeart();
    }

    private void InitializeMarkerPosition(bool prevLevel = false)
    {
        int lastLevelUnlocked = PlayerProfile.GetInstance().GetLastUnlockedLevel(); // captured the last unlocked level
        int maxLevelInChapter = -1;
        for(int i=0; i < AdventureMapLoader.GetInstance().AdventureDataProperty.Count;i++)
        {
            if (AdventureMapLoader.GetInstance().AdventureDataProperty[i].ChapterId == currentChapterId )
            {
                maxLevelInChapter =
                    AdventureMapLoader.GetInstance().AdventureDataProperty[i].LastLevelId;
                break;
            }
        }

        if (lastLevelUnlocked > maxLevelInChapter)
        {
            lastLevelUnlocked = maxLevelInChapter;
        }

        if (prevLevel)
        {
            lastLevelUnlocked--;
        }

        MapCube cubeOne = mapMarkers.GetCubeMarkerAtLevel(lastLevelUnlocked);
        if (cubeOne == null && prevLevel)
        {
            lastLevelUnlocked++;
            cubeOne = mapMarkers.GetCubeMarkerAtLevel(lastLevelUnlocked);
        }

        if (cubeOne != null)
		{
			// puts the map indicator on that level as its position
            playerIcon.transform.localPosition = cubeOne.transform.localPosition; //put the indicatior to that marker
        }
    }

    /// <summary>
    /// Subscribes to events.
    /// </summary>
    private void SubscribeToEvents() 
    {
        DCUIManager.OnShowUI += OnChangeUI;
        DCUIManager.OnHideUI += OnChangeUI;
    }

    /// <summary>
    /// Unsubscribes to events
    /// </summary>
    private void UnsubscribeToEvents() 
    {
        DCUIManager.OnShowUI -= OnChangeUI;
        DCUIManager.OnHideUI -= OnChangeUI;
    }

    /// <summary>
    /// Uses currently unlocked level to fetch and follow proper marker
    /// </summary>
    public void AnimatePlayerToNextMarker() {
        //fetch the marker where the indicatior is currently
        int lastLevelUnlocked = PlayerProfile.GetInstance().GetLastUnlockedLevel();
        MapCube previousMarker = mapMarkers.GetCubeMarkerAtLevel(CACHED_LAST_LEVEL);
        MapCube newMarker = mapMarkers.GetCubeMarkerAtLevel(lastLevelUnlocked);
        if (previousMarker == null || newMarker == null) {
            if (newMarker != null) {
                playerIcon.transform.localPosition = newMarker.transform.localPosition;
            }
            else {
                for (int i = 0; i < LevelDataManager.adventureData.Count; ++i) {
                    if (LevelDataManager.adventureData[i].ChapterId == PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs) {
                        MapCube lastMarker = mapMarkers.GetCubeMarkerAtLevel(LevelDataManager.adventureData[i].LastLevelId);
                        playerIcon.transform.localPosition = lastMarker.transform.localPosition;
                    }
                }
            }
            return;
        } 
        else {
            playerIcon.transform.localPosition = previousMarker.transform.localPosition;

            //check if new marker is above the other part of a vertical segment of this map chapter then prepare the world seldomly for this occasion
            if (newMarker.transform.localPosition.y > 512f) { //JUST a heuristic boundary
                mapCamera.ForceRepositionCamera(newMarker.transform.localPosition);
            }
            else {
                mapCamera.ForceRepositionCamera(Vector3.zero);
            }

            //then animate the player icon to that location
            newMarker.HideAllStars();
            SetMapScrollEnabled(false);
            isInputAllowed = false;
            playerIcon.AnimateToNextMarker(newMarker.transform.localPosition, () => {
                //flag the newly unlocked cube
                newMarker.AnimateStars();
                //set the map scrolling
                SetMapScrollEnabled(true);
                isInputAllowed = true;

                if (MapHUDView != null) {
                    int level = PlayerProfile.GetInstance().GetLastUnlockedLevel();
                    PlayerProfile.GetInstance().SelectedLevel = level;
                    if (lastLevelUnlocked > 10000) //Check if the cube is for a dungeon
                    {                    
                        newMarker.OpenBuildGateScreen();
                    }
                    else
                    {

                        MapHUDView.OnCubeClicked();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Follows the player indicator.
    /// </summary>
    /// <param name="offsetY">Offset Y.</param>
    public void FollowPlayerIndicator(float offsetY = 0) 
    {
        Vector3 targetPos = playerIcon.gameObject.transform.localPosition;
        Vector3 camPos = Vector3.zero;

        SetMapScrollEnabled(false);
        isInputAllowed = false;
        camPos = targetPos;
        camPos.z = mapCamera.transform.localPosition.z;
        mapCamera.AnimateLocalPosToTargetLocalPosition(camPos, offsetY, () => {   
            SetMapScrollEnabled(true);
            isInputAllowed = true;
            int level = PlayerProfile.GetInstance().GetLastUnlockedLevel();
            MapCube cube = mapMarkers.GetCubeMarkerAtLevel(level);
            CheckAndFocusOnMapElement();
        });
    }

    /// <summary>
    /// Sets the map scroll enabled.
    /// toggle the map pan script that scrolls the map when dragging
    /// used when clicking the map indicator
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    public void SetMapScrollEnabled(bool isActive)
    {
        if (mapCameraPan == null)
        {
            mapCameraPan = FindObjectOfType<DCMapCameraPan>();
        }

        if (mapCameraPan != null)
        {
            mapCameraPan.enabled = isActive;
        }
    }


    /// <summary>
    /// Invokes the show/hide ui event
    /// </summary>
    private void OnChangeUI() 
    {
        if (DCUIManager.Instance.IsTopMostModal())
        { 
            SetMapScrollEnabled(false);
        }
        else 
        {
            SetMapScrollEnabled(true);
        }
    }

    public void RefreshOnAccountChange()
    {
        StartCoroutine(RefreshRoutine());
    }

    private IEnumerator RefreshRoutine()
    {
        UserProgress progress = new UserProgress();
        progress.GenerateFromPlayerProgress(PPLSDK.PlayerProgressStore.GetPlayerProgress());
        UserProgressHandler.GetInstance().Controller.SetUserDataModel(progress);
        yield return 0;
        RefreshMarkers();
        InitializeMarkerPosition();
        yield return 0;
        playerIcon.UpdateProfilePic();

        if (MapHUDView != null)
        {
            MapHUDView.UpdateGoldCount();
        }
     

        if (PPLSDK.IsLoggedIn) {
            float offsetY = playerIcon.gameObject.transform.localPosition.y;
            Vector3 targetPos = playerIcon.gameObject.transform.localPosition;
            targetPos.z = mapCamera.transform.localPosition.z;
            mapCamera.AnimateLocalPosToTargetLocalPosition(targetPos, offsetY);

            yield return 0;
            mapMarkers.ShowFriendsProgress();

            yield return 0;
            if (MapHUDView != null) {
                MapHUDView.UpdateMailCount();
            }
        }
        else {
            Vector3 targetPos = Vector3.zero;
            targetPos.z = mapCamera.transform.localPosition.z;
            mapCamera.AnimateLocalPosToTargetLocalPosition(targetPos, 0f);
        }

        yield return 0;
        PlayerProfile.GetInstance().Load();

        yield return 0;
    }

    /// <summary>
    /// Reinitializes the markers colors and icons
    /// be sure to fetch loaded fb data first.
    /// </summary>
    public void RefreshMarkers() {
        mapMarkers.ShowCubesFromPlayerProgress();
    }

    public void ShowLevelScreenOnMarker() 
    {
    }


    /// <summary>
    /// Rewards with gold for build speed up.
    /// </summary>
    public void RewardWithGoldForBuildSpeedUp() 
    {
        RewardFromTutorial(1, "RewardWithGoldForBuildSpeedUp");
    }

    /// <summary>
    /// Rewards with gold from event slot.
    /// </summary>
    public void RewardWithGoldFromEventSlot()
    {
        RewardFromTutorial(GameConstants.COST_PER_SLOT[0], "RewardWithGoldFromEventSlot");
    }
    /// <summary>
    /// Rewards with gold from event mana.
    /// </summary>
    public void RewardWithGoldFromEventMana()
    {
        RewardFromTutorial(GameConstants.COST_PER_MANA[0], "RewardWithGoldFromEventMana");
    }

    private void RewardFromTutorial(int gold, string caller)
    {
        if (PlayerPrefs.HasKey("AdventureMap" + caller))
        {
            if (PlayerPrefs.GetInt("AdventureMap" + caller) == 1)
            {
                return;
            }
        }

        PlayerPrefs.SetInt("AdventureMap" + caller, 1);
        PlayerProfile.GetInstance().AddGold(gold, caller);
        UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
    }

}
