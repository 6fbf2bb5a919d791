using System.Collections.Generic;

/// <summary>
/// Hands every analytics event to each registered analytics bridge. A bridge's session starts when
/// it is added.
/// </summary>
public class AnalyticsCenter
{
	private static AnalyticsCenter instance;

	private List<IAnalyticsBridge> bridges = new List<IAnalyticsBridge>();

	public static AnalyticsCenter getInstance()
	{
		if (instance == null)
		{
			instance = new AnalyticsCenter();
		}
		return instance;
	}

	public void addAnalyticsBridge(IAnalyticsBridge bridge)
	{
		if (bridge == null || bridges.Contains(bridge))
		{
			return;
		}
		bridges.Add(bridge);
		bridge.startSession();
	}

	public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed = false, bool isDynamic = false)
	{
		for (int i = 0; i < bridges.Count; i++)
		{
			bridges[i].logEventWithParameters(eventName, parameters, isTimed, isDynamic);
		}
	}
}
