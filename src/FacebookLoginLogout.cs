/*
 * Logs the player into and out of a social account through PPLSDK and reports the results to the
 * callbacks set with SetCallback. A login shows a loading screen and a connecting dialog. It then
 * either grants a one-time login reward and refreshes the map, upgrade timers and friend progress,
 * or dismisses the dialog and shows an error. A logout listens for the SDK's server login event,
 * resets the selected level and reloads the splash scene.
 */
using UnityEngine;

public class FacebookLoginLogout
{
    public static FacebookLoginLogout Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FacebookLoginLogout();
            }

            return instance;
        }
    }

    private static FacebookLoginLogout instance = null;
    private TimedDialog fbConnectDialog;
    /// <summary>
    /// Both callbacks can be null. They are invoked before the class does its own handling of the
    /// result.
    /// </summary>
    private System.Action<bool> onLogin;
    private System.Action<bool> onLogout;

    public void SetCallback(System.Action<bool> login, System.Action<bool> logout)
    {
        this.onLogin = login;
        this.onLogout = logout;
    }

    /// <summary>
    /// Tries to login the facebook session.
    /// </summary>
    /// <returns><c>true</c>, if login was considered, <c>false</c>Returns false if there already is a valid session active, internet connection is missing or if login is considered invalid. onLoginEvent will ensure that listeners are notified in the last two cases.</returns>
    public bool TryFBLogin()
    {
        // Check for session.
        // If DC Session is valid, hide the login and allow to proceed to game.
        // The username and other details will be acquired in the background once logged in.
        if (PPLSDK.IsLoggedInWithValidSession)
        {
            return false;
        }

        // Check for connectivity.
        if (!NetworkConnectivity.CheckInternetConnection())
        {
            return false;
        }

        // Screen should not be blocked, on the other hand, should be black so transition won't look bad, change to splash instead.
        BCTransitionHandler.Instance.ShowLoadingScreen(() =>
        {
        });

        // This dialog is dismissed on both the success and failure paths, so it must exist before
        // Login can call back.
        fbConnectDialog = (TimedDialog) DialogBuilder.Create(DialogBuilder.DialogType.FB_CONNECTING_DIALOG);

        PPLSDK.Login(OnLoginEvent);

        return true;
    }

    private void OnLoginEvent(bool success)
    {
        if (this.onLogin != null)
        {
            this.onLogin(success);
        }

        if (success)
        {
            // The success path continues straight to the follow-up loading. Its argument is always
            // true.
            OnPullCompleted(true);
        }
        else
        {
            fbConnectDialog.Dismiss();
            fbConnectDialog.SetOnDismissListener(() =>
                                                 {
                NotificationDialog dialog = (NotificationDialog) DialogBuilder.Create(DialogBuilder.DialogType.NOTIFICATION);
                dialog.SetMessage("Logging in failed. Please try again.");
            });

            BCTransitionHandler.Instance.HideActiveScreen();
        }
    }

    private void OnPullCompleted(bool result)
    {
        AdventureMapController.GetInstance().RefreshOnAccountChange(true);
        DCUpgradeTimeManager.GetInstance().LoadTimeData();

        DCUpgradeTimeManager.GetInstance().LoadTimeData();

        // Got to get reward for facebook login.
        if (PPLSDK.GoldStore.RewardManager.IsRewardAvailable("fb_login_reward"))
        {
            DCAnalytics.GetAnalytics().GoldGain(2,
                                                DCAnalytics.GoldSource.FbLogin,
                                                PlayerProfile.GetInstance().GetGold());
            PPLSDK.GoldStore.RewardManager.RedeemReward("fb_login_reward");

        }

        DCAnalytics.GetAnalytics().AppsFlyerFacebookLoginEvent();
        DCAnalytics.GetAnalytics().DCFBLogin();
        FriendProgressHandler.GetInstance().Initialize();

        PlayerProfile.GetInstance().SetPlayerToTheirLatestChapter();

        fbConnectDialog.Dismiss();
    }

    public bool TryFBLogout()
    {
        if (!PPLSDK.IsLoggedIn)
        {
            Debug.Log("Player is already logged out.");
            return false;
        }
        BCTransitionHandler.Instance.ShowLoadingScreen(() =>
        {
        });
        // The handler is attached before Logout is called so that the result event is not missed.
        // It is removed again in LogoutEvent.
        PPLSDK.OnServerLoginEvent += LogoutEvent;
        PPLSDK.Logout();
        return true;
    }

    private void LogoutEvent(bool success)
    {
        // Logout checking, prevent restarting twice
        if (PPLSDK.AccountId.Equals("NoId"))
        {
            BCTransitionHandler.Instance.HideActiveScreen();
            return;
        }

        if (this.onLogout != null)
        {
            this.onLogout(success);
        }

        PPLSDK.OnServerLoginEvent -= LogoutEvent;

        DCAnalytics.GetAnalytics().DCFBLogout();

        AdventureMapController.GetInstance().RefreshOnAccountChange(false);
        // Both the cached and the selected level go back to 1, so the logged-out player starts
        // from the beginning of the map.
        AdventureMapController.CACHED_LAST_LEVEL = 1;
        PlayerProfile.GetInstance().SelectedLevel = 1;
        PlayerProfile.GetInstance().SetPlayerToTheirLatestChapter();

        BCTransitionHandler.Instance.ShowLoadingScreen(LoadNextLevel);
    }

    private void LoadNextLevel()
    {
        // The splash scene loads asynchronously only when a Pro license is present; otherwise it
        // loads synchronously.
        if (Application.HasProLicense())
        {
            Application.LoadLevelAsync("SplashScene");
        }
        else
        {
            Application.LoadLevel("SplashScene");
        }
    }
}
