/*
 * Key names shared by the writer and the reader of the achievement and reward JSON files. Renaming
 * a key stops files written under the old name from loading, because the reader looks up each key
 * directly.
 */
using UnityEngine;

public class AchievementJSONKeys {
	public const string ACHIEVEMENT_TITLE_KEY = "Title";
	public const string ACHIEVEMENT_LOCAL_KEY = "LocalID";
	public const string ACHIEVEMENT_IOS_KEY = "iOSID";
	public const string ACHIEVEMENT_GOOGLE_KEY = "GoogleID";
	public const string ACHIEVEMENT_UNACHIEVED_DESC_KEY = "UnachievedDescription";
	public const string ACHIEVEMENT_ACHIEVED_DESC_KEY = "AchievedDescription";
	public const string ACHIEVEMENT_REWARD_TYPE_KEY = "CustomRewardType";
	public const string ACHIEVEMENT_REWARD_VALUE_KEY = "RewardValue";
	public const string ACHIEVEMENT_COUNTER_LIMIT_KEY = "CounterLimit";
	public const string ACHIEVEMENT_ACTIVE_TOGGLE_KEY = "Active";
}
