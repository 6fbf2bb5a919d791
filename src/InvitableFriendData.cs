/*
 * Invitable friends kept as a user-data list; each has an invitation id, name and picture url.
 */
using System.Collections.Generic;

public class InvitableFriendList : List<InvitableFriendData>, IUserData
{
  public InvitableFriendList()
  {
  }

  #region IUserData implementation

  public void GenerateDefaultData()
  {
  }
  #endregion

  /// <summary>
  /// Puts the items into a new list, leaving the source list as it was.
  /// </summary>
  public static InvitableFriendList ConvertFromList(List<InvitableFriendData> list)
  {
    InvitableFriendList iList = new InvitableFriendList();
    iList.AddRange(list);
    return iList;
  }
}

public class InvitableFriendData
{
  public string InvitationId;
  public string Name;
  public string ProfilePictureUrl;

  public InvitableFriendData()
  {
  }
}
