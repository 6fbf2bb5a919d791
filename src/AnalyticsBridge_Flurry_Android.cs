/*
 * Forwards analytics calls to the Flurry Android plugin. The API key comes from setData and is
 * kept in a field, so setData must run before startSession opens the session. endSession does
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsBridge_Flurry_Android : IAnalyticsBridge
{
    private string APIKey;

    public AnalyticsBridge_Flurry_Android() {}

    public void startSession() {
        FlurryAndroid.onStartSession(APIKey, false, false);
    }

    public void setData(Dictionary<string, string> data) {
        // Reads only the "APIKey" entry and ignores the rest. A dictionary without that key throws
        // KeyNotFoundException.
        APIKey = data["APIKey"];
    }

    public void logEvent(string eventName, bool isTimed) {
        FlurryAndroid.logEvent(eventName, isTimed);
    }

    public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed, bool isDynamic = false) {
        if(isDynamic) {
            return;
        }

        // This check runs before the build test, so eleven parameters throw even in a debug build,
        // where nothing is sent to Flurry.
        if(parameters.Count > 10) {
            throw new Exception("Parameters for Flurry Analytics exceeded. Max is 10 parameters.");
        }

        if(!Debug.isDebugBuild) {
            FlurryAndroid.logEvent(eventName, parameters, isTimed);
        }
    }

    public void endTimedEvent(string eventName) {
        FlurryAndroid.endTimedEvent(eventName);
    }

    public void endTimedEvent(string eventName, Dictionary<string, string> parameters) {
        FlurryAndroid.endTimedEvent(eventName);
    }

    public void endSession() {}
}
