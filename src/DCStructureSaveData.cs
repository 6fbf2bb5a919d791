using System;

/// <summary>
/// Saved state of one map structure: when its construction ends and whether it is built.
/// </summary>
[Serializable]
public class DCStructureSaveData
{
    public string structureId;
    public string buildEndDate;
    public bool isBuilt;
}
