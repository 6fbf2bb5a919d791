// Stand-in for Raygun4Unity (Mindscape.Raygun4Unity): the crash-report client. Reports are logged, never sent.
using UnityEngine;

namespace Mindscape.Raygun4Unity
{
    public class RaygunClient
    {
        public RaygunClient(string apiKey)
        {
        }

        public string ApplicationVersion { get; set; }

        public void Send(string message, string stackTrace)
        {
            Debug.Log("[Raygun stand-in] crash report (" + ApplicationVersion + "): " + message + "\n" + stackTrace);
        }
    }
}
