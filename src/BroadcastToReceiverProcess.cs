/*
 * Final chain step: hands each registered receiver the center's achievement list, then calls any
 * successor.
 */
using UnityEngine;
using System.Collections.Generic;

public class BroadcastToReceiverProcess : AProcessChain
{
	private List<LoadAchievementReceiver> loadAchievementReceiverList;

	public BroadcastToReceiverProcess(List<LoadAchievementReceiver> loadAchievementReceiverList)
	{
		this.loadAchievementReceiverList = loadAchievementReceiverList;
	}

	public override void ProcessRequest ()
	{
		for (int i = 0; i < loadAchievementReceiverList.Count; i++) {
			// GetAchievementList runs once per receiver, so each receiver gets its own new array.
			loadAchievementReceiverList[i].OnLoadAchievement(IxrarexGameCenter.Instance.GetAchievementList());
		}

		if (successor != null) {
			successor.ProcessRequest();
		}
	}
}
