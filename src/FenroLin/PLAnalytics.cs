/*
 * The analytics backend's reply to a post: one result per event, each saying whether the event
 * was valid and carrying the event it refers to.
 */
using System.Collections.Generic;

namespace FenroLin
{
	public class PLAnalytics
	{
		public class Response
		{
			public Dictionary<string, object>[] results;
		}
	}
}
