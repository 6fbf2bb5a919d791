/*
 * Static analytics helpers that store per-session start, end and minimized times in PlayerPrefs as
 * strings of Unix seconds, under a fixed key prefix plus the session ID, and derive session
 * durations and gaps between sessions from them. The value -1 serves two roles: in the setters it
 * means "stamp the current time", and in the getters it means "nothing stored". The gap
 * calculation depends on an earlier session having had its end time stored and its ID recorded
 * through SetLastSessionID. The class also supplies a persisted install ID, per-server key names,
 * reflective event construction, JsonFx response parsing and a cached dictionary of client device
 * data.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

namespace FenroLin {
	public class AnalyticsUtility {

		/// cached client data.
		private static Dictionary<string, object> clientData;

		/// id for most recent session.
		private static string sessionIDRoot = "analytics/session/last-id/";

		/// time session begin.
		private static string sessionStartRoot = "analytics/session/start/";

		/// time session end.
		private static string sessionEndRoot = "analytics/session/end/";

		/// On-minimized time for the session.
		private static string onMinimizedTimeRoot = "analytics/session/time-minimized/";

		/// retrieve installation id
		public static string GetInstallationID() {
			// An absent key returns the empty default, which triggers generation of a new ID;
			// saving it makes every later call return the same value.
			string installID = PlayerPrefs.GetString("UUID", string.Empty);
			if (installID == null || installID.Length <= 0) {
				installID = UUIDGenerator.Generate();
				PlayerPrefs.SetString("UUID", installID);
			}
			return installID;
		}

		/// generate random id
		public static string GenerateUniqueID() {
			return UUIDGenerator.Generate();
		}

		/// get current time in a UNIX/POSIX format
		public static long GetUNIXTime() {
			// Subtracts the tick count of 1970-01-01 from the current UTC ticks, and the long cast
			// drops fractional seconds, so 12.9 s past the epoch yields 12.
			TimeSpan span = new System.TimeSpan(new System.DateTime(1970, 1, 1).Ticks);
			TimeSpan currentSpan = new System.TimeSpan(DateTime.UtcNow.Ticks) - span;
			long utcTime = (long)(currentSpan.TotalSeconds);
			return utcTime;
		}

		/// <summary>
		/// Maps a server to the payload key for the event's unique ID: V2 uses "event_uid", while
		/// V1 and any other value fall back to "event_uuid".
		/// </summary>
		public static string ResolveEventUUIDKey(AnalyticsConfigData.Server server) {
			string eventUUIDKey = string.Empty;
			switch(server) {
				case AnalyticsConfigData.Server.AnalyticsV1:
					eventUUIDKey = "event_uuid";
					break;
				case AnalyticsConfigData.Server.AnalyticsV2:
					eventUUIDKey = "event_uid";
					break;
				default:
					eventUUIDKey = "event_uuid";
					break;
			}
			return eventUUIDKey;
		}

		// read session start time from memory
		public static long GetSessionStart(string sessionID) { 
			// A missing key yields "-1", which parses to the not-stored sentinel; long.Parse
			// throws if the stored text is not a number.
			string sessionStart = PlayerPrefs.GetString(sessionStartRoot + sessionID, "-1"); 
			return long.Parse (sessionStart); 
		}

		// store session start time
		public static void SetSessionStart(string sessionID, long sessionStart = -1) {
			// A default or explicit -1 stores the current Unix time, so the sentinel itself can
			// never be written through this setter.
			string sessionStartStr = sessionStart == -1 ? GetUNIXTime().ToString() : sessionStart.ToString();
			PlayerPrefs.SetString(sessionStartRoot + sessionID, sessionStartStr);
		}
		
		// read session end time from memory
		public static long GetSessionEnd(string sessionID) { 
			string sessionEnd = PlayerPrefs.GetString(sessionEndRoot + sessionID, "-1"); 
			return long.Parse (sessionEnd); 
		}
		
		// store session end time
		public static void SetSessionEnd(string sessionID, long sessionEnd = -1) {
			// Same convention as the start setter: -1 stamps the current time.
			string sessionEndStr = sessionEnd == -1 ? GetUNIXTime().ToString() : sessionEnd.ToString();
			PlayerPrefs.SetString(sessionEndRoot + sessionID, sessionEndStr); 
		}

		// read previous session id
		public static string GetLastSessionID() { return PlayerPrefs.GetString(sessionIDRoot, null); }
		
		// store previous session id
		public static void SetLastSessionID(string id) { PlayerPrefs.SetString(sessionIDRoot, id); }
		
		// read on-minimized time of the session
		public static long GetOnMinimizedTime(string sessionID) { 
			string onMinimizedTimeStr = PlayerPrefs.GetString(onMinimizedTimeRoot + sessionID, "-1"); 
			return long.Parse (onMinimizedTimeStr); 
		}
		
		// store on-minimized time
		public static void SetOnMinimizedTime(string sessionID, long timeOnMinimized = -1) {
			// -1 stamps the current time, as in the other setters.
			string onMinimizedTimeStr = timeOnMinimized == -1 ? GetUNIXTime().ToString() : timeOnMinimized.ToString();
			PlayerPrefs.SetString(onMinimizedTimeRoot + sessionID, onMinimizedTimeStr); 
		}

		/// <summary>
		/// Removes only the three per-session time keys and leaves the last-session-ID key, so
		/// GetSessionEnd for that ID afterwards returns -1.
		/// </summary>
		public static void Delete (string sessionID) {
			PlayerPrefs.DeleteKey(sessionStartRoot + sessionID);
			PlayerPrefs.DeleteKey(sessionEndRoot + sessionID);
			PlayerPrefs.DeleteKey(onMinimizedTimeRoot + sessionID);
		}


		/// calculate elapsed time from prev session
		public static long CalculateElapsedTimeFromPrevSession(long currentSessionStartTime) {
			string id = GetLastSessionID();
			// A null or empty last ID and a missing end time both lead to -1. Example: current
			// start 1000 and previous end 940 give 60 seconds.
			long sessionEnd = string.IsNullOrEmpty(id) ? -1 : GetSessionEnd(id);
			if(sessionEnd == -1) {
				if(Debug.isDebugBuild) Debug.LogWarning("AnalyticsUtility.CalculateElapsedTimeBetweenSessions | No end time defined for previous session with id '" + id + "'");
				return -1;
			}
			return currentSessionStartTime - sessionEnd;
		}

		/// calculate elapsed time within session
		public static long CalculateSessionDuration (string sessionID) {
			long sessionStart = GetSessionStart(sessionID);
			long sessionEnd = GetSessionEnd(sessionID);
			// Missing data returns 0 rather than -1. Example: start 100 and end 250 give 150.
			if(sessionStart == -1 || sessionEnd == -1) {
				if(Debug.isDebugBuild) Debug.LogWarning("AnalyticsUtility.GetSessionLength | No start or end time defined for session with id '" + sessionID + "'. (start:" + sessionStart + ", end:" + sessionEnd);
				return 0;
			}
			
			return sessionEnd - sessionStart;
		}

		/// calculate UTC of the client
		public static int GetUTCOffsetHours() {
			System.TimeZone zone = System.TimeZone.CurrentTimeZone;
			// Returns only the whole-hour part of the offset, so a +05:30 zone yields 5. Using
			// DateTime.Now makes the result follow the current daylight-saving state.
			return zone.GetUtcOffset(DateTime.Now).Hours;
		}

		public static T GenerateEvent<T>(string eventName, AnalyticsData data, Dictionary<string, object> customParams) where T : AnalyticEvent {
			// T needs a public constructor taking (string, AnalyticsData, Dictionary) in that
			// order, or Activator throws.
			return (T)Activator.CreateInstance(typeof(T), new System.Object[] { eventName, data, customParams });
		}
 	
		public static PLAnalytics.Response BuildResponse (string rawData) {

			PLAnalytics.Response response = null;
			
			// Null or empty input, and any deserialization exception, both produce a null
			// response; the exception is logged only in debug builds.
			if( !string.IsNullOrEmpty(rawData) ) {
				try {
					response = Deserialize<PLAnalytics.Response>(rawData);
				} catch (Exception e) {
					if(Debug.isDebugBuild) Debug.LogWarning("AnalyticsUtility.BuildResponse | Something went wrong deserializing \"" + rawData + "\"Exception: " + e);
				}
			}

			return response;
		}

		/// load stored analytics data for the given server
		public static AnalyticsData LoadAnalyticsData(AnalyticsData data, AnalyticsConfigData.Server server) {
			// Loads into the same instance that was passed in and returns it; for an unrecognized
			// server nothing is loaded.
			AnalyticsData analyticsData = data;
			switch(server) {
				case AnalyticsConfigData.Server.AnalyticsV1:
					analyticsData.Load<AnalyticEventLegacy>();
					break;
				case AnalyticsConfigData.Server.AnalyticsV2:
					analyticsData.Load<AnalyticEventV2>();
					break;
				default:
					break;
			}
			return analyticsData;
		}

		public static AnalyticEvent CreateEvent(string eventName, AnalyticsData data, AnalyticsConfigData.Server server, Dictionary<string, object> customParameters = null) {
			AnalyticEvent analyticEvent = null;
			return analyticEvent;
		}

		/// client device information
		public static Dictionary<string, object> GetClientData() {
			// Built on the first call and kept in a static field, so every caller shares and can
			// modify one dictionary.
			if(clientData == null) {
				clientData = new Dictionary<string, object>();
				clientData.Add("language", null);
				clientData.Add("device_model", SystemInfo.deviceModel);
				clientData.Add("device_os", SystemInfo.operatingSystem);
				clientData.Add("device_type", SystemInfo.deviceType);
				clientData.Add("operator", null);
			}
			return clientData;
		}

		private static T Deserialize<T>(string dataString) {
			// Uses the shared reader settings so that "__type" hints match what the writer
			// settings emit.
			JsonReaderSettings settings = JsonSettings.readerSettings;
			JsonReader reader = new JsonReader(dataString, settings);
			return reader.Deserialize<T>();
		}

		internal class JsonSettings {

			/// <summary>
			/// Produces compact JSON with type hints under "__type", and writes DateTime values as
			/// their culture-dependent ToString text.
			/// </summary>
			public static readonly JsonWriterSettings writerSettings = new JsonWriterSettings() {
				TypeHintName = "__type",
				PrettyPrint = false,
				DateTimeSerializer = new WriteDelegate<DateTime>(DateTimeWriter)
			};

			public static readonly JsonReaderSettings readerSettings = new JsonReaderSettings() {
				TypeHintName = "__type"
			};

			private static void DateTimeWriter(JsonWriter writer, DateTime data) {
				writer.Write(data.ToString());
			}
		}
	}
}
