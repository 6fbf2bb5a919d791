/*
 * Analytics bridge that starts and ends a session, logs plain or parameterized events that can be
 * marked timed, and ends timed events by name.
 */
using System.Collections.Generic;

public interface IAnalyticsBridge
{
	void startSession();
	void endSession();
	void logEvent(string eventName, bool isTimed);
	void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed, bool isDynamic = false);
	void endTimedEvent(string eventName);
	void endTimedEvent(string eventName, Dictionary<string, string> parameters);
}
