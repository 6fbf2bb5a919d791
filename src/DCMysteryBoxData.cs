using System;

/// <summary>
/// Data of one mystery box on the map, as listed in the mystery box JSON data: its rewards and the
/// level that unlocks it.
/// </summary>
[Serializable]
public class DCMysteryBoxData
{
    public string boxId;
    public int goldReward;
    public int pearlReward;
    public int unlockingLevel;
}
