using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Writes the game's economy events (structures, pets, gold, pearls) to the log in debug builds, so
/// they can be checked while playing.
/// </summary>
public static class DCAnalyticsEventLogger
{
	public static void LogAnalyticsEvent(string eventName, Dictionary<string, string> parameters)
	{
		if (!Debug.isDebugBuild)
		{
			return;
		}

		StringBuilder sb = new StringBuilder("Analytics event " + eventName);
		if (parameters != null)
		{
			foreach (KeyValuePair<string, string> parameter in parameters)
			{
				sb.Append(" ").Append(parameter.Key).Append("=").Append(parameter.Value);
			}
		}
		Debug.Log(sb.ToString());
	}
}
