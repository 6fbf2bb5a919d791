using UnityEngine;

/// <summary>
/// This is a hardware-dependent platform specific class.
/// </summary>

public class WinRTUniqueIDProducer : IUniqueIDProducer {
   
    /// <summary>
    /// for Win RT platform.
    /// </summary>
    public string GetDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public string GetAdvertisingID()
    {
        // not supported yet. simply return deviceID.
        return GetDeviceID();
    }

    public string GetPlatformID()
    {
        // not supported yet. simply return deviceID.
        return GetDeviceID();
    }
}
