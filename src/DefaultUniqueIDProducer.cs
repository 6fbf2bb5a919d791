/*
 * Editor fallback that returns the device identifier from SystemInfo, and that logs a warning and
 * then throws NotSupportedException for the advertising and platform IDs.
 */
using UnityEngine;
using System;

public class DefaultUniqueIDProducer: IUniqueIDProducer {
	
	public string GetDeviceID() {
        return SystemInfo.deviceUniqueIdentifier;
	}

    public string GetAdvertisingID() {
        Debug.LogWarning("DefaultUniqueIDProducer.GetAdvertisingID | Consider not invoking this method when in the editor");
        throw new NotSupportedException();
    }

    public string GetPlatformID() {
        Debug.LogWarning("DefaultUniqueIDProducer.GetPlatformID | Consider not invoking this method when in the editor");
        throw new NotSupportedException();
    }
}
