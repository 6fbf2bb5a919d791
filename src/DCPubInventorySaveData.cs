using System;

/// <summary>
/// Saved state of one PUB the player owns: its level, whether it can be used (not upgrading) and
/// when its current upgrade ends.
/// </summary>
[Serializable]
public class DCPubInventorySaveData
{
    public string pubId;
    public int pubLevel = 1;
    public bool isAvailable = true;
    public string upgradeEndDate = string.Empty;

    public DCPubInventorySaveData()
    {

    }

    public DCPubInventorySaveData(string pubId)
    {
        this.pubId = pubId;
    }
}
