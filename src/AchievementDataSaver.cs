/*
 * Converts the editor's achievement and reward definitions to and from pretty-printed JSON files
 * under StreamingAssets/AchievementData. Each writer turns its list into an object keyed by list
 * position ("0", "1", ...), whose values are string-to-string maps that use the
 * AchievementJSONKeys names. Each reader loads its file through FileManager, parses it back into
 * the same nested map shape and rebuilds the objects. Numbers and flags are stored as strings, so
 * the readers convert them back with int.Parse and bool.Parse. Writers use the absolute BASE_PATH,
 * while readers pass only the stream-relative path to FileManager.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class AchievementDataSaver {
	public const string STREAM_PATH = "AchievementData/";
	public const string ACHIEVEMENT_DATA_FILENAME = "achievements.json";
	public const string CUSTOM_REWARDS_FILENAME = "achievement_rewards.json";

	/// <summary>
	/// Static field that is set once from Application.dataPath when the class is first used.
	/// </summary>
	public static string BASE_PATH = Application.dataPath + "/StreamingAssets/" + STREAM_PATH;

	/// <summary>
	/// Every description must have a custom reward, because its name and value are read without a
	/// check. The dictionary key is the list index, so three descriptions are written under "0",
	/// "1" and "2", and an empty list writes an empty JSON object.
	/// </summary>
	public static void WriteAchievementData(List<ConcreteAchievementDescription> achievementDescList) {
		Dictionary<string, object> achievementsDictionary = new Dictionary<string, object>();
		for (int i = 0; i < achievementDescList.Count; i++) {
			Dictionary<string, string> achievementContainer = new Dictionary<string, string>();
			achievementContainer.Add(AchievementJSONKeys.ACHIEVEMENT_LOCAL_KEY, achievementDescList[i].GetLocalID());
			achievementContainer.Add(AchievementJSONKeys.ACHIEVEMENT_IOS_KEY, achievementDescList[i].GetIOSID());
			achievementContainer.Add(AchievementJSONKeys.ACHIEVEMENT_GOOGLE_KEY, achievementDescList[i].GetGoogleID());
			achievementContainer.Add(AchievementJSONKeys.ACHIEVEMENT_TITLE_KEY, achievementDescList[i].title);
			achievementContainer.Add(AchievementJSONKeys.ACHIEVEMENT_UNACHIEVED_DESC_KEY, achievementDescList[i].unachievedDescription);
			achievementContainer.Add(AchievementJSONKeys.ACHIEVEMENT_ACHIEVED_DESC_KEY, achievementDescList[i].achievedDescription);
			achievementContainer.Add(AchievementJSONKeys.ACHIEVEMENT_REWARD_TYPE_KEY, achievementDescList[i].GetCustomReward().GetRewardName());
			// The value and counter limit are written as decimal strings. The active flag comes
			// from bool.ToString as "True" or "False", which is the form bool.Parse accepts when
			// the file is read back.
			achievementContainer.Add(AchievementJSONKeys.ACHIEVEMENT_REWARD_VALUE_KEY, achievementDescList[i].GetCustomReward().GetValue().ToString());
			achievementContainer.Add(AchievementJSONKeys.ACHIEVEMENT_COUNTER_LIMIT_KEY, achievementDescList[i].GetCounterLimit().ToString());
			achievementContainer.Add(AchievementJSONKeys.ACHIEVEMENT_ACTIVE_TOGGLE_KEY, achievementDescList[i].IsActiveInGame().ToString());
			achievementsDictionary.Add(i.ToString(), achievementContainer);
		}

		JsonWriterSettings settings = new JsonWriterSettings();
		settings.PrettyPrint = true;
		// The filename is lowercased before it is joined to BASE_PATH. Flushing and closing the
		// underlying TextWriter puts the JSON on disk and releases the file.
		JsonWriter achievementWriter = new JsonWriter(BASE_PATH + AchievementDataSaver.ACHIEVEMENT_DATA_FILENAME.ToLower(), settings);
		achievementWriter.Write(achievementsDictionary);
		achievementWriter.TextWriter.Flush();
		achievementWriter.TextWriter.Close();
	}

	/// <summary>
	/// The dictionary keys ("0", "1", ...) are ignored, and the list follows the order in which the
	/// deserialised dictionary enumerates its entries. A missing key in any entry throws
	/// KeyNotFoundException, and a non-numeric value or a bad flag makes the Parse calls throw, so
	/// one malformed entry stops the whole read.
	/// </summary>
	public static List<ConcreteAchievementDescription> ReadAchievementData() {
		string fileContents = FileManager.LoadAppFile(AchievementDataSaver.STREAM_PATH + AchievementDataSaver.ACHIEVEMENT_DATA_FILENAME);
		fileContents = fileContents.Trim();

		List<ConcreteAchievementDescription> finalList = new List<ConcreteAchievementDescription>();
		JsonReader achievementReader = new JsonReader(fileContents);
		Dictionary<string, Dictionary<string, string>> achievementsDictionary = 
			achievementReader.Deserialize<Dictionary<string,Dictionary<string,string>>>();
		foreach (KeyValuePair<string, Dictionary<string, string>> achievementEntry in achievementsDictionary) {
			Dictionary<string, string> achievement = achievementEntry.Value;

			ConcreteAchievementDescription concreteAchievement = new ConcreteAchievementDescription();
			string title = achievement[AchievementJSONKeys.ACHIEVEMENT_TITLE_KEY];
			string localID = achievement[AchievementJSONKeys.ACHIEVEMENT_LOCAL_KEY];
			string iOSID = achievement[AchievementJSONKeys.ACHIEVEMENT_IOS_KEY];
			string googleID = achievement[AchievementJSONKeys.ACHIEVEMENT_GOOGLE_KEY];
			string achievedDesc = achievement[AchievementJSONKeys.ACHIEVEMENT_ACHIEVED_DESC_KEY];
			string unachievedDesc = achievement[AchievementJSONKeys.ACHIEVEMENT_UNACHIEVED_DESC_KEY];
			string customRewardType = achievement[AchievementJSONKeys.ACHIEVEMENT_REWARD_TYPE_KEY];
			int rewardValue = int.Parse(achievement[AchievementJSONKeys.ACHIEVEMENT_REWARD_VALUE_KEY]);
			int counterValue = int.Parse(achievement[AchievementJSONKeys.ACHIEVEMENT_COUNTER_LIMIT_KEY]);
			bool activeValue = bool.Parse(achievement[AchievementJSONKeys.ACHIEVEMENT_ACTIVE_TOGGLE_KEY]);

			// The reward is a new object built from the stored name and value, not one taken from
			// CustomRewardDirectory.
			CustomReward customReward = new CustomReward(customRewardType, rewardValue);
			concreteAchievement.SetLocalID(localID);
			concreteAchievement.SetPlatformIDs(iOSID, googleID);
			concreteAchievement.SetData(title, unachievedDesc, achievedDesc, customReward, counterValue, activeValue);
			finalList.Add(concreteAchievement);
		}
		return finalList;
	}

	/// <summary>
	/// Only each reward's name is saved and its value is not, so ReadCustomRewardsData gives every
	/// reward a value of 0.
	/// </summary>
	public static void WriteRewardsData(List<CustomReward> customRewardList) {
		Dictionary<string, object> rewardsDictionary = new Dictionary<string, object>();
		for (int i = 0; i < customRewardList.Count; i++) {
			Dictionary<string, string> rewardContainer = new Dictionary<string, string>();
			rewardContainer.Add(AchievementJSONKeys.ACHIEVEMENT_REWARD_TYPE_KEY, customRewardList[i].GetRewardName());
			rewardsDictionary.Add(i.ToString(), rewardContainer);
		}
		
		JsonWriterSettings settings = new JsonWriterSettings();
		settings.PrettyPrint = true;
		JsonWriter rewardWriter = new JsonWriter(BASE_PATH + AchievementDataSaver.CUSTOM_REWARDS_FILENAME.ToLower(), settings);
		rewardWriter.Write(rewardsDictionary);
		rewardWriter.TextWriter.Flush();
		rewardWriter.TextWriter.Close();
	}

	/// <summary>
	/// Every entry must carry the CustomRewardType key or the lookup throws; any other keys are
	/// ignored.
	/// </summary>
	public static List<CustomReward> ReadCustomRewardsData() {
		string fileContents = FileManager.LoadAppFile(AchievementDataSaver.STREAM_PATH + AchievementDataSaver.CUSTOM_REWARDS_FILENAME);
		fileContents = fileContents.Trim();

		List<CustomReward> finalList = new List<CustomReward>();
		JsonReader customRewardReader = new JsonReader(fileContents);
		Dictionary<string, Dictionary<string, string>> rewardsDictionary = 
			customRewardReader.Deserialize<Dictionary<string,Dictionary<string,string>>>();

		foreach (KeyValuePair<string, Dictionary<string, string>> achievementEntry in rewardsDictionary) {
			Dictionary<string, string> reward = achievementEntry.Value;
			string rewardName = reward[AchievementJSONKeys.ACHIEVEMENT_REWARD_TYPE_KEY];
			CustomReward customReward = new CustomReward(rewardName, 0);
			finalList.Add(customReward);
		}
		return finalList;
	}
}
