/*
 * Chooses between the local and remote save copies, preferring a missing copy's counterpart and
 * otherwise the later timestamp.
 */
using System;
using System.Globalization;
using NorneRel.Data;
using UnityEngine;

public class DCPlayerSaveDataMerger : DataMergerAbstract<DCPlayerSaveData>
{
  
    public DCPlayerSaveDataMerger(IDataCenter dataCenter, string rootName) : base()
    {
    }

    /// <summary>
    /// If both values are null the remote null is returned. When both timestamps are empty the
    /// remote check runs first, so the local copy wins.
    /// </summary>
    protected override DCPlayerSaveData ProcessMerge(DCPlayerSaveData localValue, DCPlayerSaveData remoteValue)
    {
        Debug.Log("Performing Bubble Cubes save data merge...");

        if (localValue == null)
        {
            Debug.Log("localValue is null. Returning remoteValue.");
            return remoteValue;
        }

        if (remoteValue == null)
        {
            Debug.Log("remoteValue is null. Returning localValue.");
            return localValue;
        }

        // Let's use whatever data has the LATEST timestamp

        Debug.Log("Local timestamp: " + localValue.timeStamp + " vs Remote timestamp: " + remoteValue.timeStamp);

        if (string.IsNullOrEmpty(remoteValue.timeStamp))
        {
            Debug.Log("remoteValue.timeStamp is empty. The LOCAL value was used.");
            return localValue;
        }

        if (string.IsNullOrEmpty(localValue.timeStamp))
        {
            Debug.Log("localValue.timeStamp is empty. The REMOTE value was used.");
            return remoteValue;
        }

        // Both stamps must be in the round-trip "O" format, or ParseExact throws.
        DateTime local = DateTime.ParseExact(localValue.timeStamp, "O", CultureInfo.InvariantCulture);
        DateTime remote = DateTime.ParseExact(remoteValue.timeStamp, "O",  CultureInfo.InvariantCulture);

        // Equal times fall through, so ties keep the local value.
        if (local.CompareTo(remote) < 0)
        {
            Debug.Log("Merge successful. The REMOTE value was used.");
            return remoteValue;
        }

        Debug.Log("Merge successful. The LOCAL value was used.");
        return localValue;
    }
}
