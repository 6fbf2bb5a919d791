// The start: does the engine's part (data folder, server stand-in, first scene, frames) and reads commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        const string Help =
            "commands:\n" +
            "  run [N]                  run N frames (default 60; 60 frames = 1 s of game time)\n" +
            "  until SCENE [N]          run frames until SCENE is loaded (at most N, default 1200)\n" +
            "  click NAME [METHOD [ARG]]\n" +
            "                           click the active object NAME (or a path ending in NAME; quote a name\n" +
            "                           with spaces: \"Main Camera\"); with METHOD,\n" +
            "                           call that method on the object or its nearest parent that has it,\n" +
            "                           with ARG as its one argument (e.g. click GetGold OnBuyClicked 0)\n" +
            "  tap X Y                  press and release at screen pixel X,Y (0,0 = bottom left)\n" +
            "  drag X1 Y1 X2 Y2 [N]     press at X1,Y1, move to X2,Y2 over N frames (default 6), release\n" +
            "  screen [TEXT]            print the active objects (with their texts and, for board pieces,\n" +
            "                           their screen position); with TEXT, only lines containing it\n" +
            "  load SCENE               load the scene SCENE (e.g. VirtualPlayer, the play-testing scene)\n" +
            "  pause on|off             pause or resume the application (OnApplicationPause, OnApplicationFocus)\n" +
            "  log on|off               show or hide the game's info log lines (errors always show)\n" +
            "  quit";

        static bool verbose;

        public static int Main(string[] args)
        {
            verbose = args.Contains("--verbose");
            string save = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
            int at = Array.IndexOf(args, "--save");
            if (at >= 0 && at + 1 < args.Length) save = args[at + 1];
            if (string.IsNullOrEmpty(save)) save = Path.Combine(Directory.GetCurrentDirectory(), "save");
            Directory.CreateDirectory(save);

            // The server stand-in, and the setting that points the game at it, before any game code runs.
            var server = new GameServer.Server(0).Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);

            EngineHost.LogSink = (type, text) =>
            {
                if (verbose || type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
                    Console.Error.WriteLine("[" + type + "] " + text);
            };
            EngineHost.PersistentDataPath = save;
            int seedAt = Array.IndexOf(args, "--seed");
            if (seedAt >= 0 && seedAt + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[seedAt + 1]));
            Scenes.Register();

            Console.WriteLine("save folder: " + save + "; server: " + server.BaseUrl);
            EngineHost.LoadScene("StartLoadingScreen");
            // Boot: run until the map or a level is up (or 30 s of game time have passed), then 5 s more, so that
            // a level's board has moved in.
            Scenes.RunUntil(() => EngineHost.CurrentScene == "AdventureMap_BC2" || EngineHost.CurrentScene == "GameScene", 1800);
            Scenes.Run(300);
            Console.WriteLine("scene: " + EngineHost.CurrentScene + " (type 'help' for commands)");

            try
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (!Command(line.Trim())) break;
                    if (EngineHost.QuitRequested) break;
                }
            }
            finally
            {
                EngineHost.Quit();
                server.Stop();
            }
            return 0;
        }

        internal static bool Command(string line)
        {
            if (line.Length == 0 || line.StartsWith("#")) return true;
            var w = Words(line);
            try
            {
                switch (w[0].ToLowerInvariant())
                {
                    case "quit":
                    case "exit":
                        return false;
                    case "help":
                        Console.WriteLine(Help);
                        break;
                    case "run":
                        Scenes.Run(w.Length > 1 ? int.Parse(w[1]) : 60);
                        Console.WriteLine("scene: " + EngineHost.CurrentScene + ", frame " + EngineHost.FrameCount);
                        break;
                    case "until":
                        bool reached = Scenes.RunUntil(() => EngineHost.CurrentScene == w[1], w.Length > 2 ? int.Parse(w[2]) : 1200);
                        Console.WriteLine((reached ? "scene: " : "not reached; scene: ") + EngineHost.CurrentScene);
                        break;
                    case "click":
                        Console.WriteLine(Commands.Click(w[1], w.Length > 2 ? w[2] : null, w.Length > 3 ? w[3] : null));
                        Scenes.Run(2);
                        break;
                    case "tap":
                        Commands.Tap(F(w[1]), F(w[2]));
                        Console.WriteLine("tapped " + w[1] + "," + w[2]);
                        break;
                    case "drag":
                        Commands.Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4]), w.Length > 5 ? int.Parse(w[5]) : 6);
                        Console.WriteLine("dragged " + w[1] + "," + w[2] + " -> " + w[3] + "," + w[4]);
                        break;
                    case "screen":
                        Commands.PrintScreen(w.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : null);
                        break;
                    case "load":
                        EngineHost.LoadScene(w[1]);
                        Console.WriteLine("scene: " + EngineHost.CurrentScene);
                        break;
                    case "pause":
                        EngineHost.Pause(w[1] == "on");
                        Console.WriteLine(w[1] == "on" ? "paused" : "resumed");
                        break;
                    case "log":
                        verbose = w.Length > 1 && w[1] == "on";
                        break;
                    default:
                        Console.WriteLine("unknown command; type 'help'");
                        break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
            {
                Console.WriteLine("bad arguments; type 'help'");
            }
            return true;
        }

        // Words split at spaces; "a name with spaces" in double quotes is one word.
        static string[] Words(string line)
        {
            return System.Text.RegularExpressions.Regex.Matches(line, "\"([^\"]*)\"|(\\S+)")
                .Cast<System.Text.RegularExpressions.Match>()
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
        }

        static float F(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }
    }
}
