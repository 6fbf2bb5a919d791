/*
 * Friend scores grouped by level, kept as a user-data list for XML serialization; each score
 * writes its social id and value as XML attributes rather than child elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class FriendScoreList : List<FriendScoreLevel>, IUserData
{
  public FriendScoreList()
  {
  }

  #region IUserData implementation

  public void GenerateDefaultData()
  {
  }
  #endregion
}

public class FriendScoreLevel
{
  public int LevelId;
  public List<FriendScore> FriendScoreList;

  public FriendScoreLevel()
  {
  }

  /// <summary>
  /// Keeps the caller's list rather than a copy.
  /// </summary>
  public FriendScoreLevel(int levelId, List<FriendScore> friendScoreList)
  {
    LevelId = levelId;
    FriendScoreList = friendScoreList;
  }
}

public class FriendScore
{
  [XmlAttribute("SocialId")]
  public string SocialId;
  [XmlAttribute("Score")]
  public int Score;

  public FriendScore()
  {
  }


}
