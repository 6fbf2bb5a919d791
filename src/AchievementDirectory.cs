/*
 * Holds the editable list of achievement descriptions behind a single instance that is created on
 * first use. It hands out new entries with unique local IDs, and saves or reloads the whole list
 * through AchievementDataSaver.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementDirectory {
	private List<ConcreteAchievementDescription> achievementDescList = new List<ConcreteAchievementDescription>();
	
	private AchievementDirectory () {            
	}
	
	private static AchievementDirectory sharedInstance = null;

	public static AchievementDirectory Instance { 
		get { 
			if (sharedInstance == null) {
				sharedInstance = new AchievementDirectory();
			}
			return sharedInstance; 
		}
	}

	public int GetCount() {
		return achievementDescList.Count;
	}

	/// <summary>
	/// The search for a free ID starts at the current count and moves up until no description uses
	/// it. With ACHIEVEMENT_000 and ACHIEVEMENT_002 present after 001 was deleted, it tries 002,
	/// finds it taken, and uses ACHIEVEMENT_003. New entries get reward 0 from
	/// CustomRewardDirectory, which needs at least one reward loaded.
	/// </summary>
	public ConcreteAchievementDescription CreateNewAchievementDescription() {
		ConcreteAchievementDescription achievementDesc = new ConcreteAchievementDescription();
		int index = achievementDescList.Count;
		while (achievementDescList.Exists(desc => desc.GetLocalID() == "ACHIEVEMENT_" + index.ToString("000"))) {
			index++;
		}
		string localID = "ACHIEVEMENT_" + index.ToString("000");
		achievementDesc.SetLocalID(localID);
		achievementDesc.InitializeCustomReward();
		achievementDescList.Add(achievementDesc);
		return achievementDesc;
	}
	
	public void DeleteAchievementDescription(ConcreteAchievementDescription achievementDesc) {
		achievementDescList.Remove(achievementDesc);
	}

	public ConcreteAchievementDescription GetDescriptionAt(int index) {
		return achievementDescList[index];
	}

	public void SaveAchievementData() {
		AchievementDataSaver.WriteAchievementData(achievementDescList);
	}

	public void LoadAchievementDataFromFile() {
		// Replaces the list as a whole, so unsaved additions and descriptions returned earlier are
		// no longer part of it.
		achievementDescList = AchievementDataSaver.ReadAchievementData();
	}
}
