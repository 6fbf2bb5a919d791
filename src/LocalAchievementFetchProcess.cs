/*
 * Chain step for signed-out users: fills the shared table from offline-saved progress, then calls
 * the successor so receivers get the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalAchievementFetchProcess : AProcessChain
{
	private Dictionary<string, LocalAchievement> localAchievementTable;

	public LocalAchievementFetchProcess(Dictionary<string, LocalAchievement> localAchievementTable)
	{
		this.localAchievementTable = localAchievementTable;
	}

	public override void ProcessRequest ()
	{
		OfflineAchievementSaver.LoadAchievementsFromLocal (localAchievementTable);

		if (successor != null) {
			successor.ProcessRequest();
		}
	}
}
