/*
 * Save record for player progress whose timeStamp decides which copy wins in
 * DCPlayerSaveDataMerger.
 */
using JsonFx.Json;

public class DCPlayerSaveData : IUserData
{
    public string[] equippedPubs;
    public DCPubInventorySaveData[] pubInventory;
    public DCStructureSaveData[] structureSaveData;
    public string[] redeemedMysteryBoxes;
    public int pearls;
    public int extraPUBSlot;

    public int maxMana = 4;
    public string timeStamp = string.Empty;
    public string unliHeartsEnd = string.Empty;

    /// <summary>
    /// Resets the arrays to empty, the counts to zero and maxMana to 4; unliHeartsEnd is not
    /// touched.
    /// </summary>
    public void GenerateDefaultData()
    {
        structureSaveData = new DCStructureSaveData[0];
        equippedPubs = new string[0];
        pubInventory = new DCPubInventorySaveData[0];
        redeemedMysteryBoxes = new string[0];
        pearls = 0;
        maxMana = 4;
        extraPUBSlot = 0;
        timeStamp = string.Empty;
    }
}
