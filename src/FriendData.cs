/*
 * Friend list kept as a user-data record; each entry pairs a social id with a name, and
 * GenerateDefaultData adds nothing.
 */
using System.Collections.Generic;

public class FriendDataList : List<FriendData>, IUserData
{
  public FriendDataList()
  {
  }

  #region IUserData implementation

  public void GenerateDefaultData()
  {
  }
  #endregion
}

public class FriendData
{
  public string SocialId;
  public string Name;

  public FriendData()
  {
  }
}
