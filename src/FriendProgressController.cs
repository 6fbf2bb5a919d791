using System;
using System.Collections.Generic;

/// <summary>
/// Holds the friends' level progress and finds the idle friends: those whose last play
/// is at least PPLSDKConfig.DaysFriendIdle days ago, with the days idle and the furthest level they
/// played.
/// </summary>
public class FriendProgressController
{
	private FriendProgressList friendProgressList;
	private Dictionary<string, IdleFriend> idleFriendDict = new Dictionary<string, IdleFriend>();

	public FriendProgressController(FriendProgressList friendProgressList, FriendScoreList friendScoreList)
	{
		SetFriendProgressList(friendProgressList);
		SetFriendScoreList(friendScoreList);
		GenerateIdleFriendDict();
	}

	public void SetFriendProgressList(FriendProgressList friendProgressList)
	{
		this.friendProgressList = friendProgressList ?? new FriendProgressList();
	}

	// the scores are not used in finding idle friends
	public void SetFriendScoreList(FriendScoreList friendScoreList)
	{
	}

	public void GenerateIdleFriendDict()
	{
		Dictionary<string, DateTime> lastPlayed = new Dictionary<string, DateTime>();
		Dictionary<string, int> furthestLevel = new Dictionary<string, int>();

		foreach (FriendProgress progress in friendProgressList)
		{
			if (progress == null || progress.FriendSocialIds == null)
			{
				continue;
			}

			for (int i = 0; i < progress.FriendSocialIds.Length; i++)
			{
				string socialId = progress.FriendSocialIds[i];
				DateTime playTime = progress.LastPlayTimes != null && i < progress.LastPlayTimes.Length ? progress.LastPlayTimes[i] : DateTime.MinValue;

				DateTime known;
				if (!lastPlayed.TryGetValue(socialId, out known) || playTime > known)
				{
					lastPlayed[socialId] = playTime;
				}

				int level;
				if (!furthestLevel.TryGetValue(socialId, out level) || progress.LevelId > level)
				{
					furthestLevel[socialId] = progress.LevelId;
				}
			}
		}

		idleFriendDict.Clear();
		foreach (KeyValuePair<string, DateTime> friend in lastPlayed)
		{
			double idleDays = (DateTime.Now - friend.Value).TotalDays;
			if (idleDays >= PPLSDKConfig.inst.DaysFriendIdle)
			{
				IdleFriend idleFriend = new IdleFriend();
				idleFriend.SocialId = friend.Key;
				idleFriend.IdleDays = (int)Math.Min(idleDays, int.MaxValue);
				idleFriend.LevelId = furthestLevel[friend.Key];
				idleFriendDict[friend.Key] = idleFriend;
			}
		}
	}
}
