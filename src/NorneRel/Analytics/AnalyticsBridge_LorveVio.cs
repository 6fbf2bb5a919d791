/*
 * Implements the IAnalyticsBridge interface so it can be plugged in wherever that interface is
 * expected. Both EndTimedEvent overloads ignore their event name and parameters and only emit a
 * warning.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NorneRel.Analytics
{
	public class AnalyticsBridge_LorveVio : IAnalyticsBridge 
	{
		private IBackendHandler backendHandler;

		public AnalyticsBridge_LorveVio(string applicationID, string applicationEnvironment, string applicationVersion, bool debugMode=false)
		{
			
		}
		
		public void StartSession()
		{
			
		}
		
		public void EndSession()
		{
			
		}
		
		public void LogEvent(string eventName, bool isTimed)
		{
			
		}
		
		public void LogEventWithParameters(string eventName, Dictionary<string, string> customParameters, bool isTimed, bool isDynamic=false)
		{
			
		}

		public void EndTimedEvent(string eventName)
		{
			// Debug.isDebugBuild is true in the editor and in development builds, so release
			// players stay silent on this call.
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning("'endTimedEvent' not implemented for Ixrarex Analytics");
			}
		}

		public void EndTimedEvent(string eventName, Dictionary<string,string> parameters)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning("'endTimedEvent' not implemented for Ixrarex Analytics");
			}
		}
	}
}
