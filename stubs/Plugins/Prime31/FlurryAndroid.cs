// Stand-in for Prime31's Flurry Analytics plugin for Android: accepts the calls and logs them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool initializeInAppPurchaseReporting, bool enableTestAds)
    {
        Debug.Log("[Flurry stand-in] start session");
    }

    public static void logEvent(string eventName, bool isTimed)
    {
        Debug.Log("[Flurry stand-in] event " + eventName + (isTimed ? " (timed)" : ""));
    }

    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        string described = parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value).ToArray()) + "}";
        Debug.Log("[Flurry stand-in] event " + eventName + described + (isTimed ? " (timed)" : ""));
    }

    public static void endTimedEvent(string eventName)
    {
        Debug.Log("[Flurry stand-in] end timed event " + eventName);
    }
}
