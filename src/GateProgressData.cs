/*
 * Progress for one gate: how many map pieces were bought and which friend ids gave map pieces,
 * with a ShouldBeSynced flag raised on each real change.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class GateProgressData
{
  private int boughtMapPieces;
  private List<string> friendMapPieceList;

  public GateProgressData()
  {
  }

  /// <summary>
  /// New gates start flagged for syncing, with zero pieces and an empty friend list.
  /// </summary>
  public GateProgressData(int GateId)
  {
    this.GateId = GateId;
    this.BoughtMapPieces = 0;
    this.friendMapPieceList = new List<string>();
    this.ShouldBeSynced = true;
  }

  [XmlAttribute("GateId")]
  public int GateId { get; set; }

  [XmlAttribute("BoughtMapPieces")]
  public int BoughtMapPieces
  {
    get
    {
      return boughtMapPieces;
    }
    set
    {
      // Only increases are kept and flag a sync, e.g. 5 then 3 stays 5.
      if (value > boughtMapPieces)
      {
        ShouldBeSynced = true;
        boughtMapPieces = value;
      }
    }
  }

  public List<string> FriendList
  {
    get
    {
      return friendMapPieceList;
    }
    set
    {
      friendMapPieceList = value;
    }
  }

  /// <summary>
  /// Does not check for duplicates; PlayerProgress.AddFriendMapPiece checks before calling.
  /// </summary>
  public void AddFriendMapPiece(string friendId)
  {
    this.friendMapPieceList.Add(friendId);
    this.ShouldBeSynced = true;
  }

  public bool ShouldBeSynced { get; set; }
}
