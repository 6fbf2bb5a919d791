/*
 * Models achievements at two levels. ConcreteAchievementDescription is the static definition (IDs,
 * texts, reward, counter limit), and LocalAchievement pairs one definition with a reward and an
 * AchievementProgress counter during play. Progress is kept as an integer count clamped to the
 * limit and turned into a percentage, rounded to three decimals, for display and for
 * Social.ReportProgress. Percentages read back from storage are turned into counts again, so the
 * count is the value that is kept.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementProgress {
	private double percentCompleted;
	private int counterProgress;
	private int counterLimit;

	public AchievementProgress(int counterProgress, int counterLimit) {
		this.counterProgress = counterProgress;
		this.counterLimit = counterLimit;
	}

	/// <summary>
	/// Sets the count directly, clamped below at 0 and above at the limit: with limit 10, 15
	/// becomes 10 and -3 becomes 0.
	/// </summary>
	public void UpdateProgress(int counter) {
		if (counter < 0) {
			counterProgress = 0;
		}
		else if (counter > counterLimit) {
			counterProgress = counterLimit;
		}
		else {
			counterProgress = counter;
		}
	}

	/// <summary>
	/// An increment of zero or less logs an error and adds nothing. The clamp then keeps the total
	/// between 0 and the limit, so adding 4 to 8 with limit 10 gives 10.
	/// </summary>
	public void IncrementProgress(int counter) {
		if (counter > 0) {
			counterProgress += counter;
		}
		else {
			Debug.LogError("Increment cannot be negative");
		}
		counterProgress = Mathf.Clamp(counterProgress, 0, counterLimit);
	}

	/// <summary>
	/// Example: a count of 1 with limit 3 gives 33.333. The division is done in double, so a limit
	/// of 0 yields NaN or infinity instead of an exception.
	/// </summary>
	public double GetPercentCompleted() {
		double percentVal = (counterProgress * 1.0) / (counterLimit * 1.0);
		percentVal *= 100.0;
		return System.Math.Round(percentVal, 3);
	}

	/// <summary>
	/// Inverse of GetPercentCompleted, rounded to the nearest count and not clamped. For example,
	/// 33.333 percent of limit 3 is 0.99999 * 3, which rounds to 1, so a saved percentage restores
	/// the same count. Callers bound the input, and LocalAchievement only passes values from 0 to
	/// 100.
	/// </summary>
	public void UpdateCounterBasedFromPercent(double percentCompleted) {
		double desired = percentCompleted / 100.0;
		counterProgress = Mathf.RoundToInt((float)desired * counterLimit);
	}

	public void ResetProgress() {
		counterProgress = 0;
	}

	public int GetProgressCount() {
		return counterProgress;
	}

	public int GetCounterLimit() {
		return counterLimit;
	}
}

// Platform implementations should use this class and make their own data set
public class ConcreteAchievementDescription : IAchievementDescription {
	private Texture2D achievementImage;
	private int achievementPoints;
	private bool isHidden;
	private CustomReward customReward;
	private int counterLimit;

	private string localID = string.Empty;
	private string iosID = string.Empty;
	private string googleID = string.Empty;
	private string achievementID = string.Empty;
	private string achievementTitle = string.Empty;
	private string achievedDescriptionString = string.Empty;
	private string unachievedDescriptionString = string.Empty;
	private bool activeInGame = true;

	/// <summary>
	/// The platform ID used by the Social API is the Google ID. Setting id overwrites it, and so
	/// does SetPlatformIDs.
	/// </summary>
	public string id {
		get { return googleID; }
		set { googleID = value; }
	}

	public string title {
		get { return achievementTitle; }
		set { achievementTitle = value; }
	}

	public Texture2D image {
		get { return achievementImage; }
		set { achievementImage = value; }
	}

	public string achievedDescription {
		get { return achievedDescriptionString; }
		set { achievedDescriptionString = value; }
	}

	public string unachievedDescription {
		get { return unachievedDescriptionString; }
		set { unachievedDescriptionString = value; }
	}

	public int points {
		get { return achievementPoints; }
		set { achievementPoints = value; }
	}

	public bool hidden {
		get { return isHidden; }
		set { isHidden = value; }
	}

	public void SetPlatformIDs(string iosID, string googleID) {
		this.iosID = iosID;
		this.googleID = googleID;
	}
	
	/// <summary>
	/// This overload finds the reward by its position in CustomRewardDirectory. It copies only the
	/// name into a new CustomReward with the given value, so the directory entry itself is not
	/// changed.
	/// </summary>
	public void SetData(string title, string unachievedDesc, string achievedDesc, int customRewardIndex, int rewardValue, int counterValue, bool activeValue) {
		achievementTitle = title;
		unachievedDescriptionString = unachievedDesc;
		achievedDescriptionString = achievedDesc;
		CustomReward rewardSample = CustomRewardDirectory.Instance.GetCustomRewardAt(customRewardIndex);
		customReward = new CustomReward(rewardSample.GetRewardName(), rewardValue);
		counterLimit = counterValue;
		activeInGame = activeValue;
	}
	
	/// <summary>
	/// This overload stores the passed reward object itself.
	/// </summary>
	public void SetData(string title, string unachievedDesc, string achievedDesc, CustomReward customReward, int counterValue, bool activeValue) {
		achievementTitle = title;
		unachievedDescriptionString = unachievedDesc;
		achievedDescriptionString = achievedDesc;
		this.customReward = customReward;
		counterLimit = counterValue;
		activeInGame = activeValue;
	}

	public void SetLocalID(string localID) {
		this.localID = localID;
	}

	/// <summary>
	/// Assigns the directory's first reward object itself, not a copy. Until SetData replaces it,
	/// changes made through SetNewData on this reward also change that directory entry.
	/// </summary>
	public void InitializeCustomReward() {
		customReward = CustomRewardDirectory.Instance.GetCustomRewardAt(0);
	}

	public CustomReward GetCustomReward() {
		return customReward;
	}

	public string GetLocalID() {
		return localID;
	}

	public string GetIOSID() {
		return iosID;
	}

	public string GetGoogleID() {
		return googleID;
	}

	public int GetCounterLimit() {
		return counterLimit;
	}

	public bool IsActiveInGame() {
		return activeInGame;
	}
}

/// <summary>
/// A named reward with an integer amount and a claimed flag. AchievementDataSaver does not write
/// the flag; OfflineAchievementSaver restores it from PlayerProfile.
/// </summary>
public class CustomReward {
	public const string HEART_KEY = "HEART";
	public const string PEARL_KEY = "PEARL";
	public const string GOLD_KEY = "GOLD";

	private string rewardString;
	private int value;
	private bool claimed;

	public CustomReward(string rewardString, int value) {
		this.rewardString = rewardString;
		this.value = value;
	}

	public void MarkAsClaimed() {
		claimed = true;
	}

	public void Reset() {
		claimed = false;
	}

	public bool IsClaimed() {
		return claimed;
	}

	public int GetValue() {
		return value;
	}

	public string GetRewardName() {
		return rewardString;
	}

	public void SetNewData(string rewardString, int value) {
		this.rewardString = rewardString;
		this.value = value;
	}
}

// LocalAchievements mirror the server side achievements, and can contain 
// progress, custom rewards, lock status, etc.
public class LocalAchievement {
	private ConcreteAchievementDescription achievementDescription;
	private CustomReward customReward;
	private AchievementProgress achievementProgress;

	private string localID = string.Empty;
	private string platformID = string.Empty;

	/// <summary>
	/// The platform ID is read once here, so later changes to the description's id are not seen,
	/// and a null id leaves it empty. Progress starts at 0 against the description's counter limit
	/// as it stands at construction.
	/// </summary>
	public LocalAchievement(ConcreteAchievementDescription achievementDesc, CustomReward customReward) {
		localID = achievementDesc.GetLocalID();
		if (achievementDesc.id != null) {
			platformID = achievementDesc.id;
		}
		achievementDescription = achievementDesc;
		this.customReward = customReward;
		achievementProgress = new AchievementProgress(0, achievementDesc.GetCounterLimit());
	}

	public ConcreteAchievementDescription GetAchievementDescription() {
		return achievementDescription;
	}

	/// <summary>
	/// Percentages outside 0 to 100 are ignored without any message.
	/// </summary>
	public void UpdateProgress(double percentCompleted) {
		if (percentCompleted >= 0.0 && percentCompleted <= 100.0) {
			achievementProgress.UpdateCounterBasedFromPercent(percentCompleted);
		}
	}

	public void UpdateProgress(int counter) {
		achievementProgress.UpdateProgress(counter);
	}

	public void IncrementProgress(int counter) {
		achievementProgress.IncrementProgress(counter);
	}

	/// <summary>
	/// Resetting also clears the reward's claimed flag.
	/// </summary>
	public void ResetProgress() {
		achievementProgress.ResetProgress();
		customReward.Reset();
	}

	public int GetProgressCount() {
		return achievementProgress.GetProgressCount();
	}

	public int GetCounterLimit() {
		return achievementProgress.GetCounterLimit();
	}

	public double GetPercentCompleted() {
		return achievementProgress.GetPercentCompleted();
	}

	public string GetLocalID() {
		return localID;
	}

	public string GetPlatformID() {
		return platformID;
	}

	/// <summary>
	/// Sends the current percentage under the platform ID. The callback only logs success, and a
	/// failure leaves no trace here.
	/// </summary>
	public void SynchronizeProgressToServer() {
		Debug.Log("Attempting to sync on " + localID + " with platform ID " + platformID);
		Social.ReportProgress(platformID, achievementProgress.GetPercentCompleted(), 
			delegate(bool success) {
				if (success) {
					Debug.Log("Sync successful on " + localID);
				}
			}
		);
	}

	public AchievementProgress GetAchievementProgress() {
		return achievementProgress;
	}

	/// <summary>
	/// A counter limit of 0 counts as achieved straight away.
	/// </summary>
	public bool IsAchieved() {
		return achievementProgress.GetProgressCount() >= achievementProgress.GetCounterLimit();
	}

	public CustomReward GetCustomReward() {
		return customReward;
	}
}
