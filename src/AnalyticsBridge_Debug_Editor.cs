/*
 * Writes each analytics bridge call to the Unity console instead of sending it anywhere. Every
 * method only formats its arguments into Debug.Log lines and keeps no state. isTimed is printed
 * but never acted on, and isDynamic is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsBridge_Debug_Editor : IAnalyticsBridge
{
    public AnalyticsBridge_Debug_Editor() {}

    public void startSession() {
        Debug.Log("Analytics session started - Analytics_Bridge_Debug_Editor");
    }

    public void setData(Dictionary<string, string> data) {
        Debug.Log("Analytics data set start - Analytics_Bridge_Debug_Editor");

        // Each pair gets its own log line between the start and finish lines, so an empty
        // dictionary yields just those two lines.
        foreach(KeyValuePair<string, string> pair in data) {
            Debug.Log("Data pair: " + pair.Key + ", " + pair.Value );
        }
        
        Debug.Log("Analytics data set finish - Analytics_Bridge_Debug_Editor");
    }

    public void logEvent(string eventName, bool isTimed) {
        Debug.Log("Analytics log event - " + eventName + ", isTimed:" + isTimed);
    }

    public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed, bool isDynamic = false) {
        Debug.Log("Analytics log event - " + eventName + ", isTimed:" + isTimed);
        
        string debugString = string.Empty;
        
        foreach(KeyValuePair<string, string> pair in parameters) {
            // Each pair is prefixed with ", ", so {a:1, b:2} prints as "Analytics parameters - ,
            // a:1, b:2", and an empty dictionary prints the prefix alone.
            debugString += ", " + pair.Key + ":" + pair.Value;
        }
        
        Debug.Log("Analytics parameters - " + debugString);
    }

    public void endTimedEvent(string eventName) {
        Debug.Log("Analytics end timed event - " + eventName);
    }

    public void endTimedEvent(string eventName, Dictionary<string, string> parameters) {
        Debug.Log("Analytics end timed event - " + eventName);

        string debugString = string.Empty;

        foreach(KeyValuePair<string, string> pair in parameters) {
            debugString += ", " + pair.Key + ":" + pair.Value;
        }

        Debug.Log("Analytics parameters - " + debugString);
    }

    public void endSession() {
        Debug.Log("Analytics session ended - Analytics_Bridge_Debug_Editor");
    }
}
