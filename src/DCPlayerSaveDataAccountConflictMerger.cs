using NorneRel.Data;
using UnityEngine;

/// <summary>
/// Used whenever a user is logging in with an account with existing data
/// and there is local progress that needs to be either discarded or kept.
/// If the remote value is not null, the user is loading into an account that has existing progress.
/// In that case, we can resolve any conflict by just using the remote value.
/// </summary>
public class DCPlayerSaveDataAccountConflictMerger : DataMergerAbstract<DCPlayerSaveData>
{

    public DCPlayerSaveDataAccountConflictMerger(IDataCenter dataCenter, string rootName) : base()
    {
    }

    protected override DCPlayerSaveData ProcessMerge(DCPlayerSaveData localValue, DCPlayerSaveData remoteValue)
    {
        Debug.Log("Performing Bubble Cubes save data ACCOUNT CONFLICT merge...");

        if (remoteValue != null)
        {
            Debug.Log("The remote account already has progress. We'll use that.");
            return remoteValue;
        }

        return localValue;
    }
}
