/*
 * Keeps the list of custom reward types behind a single instance created on first use. Its
 * constructor reads the rewards file, so the first access to Instance loads from disk. The list
 * can be edited and written back through AchievementDataSaver.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomRewardDirectory {
	private List<CustomReward> customRewardList = new List<CustomReward>();
	
	private CustomRewardDirectory () {
		ReadCustomRewards();
	}
	
	private static CustomRewardDirectory sharedInstance = null;
	
	public static CustomRewardDirectory Instance { 
		get { 
			if (sharedInstance == null) {
				sharedInstance = new CustomRewardDirectory();
			}
			return sharedInstance; 
		}
	}

	public int GetCustomRewardCount() {
		return customRewardList.Count;
	}

	public CustomReward CreateNewCustomReward() {
		// New rewards start with an empty name and a value of 0.
		CustomReward customReward = new CustomReward(string.Empty, 0);
		customRewardList.Add(customReward);
		return customReward;
	}

	public CustomReward GetCustomRewardAt(int index) {
		return customRewardList[index];
	}
	
	public void DeleteCustomReward(CustomReward customReward) {
		customRewardList.Remove(customReward);
	}
	
	public void SaveCustomRewards() {
		AchievementDataSaver.WriteRewardsData(customRewardList);
	}

	public void ReadCustomRewards() {
		customRewardList = AchievementDataSaver.ReadCustomRewardsData();
	}

	/// <summary>
	/// Matches by name only and returns the index of the first equal name, or -1 when none matches;
	/// values are not compared.
	/// </summary>
	public int GetIndexOfSpecifiedReward(CustomReward customReward) {
		for (int i = 0; i < customRewardList.Count; i++) {
			if (customReward.GetRewardName() == customRewardList[i].GetRewardName()) {
				return i;
			}
		}
		return -1;
	}
}
