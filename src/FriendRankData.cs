using UnityEngine;
using System;

/// <summary>
/// One row of the friend ranking: the friend's social id, name, rank, score and picture, and how the
/// row is shown. Rows sort with the invite row first, then by score, highest first.
/// </summary>
public class FriendRankData : IContinuousListData, IComparable<FriendRankData>
{
    public string id;
    public string name;
    public int rank;
    public int score;
    public Texture profilePic;
    public FriendRankItemUI.DisplayType displayType = FriendRankItemUI.DisplayType.Rank;

    public int CompareTo(FriendRankData other)
    {
        if (other == null)
        {
            return -1;
        }

        bool isInvite = displayType == FriendRankItemUI.DisplayType.UserInvite;
        bool otherIsInvite = other.displayType == FriendRankItemUI.DisplayType.UserInvite;
        if (isInvite != otherIsInvite)
        {
            return isInvite ? -1 : 1;
        }

        return other.score.CompareTo(score);
    }
}
