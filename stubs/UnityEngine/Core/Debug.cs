// Stand-in for the Unity engine: Debug, the log (written to standard error and handed to the registered log callback).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write(LogType.Log, message); }

        public static void Log(object message, Object context) { Write(LogType.Log, message); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }

        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }

        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogError(object message, Object context) { Write(LogType.Error, message); }

        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }

        // Pausing the editor: nothing to pause here.
        public static void Break() { }

        internal static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string trace = type == LogType.Exception && message is Exception ? ((Exception)message).StackTrace ?? "" : "";
            EngineHost.WriteLog(type, text);
            var callback = Application.logCallback;
            if (callback != null)
            {
                try { callback(text, trace, type); }
                catch (Exception e) { EngineHost.WriteLog(LogType.Exception, e.ToString()); }
            }
        }
    }
}
