/*
 * Per-level records of friends' social ids and last play times, kept as a user-data list whose
 * GenerateDefaultData adds nothing.
 */
using System;
using System.Collections.Generic;

public class FriendProgressList : List<FriendProgress>, IUserData
{
  public FriendProgressList()
  {
  }

  #region IUserData implementation

  public void GenerateDefaultData()
  {
  }
  #endregion
}

public class FriendProgress
{
  public int LevelId;
  public string[] FriendSocialIds;
  public DateTime[] LastPlayTimes;

  public FriendProgress()
  {
  }

  /// <summary>
  /// Keeps the caller's arrays rather than copies, so later changes to them show through here.
  /// </summary>
  public FriendProgress(int levelId, string[] friendSocialIds, DateTime[] lastPlayTimes)
  {
    LevelId = levelId;
    FriendSocialIds = friendSocialIds;
    LastPlayTimes = lastPlayTimes;
  }
}
