/*
 * Chain step used when the user is signed in. It copies each local achievement's progress from
 * Google Play Games, merges the result with offline-saved data, saves the table back, and then
 * calls the successor. Incremental achievements are converted from steps to a percentage.
 * OnLoadUserAchievements and SearchAchievementById do the same merge, but starting from a Unity
 * social IAchievement array.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class FetchOnlineAchievementProcess : AProcessChain
{
	private Dictionary<string, LocalAchievement> localAchievementTable;

	public FetchOnlineAchievementProcess(Dictionary<string, LocalAchievement> localAchievementTable)
	{
		this.localAchievementTable = localAchievementTable;
	}

	public override void ProcessRequest ()
	{
		foreach (LocalAchievement localAchievement in localAchievementTable.Values) {
				Debug.Log("Local Achievement ID: " + localAchievement.GetPlatformID());
                Debug.Log("PlayGamesPlatform null? " + (PlayGamesPlatform.Instance==null) + "Is authenticated? " + PlayGamesPlatform.Instance.IsAuthenticated() );

				// A null result leaves that local entry's progress as it was.
				Achievement retrievedAchievement = PlayGamesPlatform.Instance.GetAchievement(localAchievement.GetPlatformID());
				if (retrievedAchievement != null) {
					UpdateProgress(retrievedAchievement, localAchievement);
				}
		}

		//compare with local data
		OfflineAchievementSaver.MergeLocalDataIfHigher (localAchievementTable);

		//achievement retrieval done, save all local progress to server
		IxrarexGameCenter.Instance.SynchronizeAchievementData ();

		if (successor != null) {
			successor.ProcessRequest();
		}
	}

	private void UpdateProgress(Achievement retrievedAchievement, LocalAchievement localAchievement){
		if (retrievedAchievement != null) {
			// An unlocked one-shot achievement counts as 100 percent; anything else goes to the
			// else branch, where zero total steps gives 0.
			if (!retrievedAchievement.IsIncremental && retrievedAchievement.IsUnlocked) {
				localAchievement.UpdateProgress (100);
			}else {
				// Example: 3 of 12 steps gives 3 / 12 * 100 = 25 percent.
				double percent = (retrievedAchievement.TotalSteps > 0) ? ( (double)retrievedAchievement.CurrentSteps * 1.0d / (double)retrievedAchievement.TotalSteps ) * 1.0f * 100.0f : 0.0d;
				Debug.Log("ACHIEVEMENT CURRENT STEPS: " + retrievedAchievement.CurrentSteps + " Total Steps: " + retrievedAchievement.TotalSteps );
				localAchievement.UpdateProgress (percent);
			}
		}
	}

	private void OnLoadUserAchievements(IAchievement[] userAchievementList) 
	{
    		foreach (LocalAchievement localAchievement in localAchievementTable.Values) {
    			Debug.Log ("Achievement ID: " + localAchievement.GetPlatformID());

    			IAchievement iAchievement = SearchAchievementById(userAchievementList, localAchievement.GetPlatformID());
    			if (iAchievement != null){
    				localAchievement.UpdateProgress(iAchievement.percentCompleted);
    			}
    		}

		//compare with local data
		OfflineAchievementSaver.MergeLocalDataIfHigher (localAchievementTable);

		//achievement retrieval done, save all local progress to server
		IxrarexGameCenter.Instance.SynchronizeAchievementData ();

		if (successor != null) {
			successor.ProcessRequest();
		}
	}

	private IAchievement SearchAchievementById(IAchievement[] userAchievementList, string platformID){
		for (int i = 0; i < userAchievementList.Length; i++) {
			// Ids must be exactly equal strings; the first match wins, and no match returns null.
			if (userAchievementList[i].id == platformID ) {
				return userAchievementList[i];
			}
		}
		
		return null;
	}
}
