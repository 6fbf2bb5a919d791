/*
 * Settings shared by the analytics code: which analytics server version events are written for.
 */
namespace FenroLin
{
	public class AnalyticsConfigData
	{
		public enum Server
		{
			AnalyticsV1,
			AnalyticsV2
		}
	}
}
