using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A map structure built with pearls counts down its build time, is sped up with gold and, once built,
    // gives its PUB; the quest screen's structure goals follow. Structure rules: a build finishes once.
    public class MapStructureTests
    {
        const string Shipwreck = "SHIPWRECK_AREA";

        // The shipwreck's buttons on the map (what the player's taps on them call).
        static DCMapStructureButton Buttons()
        {
            return UnityEngine.Object.FindObjectsOfType<DCMapStructureButton>()
                .First(b => b.Structure != null && b.Structure.StructureData != null && b.Structure.StructureData.structureId == Shipwreck);
        }

        static DCUnderConstructionButton Timer() { return Buttons().GetComponentInChildren<DCUnderConstructionButton>(true); }

        static void StartBuilding(int frames)
        {
            Buttons().GetComponentInChildren<DCStructureBuildButton>(true).OpenBuildScreen();
            EngineHost.RunFrames(30);
            GameRun.Click("BuildScreen", "BuildUsingResources", frames);
        }

        static bool TimerShown()
        {
            var view = (GameObject)typeof(DCUnderConstructionButton).GetField("viewObject", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Timer());
            return view.activeInHierarchy;
        }

        static void OnTheMapWithPearls()
        {
            GameRun.Returning(4);
            MapRun.SkipMapTutorials();
            PlayerProfile.GetInstance().Pearls = 15;
            PlayerProfile.GetInstance().AddGold(5, "Test");
            MapRun.ReloadMap();
        }

        static int Finished(System.Collections.Generic.List<string> log) { return log.Count(l => l.StartsWith("Analytics event 537_FinishStructure")); }

        [Fact]
        public void BuildCountDownSpeedUpAndGetThePub()
        {
            OnTheMapWithPearls();
            StartBuilding(120);

            Assert.Equal(5, PlayerProfile.GetInstance().Pearls);
            Assert.True(PlayerProfile.GetInstance().HasStructureConstructionBegan(Shipwreck));
            Assert.False(PlayerProfile.GetInstance().IsStructureBuilt(Shipwreck));
            Assert.True(TimerShown());
            float left = PlayerProfile.GetInstance().GetRemainingBuildTimeInSeconds(Shipwreck);
            Assert.InRange(left, 50, 60);

            int gold = PlayerProfile.GetInstance().GetGold();
            Timer().ShowBuildSpeedUpScreen();
            EngineHost.RunFrames(30);
            var log = GameRun.CaptureLog(() => GameRun.Click("BuildSpeedUpScreen", "SpeedUpConstructionPls", 0));

            Assert.Equal(gold - 1, PlayerProfile.GetInstance().GetGold());   // under 150 s left: 1 gold
            Assert.True(PlayerProfile.GetInstance().IsStructureBuilt(Shipwreck));
            Assert.Contains("PUFFER_FISH", PlayerProfile.GetInstance().GetListOfPubInInventory());
            Assert.Equal(1, Finished(log));
            EngineHost.RunFrames(60);
            Assert.False(TimerShown());
        }

        [Fact]
        public void WhenTheSpeedUpScreenAndTheBuildTimerBothRunOutTheBuildFinishesOnce()
        {
            OnTheMapWithPearls();
            StartBuilding(10);
            PlayerProfile.GetInstance().SetStructureBuildStatus(Shipwreck, DateTime.Now.AddSeconds(1.5));
            EngineHost.Pause(false);   // back in the app: the timer reads the save again
            var log = GameRun.CaptureLog(() =>
            {
                Timer().ShowBuildSpeedUpScreen();
                EngineHost.RunFrames(240);
            });

            Assert.True(PlayerProfile.GetInstance().IsStructureBuilt(Shipwreck));
            Assert.Equal(1, Finished(log));
        }

        [Fact]
        public void TheQuestScreenDropsAStructureBuiltSinceItWasLastOpen()
        {
            OnTheMapWithPearls();
            uGUIScreenManager.GetInstance().Show("QuestScreen");
            EngineHost.RunFrames(30);
            Assert.Contains(GameRun.ScreenTexts(), t => t.Contains("Collect 10 pearls"));
            uGUIScreenManager.GetInstance().Show("MapHUD");
            EngineHost.RunFrames(30);

            PlayerProfile.GetInstance().SetStructureBuildStatus(Shipwreck, true);
            uGUIScreenManager.GetInstance().Show("QuestScreen");
            EngineHost.RunFrames(30);

            Assert.DoesNotContain(GameRun.ScreenTexts(), t => t.Contains("Collect 10 pearls"));
            Assert.Contains(GameRun.ScreenTexts(), t => t.Contains("Collect 15 pearls"));   // the squid's dojo is left
        }
    }
}
