/*
 * An analytics event for the second analytics server, whose event id key is "event_uid".
 */
using System.Collections.Generic;

namespace FenroLin
{
	public class AnalyticEventV2 : AnalyticEvent
	{
		public AnalyticEventV2(string eventName, AnalyticsData data, Dictionary<string, object> customParams)
			: base(eventName, data, customParams)
		{
		}

		public AnalyticEventV2(Dictionary<string, object> details) : base(details)
		{
		}

		protected override string EventIDKey
		{
			get { return AnalyticsUtility.ResolveEventUUIDKey(AnalyticsConfigData.Server.AnalyticsV2); }
		}
	}
}
