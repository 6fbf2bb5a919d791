/*
 * An analytics event for the first analytics server, whose event id key is "event_uuid".
 */
using System.Collections.Generic;

namespace FenroLin
{
	public class AnalyticEventLegacy : AnalyticEvent
	{
		public AnalyticEventLegacy(string eventName, AnalyticsData data, Dictionary<string, object> customParams)
			: base(eventName, data, customParams)
		{
		}

		public AnalyticEventLegacy(Dictionary<string, object> details) : base(details)
		{
		}
	}
}
