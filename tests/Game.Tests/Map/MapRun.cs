using System;
using System.Linq;
using UnityEngine;

namespace Game.Tests
{
    // Starts for the map tests: a returning player, the next run of the game, and what is on screen.
    static class MapRun
    {
        // The map's tutorials as done, for a player past them (a tutorial takes every tap for itself).
        public static void SkipMapTutorials()
        {
            TutorialPool.Instance.ForEachMapTutorial(t => PlayerProfile.GetInstance().SetTutorialComplete(t.id));
        }

        public static void ReloadMap()
        {
            EngineHost.LoadScene("AdventureMap_BC2");
            EngineHost.RunFrames(240);
        }

        public static bool IsActive(string path)
        {
            return EngineHost.ActiveObjects().Any(g => EngineHost.PathOf(g).EndsWith(path));
        }

        public static T Screen<T>(string id) where T : class
        {
            return uGUIScreenManager.GetInstance().GetLoadedScreenInstance(id) as T;
        }

        public static bool Unlocked(int nodeId)
        {
            return UserProgressHandler.GetInstance().Controller.IsNodeUnlocked(nodeId);
        }

        // Clicks as the host does and lets the frames after it run.
        public static void Click(string name, string method, int frames = 60)
        {
            string said = Host.Commands.Click(name, method);
            if (!said.StartsWith("called") && !said.StartsWith("clicked")) throw new InvalidOperationException(said);
            EngineHost.RunFrames(frames);
        }
    }
}
