// Stand-in for the Unity engine: Application, played as the editor's play mode (paths, platform, scene loading, log callback).
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string persistentPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;

        public static bool isEditor { get { return true; } }

        public static bool isPlaying { get { return true; } }

        public static bool isWebPlayer { get { return false; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }

        public static int targetFrameRate { get; set; }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static bool HasProLicense() { return false; }

        // The editor's <project>/Assets. The project sits in the persistent folder, its Assets linked to the data
        // beside this program, so what the editor keeps beside the project (Assets/../../Documents) is in the save folder.
        // A link left by another program's folder (another build on the same save folder) is pointed at this one.
        public static string dataPath
        {
            get
            {
                string data = AppContext.BaseDirectory.TrimEnd('/', '\\');
                string assets = Path.Combine(persistentPath, "Project", "Assets");
                var link = new DirectoryInfo(assets);
                if (link.LinkTarget != data)
                {
                    try
                    {
                        if (link.Exists || link.LinkTarget != null) link.Delete();
                        Directory.CreateDirectory(Path.GetDirectoryName(assets));
                        Directory.CreateSymbolicLink(assets, data);
                    }
                    catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                    {
                        return data;
                    }
                }
                return assets;
            }
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
        }

        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

        // Opening a page is left to the host: it is only logged.
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit() { Engine.quitRequested = true; }

        // Scenes -----------------------------------------------------------------------------
        public static string loadedLevelName { get { return Engine.loadedSceneName; } }

        public static void LoadLevel(string name) { Engine.RequestSceneLoad(name, false); }

        public static void LoadLevelAdditive(string name) { Engine.RequestSceneLoad(name, true); }

        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestSceneLoad(name, false); }

        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestSceneLoad(name, true); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }
}
