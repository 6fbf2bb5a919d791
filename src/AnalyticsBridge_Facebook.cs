using System.Collections.Generic;
using UnityEngine;

#if UNITY_WEBGL || UNITY_IOS || UNITY_ANDROID || UNITY_WINRT
    using Facebook.MiniJSON;

    #if UNITY_WP8
        using Facebook;
    #endif
#endif

public class AnalyticsBridge_Facebook : IAnalyticsBridge
{
    public AnalyticsBridge_Facebook() {}

    public void startSession() {}

    public void logEvent(string eventName, bool isTimed) {
        if(!isTimed) {
            PPLSDK.SocialHelper.LogEvent(eventName);
        }
    }

    public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed, bool isDynamic = false) {
        if(isDynamic) {
            return;
        }

        Dictionary<string, object> newDict = new Dictionary<string, object>();

        foreach(KeyValuePair<string, string> pair in parameters) {
            newDict.Add(pair.Key, pair.Value);
        }

        if(!isTimed) {
            PPLSDK.SocialHelper.LogEvent(eventName, newDict);
        }
    }

    public void endTimedEvent(string eventName) {}

    public void endTimedEvent(string eventName, Dictionary<string, string> parameters) {}

    public void endSession() {}
}
