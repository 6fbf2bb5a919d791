/*
 * Keeps achievement progress between sessions in PlayerPrefs as a JSON string that maps each local
 * ID to its percentage. Claimed rewards are kept separately in PlayerProfile as a list of local
 * IDs. Saving writes with MiniJSON and reading parses with JsonFx. Loading either overwrites
 * progress or merges in only higher values, and both then mark claimed rewards again. Only IDs
 * already present in the passed table are touched.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;
using JsonFx.Json;

public class OfflineAchievementSaver {
	public const string ACHIEVEMENT_JSON_NAME = "AchievementPrefs";
	public const string ACHIEVEMENT_ID_KEY = "AchievementID";
	public const string ACHIEVEMENT_PROGRESS_KEY = "PercentCompleted";

	/// <summary>
	/// Percentages are stored as strings, for example 33.333 as "33.333", which is why the loaders
	/// cast to string before double.Parse. Every achievement must have a reward. Entries are stored
	/// under each achievement's own local ID, so two entries sharing one ID would make Add throw.
	/// </summary>
	public static void SaveAchievementsToLocal(Dictionary<string,LocalAchievement> localAchievementTable) {
		Dictionary<string, Dictionary<string,object>> finalDict = new Dictionary<string, Dictionary<string,object>>();
		List<string> claimIDList = new List<string>();
		foreach (KeyValuePair<string, LocalAchievement> achievementEntry in localAchievementTable) {
			Dictionary<string, object> achievementDict = new Dictionary<string, object>();
			LocalAchievement localAchievement = achievementEntry.Value;
			achievementDict.Add(ACHIEVEMENT_PROGRESS_KEY, localAchievement.GetPercentCompleted().ToString());
			finalDict.Add(localAchievement.GetLocalID(), achievementDict);

			if (localAchievement.GetCustomReward().IsClaimed()) {
				claimIDList.Add(localAchievement.GetLocalID());
			}
		}
		PlayerProfile.GetInstance().SetAchievementsClaimed(claimIDList.ToArray());
		PlayerPrefs.SetString(ACHIEVEMENT_JSON_NAME, Json.Serialize(finalDict));
	}

	public static void LoadAchievementsFromLocal(Dictionary<string,LocalAchievement> localAchievementTable) {
		string fileContents = PlayerPrefs.GetString(ACHIEVEMENT_JSON_NAME, string.Empty);
		fileContents = fileContents.Trim();
		// When nothing is stored the method returns early, so claimed rewards are not marked again
		// in that case.
		if (fileContents == string.Empty) {
			return;
		}

		JsonReader achievementReader = new JsonReader(fileContents);
		Dictionary<string, Dictionary<string, object>> achievementsDictionary = 
			achievementReader.Deserialize<Dictionary<string,Dictionary<string,object>>>();
		foreach (KeyValuePair<string, Dictionary<string, object>> achievementEntry in achievementsDictionary) {
			Dictionary<string, object> achievement = achievementEntry.Value;

			if (localAchievementTable.ContainsKey(achievementEntry.Key)) {
				// LocalAchievement ignores percentages outside 0 to 100 and turns the rest back
				// into counts.
				double percentCompleted = double.Parse((string)achievement[ACHIEVEMENT_PROGRESS_KEY]);
				localAchievementTable[achievementEntry.Key].UpdateProgress(percentCompleted);
			}
		}
		CheckClaimedRewards(localAchievementTable);
	}

	/// <summary>
	/// Keeps the larger of the current and the stored percentage for each achievement. With 20 in
	/// memory and 60 stored it moves to 60; with 10 stored it stays at 20.
	/// </summary>
	public static void MergeLocalDataIfHigher(Dictionary<string,LocalAchievement> localAchievementTable) {
		string fileContents = PlayerPrefs.GetString(ACHIEVEMENT_JSON_NAME, string.Empty);
		fileContents = fileContents.Trim();
		if (fileContents == string.Empty) {
			return;
		}

		JsonReader achievementReader = new JsonReader(fileContents);
		Dictionary<string, Dictionary<string, object>> achievementsDictionary = 
			achievementReader.Deserialize<Dictionary<string,Dictionary<string,object>>>();
		foreach (KeyValuePair<string, Dictionary<string, object>> achievementEntry in achievementsDictionary) {
			Dictionary<string, object> achievement = achievementEntry.Value;
			
			if (localAchievementTable.ContainsKey(achievementEntry.Key)) {
				double percentCompleted = double.Parse((string)achievement[ACHIEVEMENT_PROGRESS_KEY]);
				if (localAchievementTable[achievementEntry.Key].GetPercentCompleted() < percentCompleted) {
					localAchievementTable[achievementEntry.Key].UpdateProgress(percentCompleted);
					Debug.Log("Updated " + achievementEntry.Key + " with percent " + percentCompleted);
				}
			}
		}
		CheckClaimedRewards(localAchievementTable);
	}

	/// <summary>
	/// Claims are only added here, never cleared, and a null list from PlayerProfile is treated as
	/// empty.
	/// </summary>
	public static void CheckClaimedRewards(Dictionary<string,LocalAchievement> localAchievementTable) {
		string[] claimedRewardKeys = PlayerProfile.GetInstance().GetAchievementsClaimed();
		if (claimedRewardKeys == null) {
			claimedRewardKeys = new string[0];
		}
		foreach (string localID in claimedRewardKeys) {
			Debug.Log("Data cubes claimed achievements: " + localID);
			if (localAchievementTable.ContainsKey(localID)) {
				localAchievementTable[localID].GetCustomReward().MarkAsClaimed();
				Debug.Log("Updated " + localID + " as claimed.");
			}
		}
	}

	public static void RemoveLocalAchievements() {
		// The loaders treat an empty string as nothing saved. Claimed IDs in PlayerProfile are
		// left unchanged.
		PlayerPrefs.SetString(ACHIEVEMENT_JSON_NAME, string.Empty);
	}
}
