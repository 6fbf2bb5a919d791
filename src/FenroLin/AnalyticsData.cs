/*
 * The ids an analytics event is stamped with (install, session, app, environment, version,
 * device, user) and the events waiting to be posted, cached in PlayerPrefs by event type.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

namespace FenroLin
{
	public class AnalyticsData
	{
		private const string CacheKeyRoot = "analytics/events/";

		public string installID;
		public string sessionID;
		public string appID;
		public string appEnvironment;
		public string appVersion;
		public string deviceID;
		public string userID;

		public List<AnalyticEvent> pendingEvents = new List<AnalyticEvent>();

		public void Load<T>() where T : AnalyticEvent
		{
			string cached = PlayerPrefs.GetString(CacheKeyRoot + typeof(T).Name, string.Empty);
			if (string.IsNullOrEmpty(cached))
			{
				return;
			}

			try
			{
				Dictionary<string, object>[] events = JsonReader.Deserialize<Dictionary<string, object>[]>(cached);
				for (int i = 0; events != null && i < events.Length; i++)
				{
					T analyticEvent = (T)Activator.CreateInstance(typeof(T), new object[] { events[i] });
					if (!pendingEvents.Exists(e => e.Compare(analyticEvent)))
					{
						pendingEvents.Add(analyticEvent);
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("AnalyticsData.Load | cached events could not be read: " + e.Message);
			}
		}
	}
}
