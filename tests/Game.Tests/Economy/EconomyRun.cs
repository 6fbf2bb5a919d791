using System;
using System.Reflection;
using UnityEngine;

namespace Game.Tests
{
    // Starts the economy tests: a player on the map, in a process whose game statics are as a new process has them.
    static class EconomyRun
    {
        // A new player boots (level 1), reaches lastLevel, and starts the game again: the map of a returning player.
        public static string BootOnMap(int lastLevel = 4)
        {
            string folder = GameRun.Boot();
            for (int i = 2; i <= lastLevel; i++) PlayerProfile.GetInstance().UnlockLevel(i);
            PlayerProfile.GetInstance().Save();
            EngineHost.RunFrames(30);
            GameRun.Boot(folder);
            return folder;
        }

        // This player's account on the server stand-in.
        public static GameServer.Account ServerAccount()
        {
            return GameRun.Server.State.ByUserItemId(PPLSDK.BackendHandler.GetUserItemID());
        }

        // The date of the last daily-reward check, as if it was daysAgo days ago.
        public static void SetLastLogin(int daysAgo)
        {
            object flags = typeof(PlayerProfile).GetProperty("MiscFlags", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PlayerProfile.GetInstance());
            flags.GetType().GetField("lastRewardDate").SetValue(flags, DateTime.Now.AddDays(-daysAgo).ToString());
        }

        // Back on the map, as after leaving a screen or a level: the map starts again and settles.
        public static void ReloadMap()
        {
            EngineHost.LoadScene("AdventureMap_BC2");
            EngineHost.RunUntil(() => EngineHost.CurrentScene == "AdventureMap_BC2" && AdventureMapController.GetInstance() != null, 600);
            Settle();
        }

        public static void Settle()
        {
            EngineHost.RunUntil(() => !AdventureMapController.GetInstance().IsZooming, 900);
            EngineHost.RunUntil(() => !uGUIScreenManager.GetInstance().IsSomebodyAnimating(), 300);
            EngineHost.RunFrames(60);
        }
    }
}
