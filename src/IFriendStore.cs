/*
 * Holds friend data: lookup by social id, friend and invitable lists, and level progress and
 * scores loaded from the server, with change events for progress and score.
 */
using System;

public interface IFriendStore
{
	event Action FriendLevelProgressChanged;
	event Action FriendLevelScoreChanged;
	FriendData GetFriendDataBySocialId(string socialId);
	FriendDataList GetFriendList();
	InvitableFriendList GetInvitableFriendList();
	FriendProgressList GetFriendProgressList();
	FriendScoreList GetFriendScoreList();
	void LoadFriendProgressFromServer();
	void LoadFriendScoreFromServer();
}
