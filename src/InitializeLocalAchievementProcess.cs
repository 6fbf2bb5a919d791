/*
 * First chain step: creates a LocalAchievement for each description that is active in game and not
 * yet in the shared table, then calls the successor.
 */
using UnityEngine;
using System.Collections.Generic;

public class InitializeLocalAchievementProcess : AProcessChain
{
	private ConcreteAchievementDescription[] achievementDescList;
	private Dictionary<string, LocalAchievement> localAchievementTable;

	public InitializeLocalAchievementProcess(ConcreteAchievementDescription[] achievementDescList, 
		Dictionary<string, LocalAchievement> localAchievementTable)
	{
		this.achievementDescList = achievementDescList;
		this.localAchievementTable = localAchievementTable;
	}

	public override void ProcessRequest ()
	{
		for (int i = 0; i < achievementDescList.Length; i++) {
			if (achievementDescList[i].IsActiveInGame()){
				// The check uses the description id but the entry is keyed by GetLocalID, so the
				// two must match or a rerun would Add an existing key and throw.
				if (!localAchievementTable.ContainsKey(achievementDescList[i].id)){
					LocalAchievement localAchievement = new LocalAchievement(achievementDescList[i], 
						achievementDescList[i].GetCustomReward() );
					localAchievementTable.Add(localAchievement.GetLocalID(), localAchievement);
				}
			}
		}

		if (successor != null) {
			successor.ProcessRequest();
		}
	}
}
