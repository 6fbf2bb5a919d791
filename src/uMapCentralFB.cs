/*
 * Drives the social login screen on the map. Each entrance stretches the screen to fill its
 * parent, resets its panels from the SDK session in Initialize, and slides it from screenPosition
 * to the origin; exits slide it back. OnLoginClick checks the session and network, hides the login
 * controls and hands PPLSDK.Login a callback that either redeems the reward, refreshes friends and
 * map data and reloads the current chapter, or shows the failure panel. LogOut waits for the SDK's
 * login event and then reloads the start scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class uMapCentralFB : uGUIScreen {
    [SerializeField]
    private GameObject panelLogin;

    [SerializeField]
    private GameObject panelLogout;

    [SerializeField]
    private GameObject panelConnecting;

    [SerializeField]
    private GameObject panelLoginFailed;

    [SerializeField]
    private GameObject panelNoConnection;

    [SerializeField]
    private GameObject loginAndLogoutCloseButton;

    [SerializeField]
    private GameObject loginToRestoreSessionCloseButton;

    [SerializeField]
    private GameObject loginButton;

    [SerializeField]
    private GameObject labelForLogIn;

    [SerializeField]
    private GameObject labelForLogInToRestoreSession;

    [SerializeField]
    private Text accountNameLabel;
    
    protected override void Awake() {
        base.Awake();

        // Takes the RectTransform from this object, replacing whatever was serialized in the base
        // field.
        this.rectTransform = this.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Stretches the rect to fill its parent so it adapts to any resolution, places it at
    /// screenPosition, then tweens it to the origin. Initialize runs first so the right panels are
    /// visible while it slides in.
    /// </summary>
    public override void EntranceAnimation() {
        // Prepare the UI for resolution changes by making it full screen
        this.rectTransform.anchorMin = Vector2.zero;
        this.rectTransform.anchorMax = Vector2.one;
        this.rectTransform.offsetMin = 
            this.rectTransform.offsetMax = Vector2.zero;
        this.rectTransform.pivot = new Vector2(0.5f, 0.5f);

        this.rectTransform.anchoredPosition3D = this.screenPosition;

        this.Initialize();

        // Set animation properties
        TweenParms tp = new TweenParms();
        tp.Prop("anchoredPosition3D", Vector3.zero).Ease(EaseType.EaseOutBack).OnComplete(this.OnShowCompleted);

        HOTween.To(this.rectTransform, this.showOrHideSpeed, tp);
    }

    /// <summary>
    /// Tweens back to screenPosition; OnHideCompleted then hides the screen.
    /// </summary>
    protected override void ExitAnimation() {
        // Set animation properties
        TweenParms tp = new TweenParms();
        tp.Prop("anchoredPosition3D", this.screenPosition).Ease(EaseType.EaseInBack).OnComplete(this.OnHideCompleted);

        HOTween.To(this.rectTransform, this.showOrHideSpeed, tp);
    }

    /// <summary>
    /// AnimationSafeShow ignores this while any screen is still tweening or if screenToOpen is
    /// empty.
    /// </summary>
    public void CloseWindow() {
        uGUIScreenManager.GetInstance().AnimationSafeShow(this.screenToOpen);
	}

    protected override void OnBackButtonPressed() {
        this.CloseWindow();
    }

	/// <summary>
	/// Three outcomes: a valid session goes straight to MapHUD, no connection shows the
	/// no-connection panel, and otherwise a login is attempted.
	/// </summary>
	public void OnLoginClick() {
        if (PPLSDK.IsLoggedInWithValidSession) {
            Debug.Log("Player is already logged in.");
            uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
			return;
		}

        if (!HasAvailableInternetConnection()) {
            ShowNoConnection();
            return;
        } else {
            HideNoConnection();
        }

        // Show connecting stuff
        if (panelConnecting != null) {
            // Every login control is hidden while the request is pending, so the button cannot be
            // pressed twice.
            panelConnecting.SetActive(true);
        }
        this.loginAndLogoutCloseButton.SetActive(false);
        this.loginToRestoreSessionCloseButton.SetActive(false);
        labelForLogInToRestoreSession.SetActive(false);
        this.loginButton.SetActive(false);
        labelForLogIn.SetActive(false);
        labelForLogInToRestoreSession.SetActive(false);

        // Attempt log ing in
        PPLSDK.Login(delegate(bool success) {
            // The connecting panel is hidden first, whatever the result.
            if (panelConnecting != null) {
                panelConnecting.SetActive(false);
            }

            if (success) {
                // First check if the FB reward is there
                if (PPLSDK.GoldStore.RewardManager.IsRewardAvailable("fb_login_reward", 0)) {
                    // Log new Facebook gold gained from Facebook
                    AnalyticsManager.GetInstance().GetAnalytics().GoldGain(2, DCAnalytics.GoldSource.FbLogin,
                        PlayerProfile.GetInstance().GetGold()
                    );

                    PPLSDK.GoldStore.RewardManager.RedeemReward("fb_login_reward", 0);
                }

                AnalyticsManager.GetInstance().GetAnalytics().AppsFlyerFacebookLoginEvent();
                AnalyticsManager.GetInstance().GetAnalytics().DCFBLogin();

                // Refresh usage of fb facade, get your friends, blahead
                FriendProgressHandler.GetInstance().Initialize();

                // Update URL 
                AdventureMapController.GetInstance().RefreshOnAccountChange();

                // Show leaderboard
                uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");

                // ISSUE #28 - Always save the latest of the players progress on log in
                PlayerProfile.GetInstance().SetPlayerToTheirLatestChapter();

                // The loading screen's callback disables and hides the status layer, loads the
                // player's current chapter and hides the transition once loading finishes.
                BCTransitionHandler.Instance.ShowLoadingScreen(delegate {
                    DCMapCanvas.GetInstance().StatusLayer.DisableButtons();
                    DCMapCanvas.GetInstance().StatusLayer.HideStatusLayer();

                    // Also display the latest level - note: render the latest position
                    AdventureMapController.GetInstance().
                        LoadChapterWhereThePlayerCurrentlyIsBenzopyreneDiolepoxyde(
                            delegate() {
                                // Hide after loading finished
                                BCTransitionHandler.Instance.HideActiveScreen();
                            });
                });

                // Runs right after requesting the loading screen, without waiting for it.
                CheckSlotTutorials();

            } else {
                // Failure restores the login label and shows the failed panel and close button but
                // keeps the login button hidden, then returns to screenToOpen.
                Debug.LogError("Facebook log in has failed!");
                labelForLogIn.SetActive(true);
                panelConnecting.SetActive(false);
                panelLoginFailed.SetActive(true);
                loginAndLogoutCloseButton.SetActive(true);
                loginButton.SetActive(false);

                AnalyticsManager.GetInstance().GetAnalytics().FBLoginFailed();

                uGUIScreenManager.GetInstance().AnimationSafeShow(this.screenToOpen);
            }
        });
	}

    /// <summary>
    /// Marks each tutorial complete only when its condition holds and the saved data shows the
    /// purchase: maxMana above 4, or any extra slot.
    /// </summary>
    private void CheckSlotTutorials() {
        // Set the pup slot and extra mana tutorials as complete on FB if they have 
        // bought a pup slot or extra mana slot
        if (TutorialSpecialConditions.IsExtraManaTutorial()) {
            if (PlayerProfile.GetInstance().GetPlayerSavedData().Data.maxMana > 4) {
                PlayerProfile.GetInstance().SetTutorialComplete("BuyExtraMana");
            }
        }
        if (TutorialSpecialConditions.IsPUBSlotTutorial()) {
            if (PlayerProfile.GetInstance().GetPlayerSavedData().Data.extraPUBSlot > 0) {
                PlayerProfile.GetInstance().SetTutorialComplete("BuyPUBThirdSlot");
            }
        }
    }
	
	public void LogOut () {
		if (!PPLSDK.IsLoggedIn) {
			Debug.Log("Player is already logged out.");
			return;
		}

		// Do processing about Logging Out
		PPLSDK.OnServerLoginEvent += LogoutEvent;
		PPLSDK.Logout();
	}

	private void LogoutEvent(bool success) {
		// Unsubscribes first so it runs once per logout; success is not checked, so the map
		// refresh and scene reload happen either way.
		PPLSDK.OnServerLoginEvent -= LogoutEvent;

        AnalyticsManager.GetInstance().GetAnalytics().DCFBLogout();

		// Update URL to exclude FB
		AdventureMapController.GetInstance().RefreshOnAccountChange();

        // SCENE HOP
        string loadingScreen = "StartLoadingScreen";

        // NOTE: We can't use the ScreenTransition here because objects will 
        // be destroyed..
        Application.LoadLevel("StartLoadingScreen");
	}

	public void LogOutAndClose () {
		LogOut();
	}
	
    /// <summary>
    /// Called on every entrance, it sets the panels from the session: the logout panel when a valid
    /// session exists, the login panel otherwise. The no-connection and failed panels are always
    /// hidden and the login button shown.
    /// </summary>
    private void Initialize() {
        // Reset opening state
        panelConnecting.SetActive(false);
        this.accountNameLabel.gameObject.SetActive(false);

        if (PPLSDK.IsLoggedInWithValidSession) {
            panelLogin.SetActive(false);
            panelLogout.SetActive(true);
            loginAndLogoutCloseButton.SetActive(true);
            loginToRestoreSessionCloseButton.SetActive(false);
            labelForLogInToRestoreSession.SetActive(false);
        } else if (!PPLSDK.IsLoggedInWithValidSession) {
            panelLogin.SetActive(true);
            panelLogout.SetActive(false);
            labelForLogInToRestoreSession.SetActive(false);
            labelForLogIn.SetActive(true);
            loginAndLogoutCloseButton.SetActive(true);
            loginToRestoreSessionCloseButton.SetActive(false);
            labelForLogInToRestoreSession.SetActive(false);
        }

        HideNoConnection();
        panelLoginFailed.SetActive(false);
        loginButton.SetActive(true);
    }

    /// <summary>
    /// Only carrier data and local area network reachability count; NotReachable gives false.
    /// </summary>
    public static bool HasAvailableInternetConnection() {
        bool connection = false;
        switch (Application.internetReachability) {
        case NetworkReachability.ReachableViaCarrierDataNetwork:
            connection = true;
            break;
        case NetworkReachability.ReachableViaLocalAreaNetwork:
            connection = true;
            break;
        default:
            connection = false;
            break;
        }

        return connection;
    }

    /// <summary>
    /// Hides the login button and labels so the no-connection panel is the only prompt.
    /// </summary>
    void ShowNoConnection() {
        loginButton.SetActive(false);
        loginToRestoreSessionCloseButton.SetActive(false);
        labelForLogIn.SetActive(false);
        panelNoConnection.SetActive(true);
    }

    void HideNoConnection() {
        panelNoConnection.SetActive(false);
    }
}
