/*
 * Supplies iOS identifiers: the platform ID is the device ID, and the advertising ID is always an
 * empty string.
 */
using UnityEngine;

public class IOSUniqueIDProducer : IUniqueIDProducer {
    public string GetDeviceID() {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public string GetAdvertisingID() {
        string advertisingID = string.Empty;
        return advertisingID;
    }

    public string GetPlatformID() {
        return GetDeviceID();
    }
}
