using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// The engine stand-in and the game's singletons are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Starts the game as host/ does: one server stand-in for the whole run (the game reads its address once),
    // a fresh save folder and a fresh engine for each test that asks.
    public static class GameRun
    {
        static GameServer.Server server;

        public static string ServerUrl { get { StartServer(); return server.BaseUrl; } }

        // The server stand-in of the run, to read what it was sent.
        public static GameServer.Server Server { get { StartServer(); return server; } }

        // The static fields (singletons, caches, events) of the game and of the plugins' stand-ins (e.g. HOTween's running
        // tweens, whose callbacks would reach the last test's objects) back at their first values, as in a new process.
        public static void ForgetStatics()
        {
            foreach (Type t in typeof(PlayerProfile).Assembly.GetTypes().Concat(typeof(Holoville.HOTween.HOTween).Assembly.GetTypes()))
            {
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
                if (t.TypeInitializer != null) RunTypeInitializerAgain(t);
            }
        }

        // Reflection runs a type initializer only once per process; a call from emitted code runs it again.
        static void RunTypeInitializerAgain(Type t)
        {
            var method = new DynamicMethod("again_" + t.Name, typeof(void), Type.EmptyTypes, t.Module, true);
            ILGenerator il = method.GetILGenerator();
            il.Emit(OpCodes.Call, t.TypeInitializer);
            il.Emit(OpCodes.Ret);
            method.Invoke(null, null);
        }

        static void StartServer()
        {
            if (server != null) return;
            server = new GameServer.Server(0).Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
        }

        // A fresh engine with an empty save folder (a new player); returns the folder.
        public static string Fresh(string saveFolder = null)
        {
            StartServer();
            EngineHost.Reset();
            ForgetStatics();
            EngineHost.LogSink = (type, text) => { };
            if (saveFolder == null)
            {
                saveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(saveFolder);
            }
            EngineHost.PersistentDataPath = saveFolder;
            Host.Scenes.Register();
            return saveFolder;
        }

        // Boots from the first scene until the map or a level is up, as the start does, and until the device login and
        // the data center's first pull have answered, as they have in a player's session: a new player plays on while the
        // login is out, and a save made before it answers is the offline account's, which the next start's login replaces
        // with the account's own (empty) save.
        public static string Boot(string saveFolder = null)
        {
            string folder = Fresh(saveFolder);
            EngineHost.LoadScene("StartLoadingScreen");
            EngineHost.RunUntil(() => EngineHost.CurrentScene == "AdventureMap_BC2" || EngineHost.CurrentScene == "GameScene", 1800);
            EngineHost.RunUntil(() => NorneRel.Services.GetService<NorneRel.Data.IDataCenter>().GetRevision() != -1, 1800);
            EngineHost.RunFrames(120);
            return folder;
        }

        // A new player reaches lastLevel (and whatever more does), saves, and starts the game again on the same save
        // folder: a returning player on the map. Returns the folder.
        public static string Returning(int lastLevel, Action more = null)
        {
            string folder = Boot();
            for (int level = 2; level <= lastLevel; level++) PlayerProfile.GetInstance().UnlockLevel(level);
            if (more != null) more();
            PlayerProfile.GetInstance().Save();
            EngineHost.RunFrames(30);
            return Boot(folder);
        }

        // Clicks as the host does (the method the inspector would have wired) and lets the frames after it run.
        public static void Click(string name, string method, int frames = 60)
        {
            string said = Host.Commands.Click(name, method);
            if (!said.StartsWith("called") && !said.StartsWith("clicked")) throw new InvalidOperationException(said);
            EngineHost.RunFrames(frames);
        }

        // The log lines (the game's and the engine's) written while act runs.
        public static System.Collections.Generic.List<string> CaptureLog(Action act)
        {
            var lines = new System.Collections.Generic.List<string>();
            var was = EngineHost.LogSink;
            EngineHost.LogSink = (type, text) => lines.Add(text);
            try { act(); } finally { EngineHost.LogSink = was; }
            return lines;
        }

        // The texts shown on screen, in hierarchy order.
        public static string[] ScreenTexts()
        {
            return EngineHost.Screen().SelectMany(i => i.Texts).Where(s => s.Length > 0).ToArray();
        }

        public static bool IsActive(string path)
        {
            return EngineHost.ActiveObjects().Any(g => EngineHost.PathOf(g).EndsWith(path));
        }
    }
}
