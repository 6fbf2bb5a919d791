/*
 * Contract for an analytics event that has an ID, a map of details and a comparison.
 */
using System.Collections.Generic;

namespace FenroLin
{
	public interface IAnalyticEvent
	{
		string GetID ();
		Dictionary<string, object> GetDetails ();
		bool Compare (IAnalyticEvent e);
	}
}
