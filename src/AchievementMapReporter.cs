/*
 * Pushes map achievement progress into IxrarexGameCenter on Start or whenever UpdateProgress is
 * called. Stars from all adventure levels are summed and sent to three star achievements. Owned
 * pubs are matched against a fixed pub-to-achievement map. The center is then told to save its
 * table locally and, if the user is signed in, on the server. OnReportAchievement is the callback
 * that notifies and sends analytics once an achievement is achieved and its reward is unclaimed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementMapReporter : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UpdateProgress ();
	}
	
    /// <summary>
    /// Order matters: both report steps change the in-memory table before
    /// SynchronizeAchievementData saves it.
    /// </summary>
    public void UpdateProgress() {
        //Update game center map achievements
		UpdateStarsAchievements ();

		//Update untracked achievements
		//Unlock Pubs achievements track PlayerProfile
		UpdateUnlockPubs ();

		//Sync achievement data to server
		IxrarexGameCenter.Instance.SynchronizeAchievementData ();
    }

    private void UpdateStarsAchievements()
    {
        int numStars = 0;
		//iterate through levels, summing each level's stars into numStars
		for (int i = 0; i < LevelDataManager.adventureData.Count; i ++)
		{
			// Both level ids are inclusive; e.g. FirstLevelId 1 and LastLevelId 20 adds the stars
			// of 20 levels.
			for (int lvl = LevelDataManager.adventureData[i].FirstLevelId; lvl <= LevelDataManager.adventureData[i].LastLevelId; lvl ++)
			{
                numStars += PlayerProfile.GetInstance().GetStarsForLevel(lvl);
			}
		}

        // The same star total is passed to all three achievements as an absolute counter, not an
        // increment.
        IxrarexGameCenter.Instance.ReportProgress ("ACHIEVEMENT_ALL_STAR", numStars, OnReportAchievement);
        IxrarexGameCenter.Instance.ReportProgress ("ACHIEVEMENT_SUPERSTAR", numStars, OnReportAchievement);
        IxrarexGameCenter.Instance.ReportProgress ("ACHIEVEMENT_ROCKSTAR", numStars, OnReportAchievement);
    }

    private void UpdateUnlockPubs()
    {
        //setup pub-achievement map
        Dictionary<string, string> pubAchievement = new Dictionary<string, string> ();
        pubAchievement.Add ("PUFFER_FISH", "ACHIEVEMENT_PUFFY_PIRATE");
        pubAchievement.Add ("PIRATE_GIRL", "ACHIEVEMENT_PIRATE_GIRL");
        pubAchievement.Add ("RED_INDIAN", "ACHIEVEMENT_RED_INDIAN");
        pubAchievement.Add ("COWGIRL", "ACHIEVEMENT_YEE_HAW");
        pubAchievement.Add ("BUBBLE_FISH", "ACHIEVEMENT_RIDING_HOOD");
        pubAchievement.Add ("PENGUIN", "ACHIEVEMENT_PENGUIN_PROBLEMS");
        pubAchievement.Add ("STARFISH", "ACHIEVEMENT_YOUR_HIGHNESS");
        pubAchievement.Add ("SAMURAI_FISH", "ACHIEVEMENT_LAST_SAMURAI");
        pubAchievement.Add ("NINJA_SQUID", "ACHIEVEMENT_NINJA_MOVES");
        pubAchievement.Add ("WALRUS", "ACHIEVEMENT_SEA_AIR_LAND");
        pubAchievement.Add ("GEISHA", "ACHIEVEMENT_DUDETTE");

        string[] pubList = PlayerProfile.GetInstance ().GetListOfPubInInventory ();
        //report pub unlocks
        foreach (string s in pubList) {
            // Pubs with no entry in the map are skipped; each mapped pub reports a counter of 1.
            if (pubAchievement.ContainsKey (s)) {
                IxrarexGameCenter.Instance.ReportProgress (pubAchievement[s], 1, OnReportAchievement);
            }
        } 

        //report if all pub unlocked!
        IxrarexGameCenter.Instance.ReportProgress ("ACHIEVEMENT_ASSEMBLE", pubList.Length);
    }

    private void OnReportAchievement (bool success, LocalAchievement localAchievement){
        // A failed report passes null, and the success check runs first so no member of it is
        // read; only achieved entries with an unclaimed reward notify.
        if(success && localAchievement.IsAchieved() && !localAchievement.GetCustomReward().IsClaimed()){
            AchievementNotification.NotifyAchievementUnlocked(localAchievement);

			//Send analytics
			DCAnalytics.GetAnalytics().CompletedAchievementEvent(localAchievement);
        }
    }
}
