using System;
using System.IO;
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
            EngineHost.LogSink = (type, text) => { };
            if (saveFolder == null)
            {
                // In the editor the game keeps its save files beside the project (FileManager), not in persistentDataPath.
                string editorSaves = Path.GetFullPath(Path.Combine(Application.dataPath, "..", "..", "Documents"));
                if (Directory.Exists(editorSaves)) Directory.Delete(editorSaves, true);
                saveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(saveFolder);
            }
            EngineHost.PersistentDataPath = saveFolder;
            Host.Scenes.Register();
            return saveFolder;
        }

        // Boots from the first scene until the map or a level is up, as the start does.
        public static string Boot(string saveFolder = null)
        {
            string folder = Fresh(saveFolder);
            EngineHost.LoadScene("StartLoadingScreen");
            EngineHost.RunUntil(() => EngineHost.CurrentScene == "AdventureMap_BC2" || EngineHost.CurrentScene == "GameScene", 1800);
            EngineHost.RunFrames(120);
            return folder;
        }
    }
}
