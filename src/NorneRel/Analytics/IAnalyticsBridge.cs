using System.Collections.Generic;

namespace NorneRel.Analytics
{
    /// <summary>
    /// Represents a bridge between our game AnalyticsManager.cs and a third-party analytics service
    /// </summary>
    public interface IAnalyticsBridge
    {
        /// <summary>
        /// Begins a user-session for the given service
        /// </summary>
        void StartSession();

        /// <summary>
        /// Ends a user-session for the given service
        /// </summary>
        void EndSession();

        /// <summary>
        /// Logs an event that contains no additional parameters (i.e. login button tapped)
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="isTimed">If set to <c>true</c> is timed.</param>
        void LogEvent(string eventName, bool isTimed);

        /// <summary>
        /// Logs an event that contains a dictionary <key, value> parameter. (i.e. Game level ended with [key,value] pairs: [songStart,Yeesterday], [PlayTime,3:59], etc.)
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="parameters">Parameters.</param>
        /// <param name="isTimed">If set to <c>true</c> is timed.</param>
        /// <param name="isDynamic">If set to <c>true</c> is dynamic.</param>
        void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed, bool isDynamic = false);

        /// <summary>
        /// Ends the timed event.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        void EndTimedEvent(string eventName);

        /// <summary>
        /// Ends timed event with parameters.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="parameters">Parameters.</param>
        void EndTimedEvent(string eventName, Dictionary<string, string> parameters);
    }
}
