/*
 * An analytics event made from its name, the ids in AnalyticsData and custom parameters. Its
 * details are what is posted; the key of the event id depends on the server version.
 */
using System.Collections.Generic;

namespace FenroLin
{
	public class AnalyticEvent : IAnalyticEvent
	{
		protected Dictionary<string, object> details;

		public AnalyticEvent(string eventName, AnalyticsData data, Dictionary<string, object> customParams)
		{
			details = new Dictionary<string, object>();
			details[EventIDKey] = AnalyticsUtility.GenerateUniqueID();
			details["event_name"] = eventName;
			details["install_uuid"] = data.installID;
			details["session_uuid"] = data.sessionID;
			details["app_id"] = data.appID;
			details["app_env"] = data.appEnvironment;
			details["app_version"] = data.appVersion;
			details["device_uuid"] = data.deviceID;
			details["user_id"] = data.userID;
			details["timestamp"] = AnalyticsUtility.GetUNIXTime();
			details["extra"] = customParams ?? new Dictionary<string, object>();
		}

		// Rebuilds a cached event from its details.
		public AnalyticEvent(Dictionary<string, object> details)
		{
			this.details = details;
		}

		protected virtual string EventIDKey
		{
			get { return AnalyticsUtility.ResolveEventUUIDKey(AnalyticsConfigData.Server.AnalyticsV1); }
		}

		public string GetID()
		{
			object id;
			return details.TryGetValue(EventIDKey, out id) && id != null ? id.ToString() : null;
		}

		public Dictionary<string, object> GetDetails()
		{
			return details;
		}

		public bool Compare(IAnalyticEvent e)
		{
			return e != null && e.GetID() == GetID();
		}
	}
}
