/*
 * Lists every achievement as an AchievementUIItem and manages sign-in to the game center. Start
 * builds the icon table and one row per achievement, and registers this view for authentication
 * and load callbacks, which OnDestroy removes. It then logs in automatically only if the player
 * was recently signed in and is online. A successful authentication shows the online panel and
 * requests achievement data. When that data arrives, OnLoadAchievement refreshes the claimed state
 * and redraws the rows by index. Showing the view refreshes the rows and disables map panning, and
 * hiding it re-enables panning.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class AchievementsScreen : View, GameCenterActionReceiver, LoadAchievementReceiver {

    private const string LOGIN_PREFIX_STRING = "Logged in as: ";

    [SerializeField]
    private AchievementUIItem achievementItem;

    [SerializeField]
    private Transform contentParent;

    [SerializeField]
    private Scrollbar scrollbar;

    [SerializeField]
    private GameObject offlineGameCenterParent;

    [SerializeField]
    private GameObject onlineGameCenterParent;

    [SerializeField]
    private Text loginNameText;

    [SerializeField]
    private GameObject resetAllBtn;

    [SerializeField]
    private Text gameCenterText;

    [SerializeField]
    private Text loginGameCenterText;

    [SerializeField]
    private Sprite heartSprite;

    [SerializeField]
    private Sprite pearlSprite;

    [SerializeField]
    private Sprite goldSprite;

    private LocalAchievement[] achievementList;
    /// <summary>
    /// The keys must match the reward names from GetRewardName, because AchievementUIItem looks up
    /// its icons with those names.
    /// </summary>
    private Dictionary<string, Sprite> rewardIconTable = new Dictionary<string, Sprite>();

    /// <summary>
    /// The rows are kept in the same order as achievementList, and OnLoadAchievement relies on that
    /// order to pair each row with its new data.
    /// </summary>
    private List<AchievementUIItem> achievementUIList = new List<AchievementUIItem>();

    /// <summary>
    /// This is set to 1 after a successful authentication and back to 0 on logout or failed
    /// authentication. A value of 0 makes Start skip the automatic login.
    /// </summary>
    private const string IS_RECENTLY_LOGGED_IN_PREFS = "IS_RECENTLY_LOGGED_IN_PREFS";

    private void Start() {

        // The table is filled before the rows are created, because UpdateDisplay reads sprites
        // from it immediately.
        rewardIconTable.Add("GOLD",goldSprite);
        rewardIconTable.Add("HEART", heartSprite);
        rewardIconTable.Add("PEARL", pearlSprite);

        Debug.Log("Setup reward table");

        //Setup the list of achievements
        this.achievementList = IxrarexGameCenter.Instance.GetAchievementList();
        foreach (LocalAchievement achievement in achievementList) {
            // Each row is parented with worldPositionStays set to false, then reset to zero
            // position and unit scale, so it lays out inside the content container.
            AchievementUIItem newItem = Instantiate(achievementItem, Vector3.zero, Quaternion.identity) as AchievementUIItem;
            newItem.transform.SetParent(contentParent, false);
            newItem.transform.localPosition = Vector3.zero;
            newItem.transform.localScale = Vector3.one;
            newItem.UpdateDisplay(achievement, rewardIconTable);
            achievementUIList.Add(newItem);
        }

        //Register callbacks
        IxrarexGameCenter.Instance.RegisterActionReceiver(this);
        IxrarexGameCenter.Instance.RegisterAchievementReceiver(this);

        //Login
        offlineGameCenterParent.SetActive(false);
        onlineGameCenterParent.SetActive(false);
        // The offline panel is shown without any prompt when the player was not recently logged in
        // or has no connection. Otherwise a login is attempted.
        if (PlayerPrefs.GetInt(IS_RECENTLY_LOGGED_IN_PREFS, 0) == 0 || !NetworkConnectivity.HasAvailableInternetConnection()) {
            this.OnLogoutClicked();
        } else {
            this.OnLoginClicked();
        }

        resetAllBtn.SetActive(Debug.isDebugBuild);
        scrollbar.value = 1f;

        SetGameCenterText();
    }

    private void OnDestroy() {
        if (IxrarexGameCenter.Instance != null) {
            IxrarexGameCenter.Instance.RemoveActionReceiver(this);
            IxrarexGameCenter.Instance.RemoveAchievementReceiver(this);
        }
    }

    public override void OnShowStarted() {
        base.OnShowStarted();
        // Each row redraws from its cached achievement every time the view is shown.
        AchievementNotification.ForceStopNotification();
        foreach (AchievementUIItem item in achievementUIList) {
            item.Refresh();
        }
        EventBroadcaster.Instance.PostEvent("ON_MAP_PAN_DISABLED");
        DCAnalytics.GetAnalytics().ViewAchievementsEvent();
    }

    void SetGameCenterText() {
        gameCenterText.text = "GOOGLE PLAY ACHIEVEMENTS";
        loginGameCenterText.text = "LOGIN TO GOOGLE PLAY ACHIEVEMENTS";
    }

    public void OnResetAllClicked() {
        // The rows are refreshed whatever success value the reset reports.
        IxrarexGameCenter.Instance.ResetAllAchievements((success) => {
            for (int i = 0; i < achievementUIList.Count; i++) {
                achievementUIList[i].Refresh();
            }
        });
    }

    public void OnCloseClicked() {
        // Closing is ignored while a reward animation is playing.
        if (DCMapCanvas.GetInstance().StatusLayer.ResourceAnim.IsAnimating) {
            return;
        }

        this.Hide();
    }

    public override void OnHideCompleted() {
        base.OnHideCompleted();
        EventBroadcaster.Instance.PostEvent("ON_MAP_PAN_ENABLED");
    }

    public void OnLoginClicked() {
        // OnDismissConnectionPrompt is passed as the prompt callback and shows this view again.
        // When the check returns false, the view hides.
        if (NetworkConnectivity.CheckInternetConnection(OnDismissConnectionPrompt)) {
            DCAnalytics.GetAnalytics().GameCenterTapEvent();
            // An already authenticated user skips the native flow and goes straight to the success
            // path with Social.localUser.
            if (!IxrarexGameCenter.Instance.IsAuthenticated()) {
                IxrarexGameCenter.Instance.Authenticate();
            } else {
                this.OnAuthenticateAction(true, Social.localUser);
            }
        } else {
            this.Hide();
        }

    }

    private void OnDismissConnectionPrompt() {
        Show();
    }

    public void OnLogoutClicked() {
        PlayerPrefs.SetInt(IS_RECENTLY_LOGGED_IN_PREFS, 0);
        offlineGameCenterParent.SetActive(true);
        onlineGameCenterParent.SetActive(false);
    }

    public void OnGameCenterClicked() {
        IxrarexGameCenter.Instance.ShowNativeAchievementsUI();
    }

    public void OnAuthenticateAction(bool success, ILocalUser localUser) {
        if (success) {
            offlineGameCenterParent.SetActive(false);
            onlineGameCenterParent.SetActive(true);
            loginNameText.text = LOGIN_PREFIX_STRING + localUser.userName;

            // The recently-logged-in flag is stored only after success, so the next Start will log
            // in automatically.
            IxrarexGameCenter.Instance.LoadAchievementData();
            PlayerPrefs.SetInt(IS_RECENTLY_LOGGED_IN_PREFS,1);
        } else {
            this.OnLogoutClicked();
        }
    }

    public void OnLoadAchievement(LocalAchievement[] achievementList) {
        // Claimed state is refreshed before the rows redraw. Rows are updated by index, so
        // achievementList must hold at least as many entries as there are rows, in the same order.
        IxrarexGameCenter.Instance.RefreshClaimedAchievements();
        Debug.Log("Refreshed achievements list from game center update");
        for (int i = 0; i < achievementUIList.Count; i++) {
            achievementUIList[i].UpdateDisplay(achievementList[i], rewardIconTable);
        }
    }
}
