/*
 * Runs the heads-up display over the adventure map and a small hearts label component. Show
 * stretches the HUD over its parent, turns on the map's marker raycaster, camera pan and pinch
 * zoom, and refreshes the gold, pearl and mail displays. It then slides the bottom layer in with a
 * tween. Hide turns those map inputs off and slides the layer out. Most click handlers first pass
 * a tutorial gate, then act only while "MapHUD" is the active screen and no show or hide is
 * animating; they set screenToOpen, ask the screen manager to show it and stop the mail stopwatch.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class uMapHUDView : uGUIScreen {
	#region Constants
	private const float HIDE_VALUE = 18f;
	#endregion


	#region Variable Declarations

	#region Inspector Variables
	[SerializeField] private RectTransform topLayer;
	[SerializeField] private RectTransform bottomLayer;
	[SerializeField] private uMapNotifications notifLayer;
	[SerializeField] private Vector2 topShowAnchored;
	[SerializeField] private Vector2 topHideAnchored;
	/// <summary>
	/// Show tweens bottomLayer's anchoredPosition to botShowAnchored, and Hide tweens it to
	/// botHideAnchored.
	/// </summary>
	[SerializeField] private Vector2 botShowAnchored;
	[SerializeField] private Vector2 botHideAnchored;
    /// <summary>
    /// Shown only when the player has at least one inventory entry and has unlocked past level 8
    /// (see Show).
    /// </summary>
    [SerializeField] private DCBubblepediaButton bubblePediaButton;
    /// <summary>
    /// If this is left unassigned, ChapterChanged looks it up on the object named "Map Markers
    /// Canvas". UpdateBackground then enables or disables it.
    /// </summary>
    [SerializeField] private UnityEngine.UI.GraphicRaycaster cubeMarkersRaycaster;
    /// <summary>
    /// If unassigned, UpdateBackground looks this and pinchZoom up by type, and retries on every
    /// call while they are still null.
    /// </summary>
    [SerializeField] private DCMapCameraPan dragCamera;
    [SerializeField] private DCPinchZoom pinchZoom;
	[SerializeField] private Transform mapHudGachaponDisplayParent;
	[SerializeField] private uMapOptions mapMenu = null;

	// what game objects need to be off at the start
	[SerializeField] private GameObject[] toHide;

	// screen names
	[SerializeField] private string settingsScreenName;
	[SerializeField] private string messagesScreenName;
	/// <summary>
	/// OnGoldClick and OnShopClick both store this in screenToOpen.
	/// </summary>
	[SerializeField] private string getGoldScreenName;
	[SerializeField] private string inventoryScreenName;
	[SerializeField] private string getHeartsScreenName;
	[SerializeField] private string levelBriefingScreenName;
	[SerializeField] private string cheatsScreenName;
	[SerializeField] private string chapterSelectScreenName;
	
	// animation variables
	[SerializeField] private Text mailCount;
	[SerializeField] private Text gachaponLevelLabel;
	#endregion	
	/// <summary>
	/// Created in Awake and started in Show. UpdateMailCount resets it, each screen-opening handler
	/// stops it, and OnDestroy stops it and sets it to null.
	/// </summary>
	private Stopwatch mailUpdateTimer;
	/// <summary>
	/// Active only in debug builds (see Awake).
	/// </summary>
	[SerializeField] private GameObject cheatsButton;
	#endregion

	#region Public API
	/// <summary>
	/// Stores the name in screenToOpen, the same field the click handlers set before they ask the
	/// screen manager to show a screen.
	/// </summary>
	public void SetScreenToOpen( string value ) {
		this.screenToOpen = value;
	}

	public override void Show() {
		this.JustShow();
		this.mapMenu.HideMenu();
		// Anchors at 0 and 1 with zero offsets make the HUD fill its parent exactly, whatever
		// layout it had before.
		this.rectTransform.anchorMin = Vector2.zero;
		this.rectTransform.anchorMax = Vector2.one;
		this.rectTransform.offsetMin = this.rectTransform.offsetMax = Vector2.zero;
		this.rectTransform.pivot = new Vector2(0.5f, 0.5f);
		// Example: with one inventory entry and last unlocked level 8 the button stays hidden; at
		// level 9 it shows.
		bool showProfile = PlayerProfile.GetInstance().GetListOfPubInInventory().Length > 0 && PlayerProfile.GetInstance().GetLastUnlockedLevel() > 8;
		this.bubblePediaButton.gameObject.SetActive(showProfile);
		this.bubblePediaButton.UpdateDisplay();
		// Must run before UpdateBackground so that a raycaster found by name gets enabled in the
		// same call.
		this.ChapterChanged();
		this.UpdateBackground(true);
		this.mailUpdateTimer.Start();
		this.UpdateGoldCount();
		this.UpdatePearls();
		// Passing -1 makes UpdateMailCount fetch the real count, or show 0 when not logged in.
		this.UpdateMailCount(-1);

		// only ease the bot layer because the top does not seem to need to ease
		TweenParms botTweenParms = new TweenParms();
		botTweenParms = new TweenParms();
		botTweenParms.Prop("anchoredPosition", this.botShowAnchored);
		botTweenParms.Ease(EaseType.EaseOutBack);
		// The flags flip only when the tween finishes, so the click handlers, which check
		// IsAnimating, stay blocked while the layer is still moving.
		botTweenParms.OnComplete(() => {
			this.isAnimating = false;
			this.isDisplayed = true;
		});
		HOTween.To(this.bottomLayer, this.showOrHideSpeed, botTweenParms);

		UIDataManager.Instance.ChangeValue("PEARLS", PlayerProfile.GetInstance().Pearls.ToString());
	}

	public override void Hide() {
		this.mapMenu.HideMenu();
		// Disabling the marker raycaster, pan and zoom first stops the map from reacting to input
		// while the HUD slides away.
		this.UpdateBackground(false);
		TweenParms botTweenParms = new TweenParms();
		botTweenParms = new TweenParms();
		botTweenParms.Prop("anchoredPosition", this.botHideAnchored);
		botTweenParms.Ease(EaseType.EaseInBack);
		// OnHideCompleted and hiding the bubblepedia button wait until the layer has fully left
		// the screen.
		botTweenParms.OnComplete(() => {
			this.OnHideCompleted();
			this.bubblePediaButton.HideAll();
		});
		HOTween.To(this.bottomLayer, this.showOrHideSpeed, botTweenParms);
 	}
	#endregion

	#region Unity Lifecycle
	/// <summary>
	/// Clears the animating flag before the base completion logic runs.
	/// </summary>
	protected override void OnShowCompleted() {
		this.isAnimating = false;
		base.OnShowCompleted();
	}

	/// <summary>
	/// Called when [gui awake].
	/// </summary>
	protected override void Awake() {
		// Starts the map music. The stopwatch must exist here, before Show calls Start on it.
		base.Awake();
		DCSoundManager.GetInstance().PlayAdventureMapBgm();
		this.mailUpdateTimer = new Stopwatch();
		if (this.mailCount != null) {
			this.mailCount.text = "0";
			// Hides the parent of the mail label, which holds the badge, and sets its text to "0".
			this.mailCount.transform.parent.gameObject.SetActive(false);
		}

		this.cheatsButton.SetActive(UnityEngine.Debug.isDebugBuild);
		// Every entry is deactivated, so a null slot in the array would throw here.
		foreach (GameObject toHideGameObject in this.toHide) {
			toHideGameObject.SetActive(false);
		}

	}

	private void Start() {
		// The flag is cleared before OnShopClick, so the shop opens only once per return from the
		// hatching screen. OnShopClick still applies its own tutorial and active-screen guards.
		if (EggHatchingScreenCommunicator.GetInstance().isFromHatchingScreen) {
			EggHatchingScreenCommunicator.GetInstance().isFromHatchingScreen = false;
			this.OnShopClick();
		}
	}

	protected override void Update() {
		base.Update();
		bool isInputReleased = IsInputReleased();

		this.CheckForMailUpdate();
	}

	/// <summary>
	/// Ignored while a tutorial is active or the map is zooming. Otherwise it closes the options
	/// menu if it is open, and asks to confirm quitting if it is not.
	/// </summary>
	protected override void OnBackButtonPressed() {
		if (TutorialSystem.Instance.HasActiveTutorial) { return; }
		if (AdventureMapController.GetInstance().IsZooming) { return; }

		if (mapMenu.IsMenuOpen) {
			this.mapMenu.HideMenu();
		} else {
			uGUIScreenManager.GetInstance().AnimationSafeShow("GameQuitConfirmation");
		}
	}

	/// <summary>
	/// The editor uses the left mouse button going up. On devices only the first touch counts, and
	/// false is returned when there are no touches.
	/// </summary>
	public static bool IsInputReleased() {
		if (Application.isEditor) {
			return Input.GetMouseButtonUp(0);
		} else {
			if (Input.touches.Length == 0) {
				return false;
			} else {
				return Input.touches[0].phase == TouchPhase.Ended;
			}
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		this.mailCount = null;
		this.gachaponLevelLabel = null;
		this.mailUpdateTimer.Stop();
		this.mailUpdateTimer = null;
	}
	#endregion
	
    /// <summary>
    /// Searches only while the reference is null, so a found raycaster is kept. If the canvas does
    /// not exist, the field stays null and UpdateBackground skips it.
    /// </summary>
    public void ChapterChanged()
    {
        if (this.cubeMarkersRaycaster == null)
        {
            GameObject markersCanvas = GameObject.Find("Map Markers Canvas");
            if (markersCanvas != null)
            {
                this.cubeMarkersRaycaster = markersCanvas.GetComponent<UnityEngine.UI.GraphicRaycaster>();
            }
        }
    }

    /// <summary>
    /// Turns the marker raycaster, camera pan and pinch zoom on or off together. A component that
    /// is missing after lookup is skipped rather than treated as an error.
    /// </summary>
    private void UpdateBackground(bool isBackgroundEnabled)
    {
        if (this.cubeMarkersRaycaster != null)
        {
            this.cubeMarkersRaycaster.enabled = isBackgroundEnabled;
        }

        if (this.dragCamera == null)
        {
            this.dragCamera = GameObject.FindObjectOfType<DCMapCameraPan>();
        }

        if (this.dragCamera != null)
        {
            this.dragCamera.enabled = isBackgroundEnabled;
        }

        if (this.pinchZoom == null)
        {
            this.pinchZoom = GameObject.FindObjectOfType<DCPinchZoom>();
        }

        if (this.pinchZoom != null)
        {
            this.pinchZoom.enabled = isBackgroundEnabled;
        }
    }

	/// <summary>
	/// Returns at once when there is no mail label. A count other than -1 is written directly, with
	/// no request and no stopwatch reset; for example, UpdateMailCount(3) shows "3".
	/// </summary>
	public void UpdateMailCount(int totalMessages = -1) {
		if (this.mailCount == null) { return; }

		// optimization
		if (totalMessages != -1) {
			this.mailCount.text = string.Empty + totalMessages;
			return;
		}

		if (PPLSDK.IsLoggedIn) {
			// The label is filled in asynchronously with the number of requests returned, while
			// the stopwatch reset below runs right away and does not wait for this callback.
			PPLSDK.RequestCenter.GetMessage(delegate(List<Request> obj) {
				this.mailCount.text = string.Empty + obj.Count;
			});
		} else {
			this.mailCount.text = "0";
		}

		// Stopwatch.Reset both zeroes the elapsed time and stops the stopwatch.
		this.mailUpdateTimer.Reset();
	}

	/// <summary>
	/// Updates the gold count.
	/// </summary>
	public void UpdateGoldCount() {
		// Pushes the value under the key "gold" to whatever UI is bound to it through
		// UIDataManager, while pearls use the key "PEARLS".
		UIDataManager.Instance.ChangeValue( "gold", PlayerProfile.GetInstance().GetGold().ToString() );
	}

    /// <summary>
	/// Updates the pearls.
	/// </summary>
	public void UpdatePearls()
    {
        UIDataManager.Instance.ChangeValue("PEARLS", PlayerProfile.GetInstance().Pearls.ToString());
    }

	/// <summary>
	/// Finds a structure the player can build now and passes it to the notification layer. The
	/// delegate returns true on a match, and structData holds the structure that matched.
	/// </summary>
	public void CheckForNotifications() 
	{
		// check structures
		DCStructureData structData = null;
		DCStructureDataManager.GetInstance().ForEach( delegate( string _id, DCStructureData data ) {

			int currentHighestLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
			// When the last unlocked node is a gate, it is replaced by the LastLevelId of the
			// adventure entry whose GateId matches. The level checks below then use the chapter's
			// last real level.
			bool isGate = PlayerProfile.IsNodeAGate(currentHighestLevel);
			if (isGate)
			{
				for (int gateLevel = 0; gateLevel < AdventureMapLoader.GetInstance().AdventureDataProperty.Count; gateLevel++)
				{
					if (AdventureMapLoader.GetInstance().AdventureDataProperty[gateLevel].GateId == currentHighestLevel)
					{
						currentHighestLevel = AdventureMapLoader.GetInstance().AdventureDataProperty[gateLevel].LastLevelId;
						break;
					}
				}
			}

			// already unlocked so skip this iteration
			if ( PlayerProfile.GetInstance().IsStructureBuilt( _id ) ) { return false; }
			if ( PlayerProfile.GetInstance().GetRemainingBuildTimeInSeconds( _id ) > 0 ) { return false; }
			// Requires the level to be strictly above unlockingLevel. For example, with
			// unlockingLevel 12, level 12 is skipped and level 13 passes.
			if ( currentHighestLevel < ( data.unlockingLevel + 1) ) { return false; }
			if ( PlayerProfile.GetInstance().Pearls < data.pearlCost ) { return false; }

			// found something so stop
			structData = data;
			return true;
		} );

		if ( structData != null ) {
			this.notifLayer.Show( structData, this.showOrHideSpeed, null );
			return;
		}
	}

	private void CheckForMailUpdate() {
		if (!PPLSDK.IsLoggedIn) { return; }
	}

	#region Event Listener

	public void OnSettingsClick() {
		// Proceeds if there is no tutorial system, no tutorial is running, or the running tutorial
		// accepts this screen and method pair. The handlers below that call OnButtonClick use the
		// same gate with their own names.
		if ((TutorialSystem.Instance == null) || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uMapHUDView", "OnSettingsClick"))) {
			if (!uGUIScreenManager.GetInstance().GetActiveScreen("MapHUD") || this.IsAnimating) { return; }

			AnalyticsManager.GetInstance().GetAnalytics().FirstAction();

			this.screenToOpen = this.settingsScreenName;
        
			uGUIScreenManager.GetInstance().AnimationSafeShow(this.screenToOpen);
			this.mailUpdateTimer.Stop();
		}
	}

	public void OnMailClick() {
		if ((TutorialSystem.Instance == null) || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uMapHUDView", "OnMailClick"))) {
			if (!uGUIScreenManager.GetInstance().GetActiveScreen("MapHUD") || this.IsAnimating) { return; }

			AnalyticsManager.GetInstance().GetAnalytics().FirstAction();
			AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;

			this.screenToOpen = this.messagesScreenName;

			uGUIScreenManager.GetInstance().AnimationSafeShow(this.screenToOpen);
			this.mailUpdateTimer.Stop();
		}
	}
	
	public void OnGoldClick() {
		if ((TutorialSystem.Instance == null) || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uMapHUDView", "OnGoldClick"))) {
			if (!uGUIScreenManager.GetInstance().GetActiveScreen("MapHUD") || this.IsAnimating) { return; }

			AnalyticsManager.GetInstance().GetAnalytics().FirstAction();
			AnalyticsManager.GetInstance().GetAnalytics().DCViewScreen(Analytics.ScreenType.GoldScreen, Analytics.ScreenType.MapScreen);
			AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;

			this.screenToOpen = this.getGoldScreenName;

			// focus on upgrades
			var goldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
			if (goldScreen != null) {
				goldScreen.SetPanelToGold();
				goldScreen.SetScreenToOpen("MapHUD");
			}

			uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
			this.mailUpdateTimer.Stop();
		}
	}

	public void OnShopClick() {
		if ((TutorialSystem.Instance == null) || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uMapHUDView", "OnShopClick"))) {
			if (!uGUIScreenManager.GetInstance().GetActiveScreen("MapHUD") || this.IsAnimating) { return; }

			AnalyticsManager.GetInstance().GetAnalytics().FirstAction();
			AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;

			this.screenToOpen = this.getGoldScreenName;

			// focus on upgrades
			var goldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
			if (goldScreen != null) {
				// Same as OnGoldClick, except that the items panel is selected.
				goldScreen.SetPanelToItems();
				goldScreen.SetScreenToOpen("MapHUD");
			}

			uGUIScreenManager.GetInstance().AnimationSafeShow(this.screenToOpen);
			this.mailUpdateTimer.Stop();
		}
	}

	public void OnGetHeartsClick() {
		if ((TutorialSystem.Instance == null) || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uMapHUDView", "OnGetHeartsClick"))) {
			if (!uGUIScreenManager.GetInstance().GetActiveScreen("MapHUD") || this.IsAnimating) { return; }
			// Does nothing when hearts are already full.
			if (UserItemHandler.GetInstance().Controller.IsHeartFull()) { return; }

			AnalyticsManager.GetInstance().GetAnalytics().FirstAction();

			this.screenToOpen = this.getHeartsScreenName;

			uGUIScreenManager.GetInstance().AnimationSafeShow(this.screenToOpen);
			this.mailUpdateTimer.Stop();
		}
	}

	public void OnCheatsClick() {
		if (!uGUIScreenManager.GetInstance().GetActiveScreen("MapHUD") || this.IsAnimating) { return; }
    }

	/// <summary>
	/// Called when [cube clicked].
	/// </summary>
	public void OnCubeClicked() {
		// No tutorial gate here; only the active-screen and animation guards apply.
		if (!uGUIScreenManager.GetInstance().GetActiveScreen("MapHUD") || this.IsAnimating) { return; }
        
		int selectedLevel = PlayerProfile.GetInstance().SelectedLevel;
		// Gate nodes and the last gate node open the briefing directly. For other levels, the
		// entry for the player's current chapter is checked. For example, with LastLevelId 30,
		// level 31 or the coming-soon node returns without opening anything. If no entry matches
		// the chapter, the briefing opens.
		if (selectedLevel != LevelDataManager.LastGateNodeId && !PlayerProfile.IsNodeAGate(selectedLevel))
        {
            for (int i = 0; i < AdventureMapLoader.GetInstance().AdventureDataProperty.Count; i++)
            {
                if (AdventureMapLoader.GetInstance().AdventureDataProperty[i].ChapterId == PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs)
                {
                    if (selectedLevel > AdventureMapLoader.GetInstance().AdventureDataProperty[i].LastLevelId || selectedLevel == LevelDataManager.ComingSoonNodeId)
                    {
                        return;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

		this.screenToOpen = this.levelBriefingScreenName;

		uGUIScreenManager.GetInstance().AnimationSafeShow(this.screenToOpen);
	}

	/// <summary>
	/// Opens the literal "BuildScreen", with no tutorial gate.
	/// </summary>
	public void OnBuildingStructure() {
		if (!uGUIScreenManager.GetInstance().GetActiveScreen("MapHUD") || this.IsAnimating) { return; }

		this.screenToOpen = "BuildScreen";
		uGUIScreenManager.GetInstance().AnimationSafeShow(this.screenToOpen);
	}

	#region subsection open functions
	public void OpenChapterSelectScreen() {
		if ((TutorialSystem.Instance == null) || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uMapHUDView", "OpenChapterSelectScreen"))) {
			if (!uGUIScreenManager.GetInstance().GetActiveScreen("MapHUD") || this.IsAnimating) { return; }

			AnalyticsManager.GetInstance().GetAnalytics().FirstAction();
			AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;

			// Shows the chapter select screen by name without recording it in screenToOpen.
			uGUIScreenManager.GetInstance().AnimationSafeShow(this.chapterSelectScreenName);
			this.mailUpdateTimer.Stop();
		}
	}

	public void OpenBubblePedia() {
		// Has no active-screen or animation guard. The Bubblepedia scene loads inside the
		// loading-screen callback, asynchronously when Application.HasProLicense is true and with
		// a blocking load otherwise.
		if ((TutorialSystem.Instance == null) || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uMapHUDView", "OpenBubblePedia"))) {
			AnalyticsManager.GetInstance().GetAnalytics().ViewBubblepedia();

			BCTransitionHandler.Instance.ShowLoadingScreen(delegate {
				if (Application.HasProLicense()) {
					Application.LoadLevelAsync("Bubblepedia");
				} else {
					Application.LoadLevel("Bubblepedia");
				}
			} );
		}
	}

	public void OpenCheatsScreen() {
		if ((TutorialSystem.Instance == null) || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uMapHUDView", "OpenCheatsScreen"))) {
			if (!uGUIScreenManager.GetInstance().GetActiveScreen("MapHUD") || this.IsAnimating) { return; }

			AnalyticsManager.GetInstance().GetAnalytics().FirstAction();
			AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;

			this.screenToOpen = "CheatsScreen";
			uGUIScreenManager.GetInstance().AnimationSafeShow(this.screenToOpen);
			this.mailUpdateTimer.Stop();
		}
	}

	public void OpenTutorialsScreen() {
		if ((TutorialSystem.Instance == null) || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uMapHUDView", "OpenTutorialsScreen"))) {
			if (!uGUIScreenManager.GetInstance().GetActiveScreen("MapHUD") || this.IsAnimating) { return; }

			// Unlike the other handlers here, this one sends no analytics.
			this.screenToOpen = "TutorialControlWindow";
			uGUIScreenManager.GetInstance().AnimationSafeShow(this.screenToOpen);
			this.mailUpdateTimer.Stop();
		}
	}

	/// <summary>
	/// No tutorial gate. It records QuestScreen rather than MapScreen as the last screen type.
	/// </summary>
	public void OpenQuestScreen() {
		if (!uGUIScreenManager.GetInstance().GetActiveScreen("MapHUD") || this.IsAnimating) { return; }

		AnalyticsManager.GetInstance().GetAnalytics().FirstAction();
		AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.QuestScreen;

		this.screenToOpen = "QuestScreen";
		uGUIScreenManager.GetInstance().AnimationSafeShow(this.screenToOpen);
		this.mailUpdateTimer.Stop();
	}
	#endregion
	#endregion

	#region Private API
	/// <summary>
	/// Passing true includes inactive children, and the result includes go's own transform, so the
	/// whole hierarchy gets the layer.
	/// </summary>
	private static void SetLayerRecursively( GameObject go, int layerNumber ) {
		foreach (Transform trans in go.GetComponentsInChildren<Transform>(true) ) {
			trans.gameObject.layer = layerNumber;
		}
	}
	#endregion
}

/// <summary>
/// Shows the player's heart count in heartsLabel, along with a timer label.
/// </summary>
public class uMapHearts : MonoBehaviour
{

    [SerializeField] private Text timerLabel;
    [SerializeField] private Text heartsLabel;

    #region Unity Lifecycle

    private void Awake()
    {
    }

    private void OnDestroy()
    {
        this.timerLabel = null;
    }

    #endregion
    #region Public API 
    /// <summary>
    /// Refreshes the timer label first and then the heart count.
    /// </summary>
    public void Initialize()
    {
        this.RefreshTimer();
        this.RefreshHearts();
    }
    #endregion
    
    #region RefreshHearts
/// <summary>
/// Reads the current heart count from PlayerProfile each call, so it is safe to call again after
/// hearts change.
/// </summary>
public void RefreshHearts()
{
    int hearts = PlayerProfile.GetInstance().GetHearts();
    heartsLabel.text = hearts.ToString();
}

	#endregion
	private void RefreshTimer()
	{
		int currentHearts = PlayerProfile.GetInstance().GetHearts();
		if (!PlayerProfile.GetInstance().IsHeartsFull())
		{
			timerLabel.text = "00:00";
		}
		else
		{
			timerLabel.text = "00:00";
		}
	}
}
