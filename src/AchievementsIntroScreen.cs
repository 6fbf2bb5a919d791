/*
 * A one-time intro view for achievements. ShouldShow is true only while the stored flag is unset
 * and the last unlocked level is at least 5, and hiding the view sets that flag. Map panning is
 * disabled while the view is up.
 */
using UnityEngine;

public class AchievementsIntroScreen : View {
    private bool requestedAchievements;

    private const string INFORMED_ACHIEVEMENTS_PREFS = "INFORMED_ACHIEVEMENTS_PREFS";

    public override void OnShowStarted() {
        base.OnShowStarted();
        EventBroadcaster.Instance.PostEvent("ON_MAP_PAN_DISABLED");
    }

    public override void OnHideCompleted() {
        base.OnHideCompleted();
        EventBroadcaster.Instance.PostEvent("ON_MAP_PAN_ENABLED");
        PlayerPrefs.SetInt(INFORMED_ACHIEVEMENTS_PREFS,1);

        // AchievementsScreen opens only after the hide completes, and only when the player chose
        // it through OnAchievementsClicked.
        if (requestedAchievements) {
            ViewHandler.Instance.Show("AchievementsScreen");
        }
    }


    public void OnAchievementsClicked() {
        Hide();
        requestedAchievements = true;
    }

    public void OnCloseClicked() {
        Hide();
    }

    public static bool ShouldShow() {
        if (PlayerPrefs.GetInt(INFORMED_ACHIEVEMENTS_PREFS, 0) == 0 && PlayerProfile.GetInstance().GetLastUnlockedLevel() >= 5) {
            return true;
        }

        return false;
    }
}
