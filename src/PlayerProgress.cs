/*
 * Holds a player's progress: per-level scores and play counts, per-gate bought pieces and friend
 * pieces, permanent boosters and the highest unlocked level. Mutating methods create a missing
 * level or gate record on first use instead of failing. MergeWith folds another progress into this
 * one, keeping the highest unlocked level, scores and bought pieces, summing play counts and
 * taking the union of friend ids and boosters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PlayerProgress : IUserData
{
  protected int lastLevelUnlocked;
  public List<string> PermanentBoosterList;
  public List<GateProgressData> AllGateData;

  /// <summary>
  /// Collections start empty; GenerateDefaultData adds level 1.
  /// </summary>
  public PlayerProgress()
  {
    AllLevelsData = new SerializableDictionary<int, LevelProgressData>();
    AllGateData = new List<GateProgressData>();
    PermanentBoosterList = new List<string>();
  }

  public int LastLevelUnlocked
  {
    get
    {
      return lastLevelUnlocked;
    }
    set
    {
      //backward compatible, can only set a greater value so that it won't corrupt old data
      if (value > lastLevelUnlocked)
        lastLevelUnlocked = value;
    }
  }

  public SerializableDictionary<int, LevelProgressData> AllLevelsData { get; set; }

  #region IUserData implementation

  /// <summary>
  /// Seeds level 1 with zero score and sets it as the highest unlocked level.
  /// </summary>
  public void GenerateDefaultData()
  {
    AddLevelProgressData(new LevelProgressData(1));
    LastLevelUnlocked = 1;
  }

  public void AddLevelProgressData(LevelProgressData levelProgressData)
  {
    //Change the value if the key exists
    AllLevelsData[levelProgressData.LevelID] = levelProgressData;
  }

  public void AddGateProgressData(GateProgressData gateProgressData)
  {
    AllGateData.Add(gateProgressData);
  }

  /// <summary>
  /// An unknown level is created with play count 1 and score 0.
  /// </summary>
  public void IncreasePlayCount(int levelNumber)
  {
    if (AllLevelsData.ContainsKey(levelNumber))
    {
      AllLevelsData[levelNumber].PlayCount++;
    }
    else
    {
      AddLevelProgressData(new LevelProgressData(levelNumber, 0, 1));
    }
  }

  /// <summary>
  /// Creates the gate if missing; returns false, changing nothing, when this friend id is already
  /// listed.
  /// </summary>
  public bool AddFriendMapPiece(int gateId, string friendId)
  {
    GateProgressData gateData = AllGateData.Find(g => g.GateId == gateId);
    if (gateData == null)
    {
      gateData = new GateProgressData(gateId);
      AllGateData.Add(gateData);
    }

    if(gateData.FriendList.Contains(friendId))
    {
      return false;
    }

    gateData.AddFriendMapPiece(friendId);
    return true;
  }

  /// <summary>
  /// Does nothing if the gate already has a record.
  /// </summary>
  public void UnlockGate(int gateId)
  {
    if (!AllGateData.Exists(g => g.GateId == gateId))
    {
      AllGateData.Add(new GateProgressData(gateId));
    }
  }

  public bool AddPermanentBooster(string pBoosterName)
  {
    //Add permaBooster if it's not in the list
    if (PermanentBoosterList.Contains(pBoosterName)) return false;

    PermanentBoosterList.Add(pBoosterName);
    return true;
  }

  /// <summary>
  /// Adds to the current count, e.g. 2 bought then 3 more gives 5; zero or a negative amount is
  /// dropped by the setter.
  /// </summary>
  public void BuyMapPieces(int gateId, int mapPieces)
  {
    GateProgressData gateData = AllGateData.Find(g => g.GateId == gateId);
    if (gateData == null)
    {
      gateData = new GateProgressData(gateId);
      AllGateData.Add(gateData);
    }

    gateData.BoughtMapPieces += mapPieces;
  }

  /// <summary>
  /// Returns true only when a new level record is made or the score beats the stored one; an equal
  /// score returns false.
  /// </summary>
  public bool SubmitScoreForLevel(int levelNumber, int score)
  {
    if (AllLevelsData.ContainsKey(levelNumber))
    {
      if (AllLevelsData[levelNumber].Score < score)
      {
        AllLevelsData[levelNumber].Score = score;
        return true;
      }
      return false;
    }
    else
    {
      AddLevelProgressData(new LevelProgressData(levelNumber, score));
      return true;
    }

  }

  /// <summary>
  /// Play counts add up, e.g. 4 here and 3 there give 7, so merging the same data twice counts it
  /// twice; level and gate records absent here are shared with the other progress, not copied.
  /// </summary>
  public void MergeWith(PlayerProgress playerProgress1)
  {
    LastLevelUnlocked = playerProgress1.LastLevelUnlocked;
    foreach (KeyValuePair<int, LevelProgressData> entry in playerProgress1.AllLevelsData)
    {
      if (AllLevelsData.ContainsKey(entry.Key))
      {
        AllLevelsData[entry.Key].Score = Math.Max(AllLevelsData[entry.Key].Score, entry.Value.Score);
        AllLevelsData[entry.Key].PlayCount = entry.Value.PlayCount + AllLevelsData[entry.Key].PlayCount;
      }
      else
      {
        AddLevelProgressData(entry.Value);
      }
    }

    foreach (GateProgressData gateData in playerProgress1.AllGateData)
    {
      GateProgressData localGateData = AllGateData.Find(g => g.GateId == gateData.GateId);
      if (localGateData != null)
      {
        if (localGateData.BoughtMapPieces < gateData.BoughtMapPieces)
        {
          localGateData.BoughtMapPieces = gateData.BoughtMapPieces;
        }

        foreach (string fId in gateData.FriendList)
        {
          if (!localGateData.FriendList.Contains(fId))
          {
            localGateData.FriendList.Add(fId);
          }
        }
      }
      else
      {
        AddGateProgressData(gateData);
      }
    }

    foreach (string pBooster in playerProgress1.PermanentBoosterList)
    {
      if (!PermanentBoosterList.Contains(pBooster))
      {
        PermanentBoosterList.Add(pBooster);
      }
    }
  }

  public void ResetScoreForLevel(int levelNumbner)
  {
    AllLevelsData[levelNumbner].Score = 0;
  }
  #endregion
}
