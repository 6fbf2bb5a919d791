// Stand-in for Prime31's Google Cloud Messaging plugin (push): registration is logged and never succeeds, so no token is ever handed out.
using System;
using UnityEngine;

public static class GoogleCloudMessaging
{
    public static void register(string gcmSenderId)
    {
        Debug.Log("[GCM stand-in] register " + gcmSenderId + ": push is not available");
    }
}

public static class GoogleCloudMessagingManager
{
    /// <summary>Raised with the registration id; never raised by the stand-in.</summary>
    public static event Action<string> registrationSucceededEvent;
}
