// Stand-in for the Unity engine: the host's handle on the engine (the game never calls it) —
// scenes, frames, input, the screen's contents, paths and the log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Log ----------------------------------------------------------------------------------
        // Where log lines go; by default to standard error.
        public static Action<LogType, string> LogSink = (type, text) => Console.Error.WriteLine("[" + type + "] " + text);

        static readonly object logLock = new object();

        internal static void WriteLog(LogType type, string text)
        {
            lock (logLock)
            {
                var sink = LogSink;
                if (sink != null) sink(type, text);
            }
        }

        // Paths -------------------------------------------------------------------------------------
        public static string PersistentDataPath
        {
            get { return Application.persistentPath; }
            set { Application.persistentPath = value; }
        }

        // Scenes -------------------------------------------------------------------------------
        // Registers how to build a scene: the builder makes its root objects and scripts (Awake waits until
        // it returns, then unassigned serialized references are wired).
        public static void RegisterScene(string name, Action build)
        {
            if (!Engine.sceneOrder.Contains(name)) Engine.sceneOrder.Add(name);
            Engine.sceneBuilders[name] = build;
        }

        // Loads a scene now (as the first scene is loaded when the game starts).
        public static void LoadScene(string name)
        {
            Engine.LoadSceneNow(name, false);
        }

        public static string CurrentScene { get { return Engine.loadedSceneName; } }

        // Frames -------------------------------------------------------------------------------
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Engine.RunFrame();
        }

        // Runs frames until the condition holds (checked before each frame); false if maxFrames ran out first.
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Engine.RunFrame();
            }
            return condition();
        }

        // Application.Quit was called (the editor's play mode goes on; the host may stop).
        public static bool QuitRequested { get { return Engine.quitRequested; } }

        public static int FrameCount { get { return Time.frameCount; } }

        // Sends OnApplicationPause / OnApplicationFocus / OnApplicationQuit to the scene's scripts.
        public static void Pause(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", paused);
            Engine.Broadcast("OnApplicationFocus", !paused);
        }

        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit", null);
        }

        // Destroys everything and starts time again (a fresh start in the same process: no log callback yet).
        public static void Reset()
        {
            Engine.ResetAll();
            Application.logCallback = null;
            Input.currentTouches = new Touch[0];
            Input.EndFrame();
        }

        // Input: the editor's mouse, for the next frame (a press or release lasts one frame) ----
        public static void MouseDown(Vector2 position)
        {
            Input.mousePos = new Vector3(position.x, position.y, 0f);
            Input.mouseHeld[0] = true;
            Input.mouseDown[0] = true;
        }

        public static void MouseMove(Vector2 position)
        {
            Input.mousePos = new Vector3(position.x, position.y, 0f);
        }

        public static void MouseUp(Vector2 position)
        {
            Input.mousePos = new Vector3(position.x, position.y, 0f);
            Input.mouseHeld[0] = false;
            Input.mouseUp[0] = true;
        }

        // The screen ---------------------------------------------------------------------------
        public static GameObject[] ActiveObjects()
        {
            return Engine.SceneObjects().Where(g => g.activeInHierarchy).ToArray();
        }

        // The path of an object in the hierarchy ("Root/Panel/Button").
        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (Transform t = go.transform; !ReferenceEquals(t, null); t = t.parentTransform) parts.Add(t.owner.name);
            parts.Reverse();
            return string.Join("/", parts);
        }

        // The text a component shows: a public string "text" property or field (UI Text, NGUI labels, TextMesh...).
        public static string TextOf(Component c)
        {
            if (c == null) return null;
            var b = c as Behaviour;
            if (!ReferenceEquals(b, null) && !b.enabledFlag) return null;
            var type = c.GetType();
            var p = type.GetProperty("text", BindingFlags.Instance | BindingFlags.Public, null, typeof(string), Type.EmptyTypes, null);
            if (p != null && p.CanRead)
            {
                try { return (string)p.GetValue(c); }
                catch (TargetInvocationException) { return null; }
            }
            var f = type.GetField("text", BindingFlags.Instance | BindingFlags.Public);
            if (f != null && f.FieldType == typeof(string)) return (string)f.GetValue(c);
            return null;
        }

        // What is on screen: every active object with the texts of its labels.
        public static List<ScreenItem> Screen()
        {
            var items = new List<ScreenItem>();
            foreach (var go in ActiveObjects())
            {
                var texts = go.components.Select(TextOf).Where(s => s != null).ToArray();
                items.Add(new ScreenItem(go, PathOf(go), texts));
            }
            return items;
        }

        public sealed class ScreenItem
        {
            public ScreenItem(GameObject obj, string path, string[] texts)
            {
                Object = obj;
                Path = path;
                Texts = texts;
            }

            public GameObject Object { get; private set; }
            public string Path { get; private set; }
            public string[] Texts { get; private set; }

            public override string ToString()
            {
                return Texts.Length == 0 ? Path : Path + ": " + string.Join(" | ", Texts);
            }
        }
    }
}
