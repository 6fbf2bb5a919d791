/*
 * Sends analytics calls as Google Analytics event hits, all under the "UserAction" category with
 * the event name as the action. The app version is stamped on the tracker when the bridge is
 * built. Sessions and timed-event ends do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class AnalyticsBridge_Google : IAnalyticsBridge {
    private GoogleAnalyticsV3 googleAnalytic;

    public AnalyticsBridge_Google (GoogleAnalyticsV3 googleAnalytic) {
        this.googleAnalytic = googleAnalytic;
        googleAnalytic.bundleVersion = Main.APP_VERSION_STRING;
    }

    public void startSession () {}

    public void logEvent (string eventName, bool isTimed) {
        googleAnalytic.LogEvent (new EventHitBuilder().SetEventCategory("UserAction").SetEventAction(eventName));
    }

    public void logEventWithParameters (string eventName, Dictionary<string, string> parameters, bool isTimed, bool isDynamic = false) {
        if (isDynamic) {
            return;
        }

        // The name match is case-sensitive. "LevelComplete" with LevelNumber "12" gives the label
        // "Level 12" and the value 12, while "levelup" falls through to the plain hit. A
        // non-numeric LevelNumber makes Int64.Parse throw FormatException. Other parameters are
        // never sent.
        if (eventName.Contains("Level") && parameters.ContainsKey("LevelNumber")) {
            googleAnalytic.LogEvent (new EventHitBuilder().SetEventCategory ("UserAction").SetEventAction (eventName).SetEventLabel ("Level " + parameters ["LevelNumber"]).SetEventValue (Int64.Parse (parameters ["LevelNumber"])));
        } else {
            googleAnalytic.LogEvent (new EventHitBuilder().SetEventCategory ("UserAction").SetEventAction (eventName));
        }
    }

    public void endTimedEvent (string eventName) {}

    public void endTimedEvent (string eventName, Dictionary<string, string> parameters) {}

    public void endSession () {}
}
