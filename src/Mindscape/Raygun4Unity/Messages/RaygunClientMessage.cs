/*
 * Carries the reporting client's name, version and URL as settable strings whose defaults the
 * constructor fills in.
 */
using System;

namespace Mindscape.Raygun4Unity.Messages
{
	/// <remarks>
	/// http://raygun.io/raygun-providers/rest-json-api
	/// </remarks>
	public class RaygunClientMessage
	{	
		public RaygunClientMessage()
		{
			Name = "Raygun4Unity";
			Version = "0.2.0.0";
			ClientUrl = "https://github.com/MindscapeHQ/raygun4unity";
		}

		public string Name { get; set; }
		public string Version { get; set; }
		public string ClientUrl { get; set; }
	}
}
