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

        // The chapter gate passed and the given level won (the next one open), as a returning player's progress.
        public static void WonPastTheGate(int level)
        {
            PlayerProfile.GetInstance().SetNodeUnlocked(10001, true);
            PlayerProfile.GetInstance().SelectedLevel = level;
            PlayerProfile.GetInstance().UnlockNextlevel();
        }

        public static void ReloadMap()
        {
            EngineHost.LoadScene("AdventureMap_BC2");
            EngineHost.RunFrames(240);
        }


        public static T Screen<T>(string id) where T : class
        {
            return uGUIScreenManager.GetInstance().GetLoadedScreenInstance(id) as T;
        }

        public static bool Unlocked(int nodeId)
        {
            return UserProgressHandler.GetInstance().Controller.IsNodeUnlocked(nodeId);
        }

    }
}
