/*
 * Registers the player save record with the data center under a fixed ID, using the timestamp
 * merger for sync and the remote-wins merger for account conflicts.
 */
using NorneRel.Data;
using UnityEngine;

public class PlayerSaveDataModule : DataModuleAbstract<DCPlayerSaveData>
{
    public const string ID = "DCPlayerSaveData";
    
    public PlayerSaveDataModule(IDataCenter dataCenter) :
        base(dataCenter, new DCPlayerSaveDataModel(), new DCPlayerSaveDataMerger(dataCenter, ID), NorneRel.Data.SyncMode.BOTH, new DCPlayerSaveDataAccountConflictMerger(dataCenter, ID))
    {
    }
    
    public override string GetID()
    {
        return ID;
    }

    /// <summary>
    /// Data is assigned before the edits, so the empty arrays are turned into null on the stored
    /// object itself before Save. pubInventory, structureSaveData, equippedPubs and
    /// redeemedMysteryBoxes must all be non-null on entry, since each Length is read.
    /// </summary>
    public void SetData(DCPlayerSaveData data)
    {
        Data = data;
        if (data.pubInventory.Length < 1)
        {
            data.pubInventory = null;
        }
        if (data.structureSaveData.Length < 1)
        {
            data.structureSaveData = null;
        }
        if (data.equippedPubs.Length < 1)
        {
            data.equippedPubs = null;
        }        
        if (data.pubInventory != null && data.pubInventory.Length < 1)
        {
            data.pubInventory = null;
        }
        if (data.redeemedMysteryBoxes.Length < 1)
        {
            data.redeemedMysteryBoxes = null;
        }
        Save();
    }
}
