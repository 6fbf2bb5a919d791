/*
 * Queue of progress waiting to be synced, built on PlayerProgress with a flag for the unlocked
 * level. MarkForSyncing clears every flag; changes made afterwards raise flags again, and
 * RemovedSyncMarkedItems then keeps only those flagged items and zeroes an unflagged unlocked
 * level, so the two must be called in that order.
 */
using System.Collections.Generic;

public class PlayerProgressQueue : PlayerProgress
{
  private bool lastLevelUnlockedShouldBeSynced;

  public PlayerProgressQueue()
  {
  }

  /// <summary>
  /// Hides the base property, so the flag is raised only when assigning through a
  /// PlayerProgressQueue-typed reference, not from PlayerProgress code such as MergeWith.
  /// </summary>
  public new int LastLevelUnlocked
  {
    get
    {
      return lastLevelUnlocked;
    }
    set
    {
      //backward compatible, can only set a greater value so that it won't corrupt old data
      if (value > lastLevelUnlocked)
      {
        lastLevelUnlocked = value;
        lastLevelUnlockedShouldBeSynced = true;
      }
    }
  }

  public bool SyncPending()
  {
    // True while anything is left: a nonzero unlocked level or any level or gate record.
    return LastLevelUnlocked > 0 || AllLevelsData.Count > 0 || AllGateData.Count > 0;
  }

  public void MarkForSyncing()
  {
    lastLevelUnlockedShouldBeSynced = false;
    foreach (KeyValuePair<int, LevelProgressData> lvData in AllLevelsData)
    {
      lvData.Value.ShouldBeSynced = false;
    }
    foreach (GateProgressData gateData in AllGateData)
    {
      gateData.ShouldBeSynced = false;
    }
  }

  public void RemovedSyncMarkedItems()
  {
    if (!lastLevelUnlockedShouldBeSynced)
    {
      lastLevelUnlocked = 0;
    }
    SerializableDictionary<int, LevelProgressData> newAllLevelsData = new SerializableDictionary<int, LevelProgressData>();
    foreach (KeyValuePair<int, LevelProgressData> lvData in AllLevelsData)
    {
      if (lvData.Value.ShouldBeSynced)
      {
        newAllLevelsData.Add(lvData.Key, lvData.Value);
      }
    }

    List<GateProgressData> newAllGateData = new List<GateProgressData>();
    foreach (GateProgressData gateData in AllGateData)
    {
      if (gateData.ShouldBeSynced)
      {
        newAllGateData.Add(gateData);
      }
    }

    AllLevelsData = newAllLevelsData;
    AllGateData = newAllGateData;
  }
}
