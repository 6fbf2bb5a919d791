using UnityEngine;

/// <summary>
/// Quest screen with a daily tab and a main tab; switching tabs activates one and deactivates the
/// other, then sets up the one now shown. Show logs a screen view and clears both tabs' didSetUp
/// flags, so each tab rebuilds the next time it is opened. It then always opens on the main quests.
/// </summary>
public class DCQuestScreen : uGUIScreen {

    [SerializeField]
    private DCDailyQuestsTab dailyQuestTab;
    [SerializeField]
    private DCMainQuestsTab mainQuestTab;


    protected override void Awake()
    {
        base.Awake();
        // Caches the RectTransform after the base Awake has run.
        rectTransform = GetComponent<RectTransform>();
    }

    public override void Show()
    {
        base.Show();

        AnalyticsManager.GetInstance().GetAnalytics().DCViewScreen(Analytics.ScreenType.QuestScreen,AnalyticsManager.GetInstance().GetAnalytics().lastScreenType);

        // The flags must be cleared before GoToMainQuests, otherwise SetUpDisplay would return
        // early and show stale rows.
        dailyQuestTab.didSetUp = false;
        mainQuestTab.didSetUp = false;

        GoToMainQuests();
    }

    public void CloseWindow()
    {
        uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
    }

    public void GoToDailyQuests()
    {
        dailyQuestTab.gameObject.SetActive(true);
        mainQuestTab.gameObject.SetActive(false);
        dailyQuestTab.SetUpDisplay();
    }

    public void GoToMainQuests()
    {
        dailyQuestTab.gameObject.SetActive(false);
        mainQuestTab.gameObject.SetActive(true);
        mainQuestTab.SetUpDisplay();
    }

}
