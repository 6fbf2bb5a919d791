using System;
using System.Reflection;
using UnityEngine;

namespace Game.Tests
{
    // What the economy tests read and set beside the game: the server account, the last login, the map settling.
    static class EconomyRun
    {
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
