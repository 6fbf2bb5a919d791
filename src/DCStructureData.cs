using System;

/// <summary>
/// Data of one map structure, as listed in the structure JSON data: what it costs, how long it takes
/// to build, from which level it can be built and which PUB it frees once built.
/// </summary>
[Serializable]
public class DCStructureData
{
    public string structureId;
    public int pearlCost;
    public int shellCost;
    public int coralReefCost;
    public int buildTimeInSeconds;
    public int unlockingLevel;
    public string unlockedPet;
}
