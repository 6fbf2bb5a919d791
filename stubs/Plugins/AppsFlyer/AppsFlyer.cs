// Stand-in for the AppsFlyer Unity plugin (ad attribution): the app launch and the in-app events are logged, never sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void trackAppLaunch()
    {
        Debug.Log("[AppsFlyer stand-in] app launch");
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string described = eventValues == null ? "" : " {" + string.Join(", ", eventValues.Select(v => v.Key + "=" + v.Value).ToArray()) + "}";
        Debug.Log("[AppsFlyer stand-in] event " + eventName + described);
    }
}
