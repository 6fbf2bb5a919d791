using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Tutorials: a map tutorial starts by itself, shows its action, ends on a tap and is stored as complete;
    // the puffer home's tutorial leads the build and its speed-up, and the bubblepedia's shows when its rule holds.
    public class TutorialTests
    {
        static PlayerProfile Profile { get { return PlayerProfile.GetInstance(); } }

        [Fact]
        public void MapTutorialRunsItsActionAndIsStoredCompleteOnATap()
        {
            // A returning player with the pearls to build the wreck (unlocked at level 3).
            GameRun.Returning(3, () => PlayerProfile.GetInstance().Pearls = 10);
            Assert.Equal("AdventureMap_BC2", EngineHost.CurrentScene);
            Assert.True(EngineHost.RunUntil(() => TutorialSystem.Instance.IsInTutorial, 600));
            Assert.Equal("OnStructureAffordable", TutorialSystem.Instance.TutorialTarget);
            Assert.Contains(GameRun.ScreenTexts(), t => t.Contains("enough pearls to build"));
            Assert.False(PlayerProfile.GetInstance().IsTutorialComplete("OnStructureAffordable"));

            Host.Commands.Tap(400, 300);
            EngineHost.RunFrames(30);

            Assert.False(TutorialSystem.Instance.IsInTutorial);
            Assert.True(PlayerProfile.GetInstance().IsTutorialComplete("OnStructureAffordable"));
        }

        // A player who has won level 7 (level 8 open), back on chapter 1's map (the shipwreck's) with its pearls, the
        // map tutorials done but BuildPufferHome.
        static void PastLevel7BackAtTheShipwreck()
        {
            GameRun.Returning(7, () =>
            {
                MapRun.SkipMapTutorials();
                Profile.ResetTutorial("BuildPufferHome");
                MapRun.WonPastTheGate(7);
                Profile.Pearls = 10;
            });
            EngineHost.RunFrames(600);
        }

        // Build with pearls, speed up with the gold the tutorial gives, and the puffer fish is freed.
        [Fact]
        public void BuildPufferHomeLeadsTheBuildAndItsSpeedUp()
        {
            PastLevel7BackAtTheShipwreck();
            Assert.Equal("BuildPufferHome", TutorialSystem.Instance.TutorialTarget);
            int gold = Profile.GetGold();

            GameRun.Click("SHIPWRECK_AREA_BuildView", "OpenBuildScreen");
            GameRun.Click("BuildScreen", "BuildUsingResources");
            Assert.Equal(0, Profile.Pearls);
            Assert.Equal(gold + 1, Profile.GetGold());
            GameRun.Click("SHIPWRECK_AREA_ConstructionView", "ShowBuildSpeedUpScreen");
            GameRun.Click("BuildSpeedUpScreen", "SpeedUpConstructionPls");
            Assert.Contains(GameRun.ScreenTexts(), t => t.Contains("The Puffer Fish is home"));
            Host.Commands.Tap(400, 300);
            EngineHost.RunFrames(30);

            Assert.True(Profile.IsTutorialComplete("BuildPufferHome"));
            Assert.True(Profile.IsStructureBuilt("SHIPWRECK_AREA"));
            Assert.Contains("PUFFER_FISH", Profile.GetListOfPubInInventory());
            Assert.Equal(gold, Profile.GetGold());
        }

        // The build's time runs out while the tutorial waits for the speed-up: the build's end skips the tutorial's
        // speed-up steps and it ends.
        [Fact]
        public void WhenTheBuildTimeRunsOutBuildPufferHomeEnds()
        {
            PastLevel7BackAtTheShipwreck();
            GameRun.Click("SHIPWRECK_AREA_BuildView", "OpenBuildScreen");
            GameRun.Click("BuildScreen", "BuildUsingResources");
            Profile.SetStructureBuildStatus("SHIPWRECK_AREA", DateTime.Now.AddSeconds(1.5));
            EngineHost.Pause(false);   // back in the app: the timer reads the save again

            EngineHost.RunFrames(240);

            Assert.True(Profile.IsStructureBuilt("SHIPWRECK_AREA"));
            Assert.False(TutorialSystem.Instance.IsInTutorial);
            Assert.True(Profile.IsTutorialComplete("BuildPufferHome"));
        }

        // Level 10 won in chapter 2 with the puffer fish (its home built) at level 1 and 4 mana bubbles, the
        // bubblepedia is introduced; the Bubblepedia then introduces itself, which ends the pair (till then the map's
        // check stops at them).
        [Fact]
        public void IntroduceBubblePediaShowsWhenItsRuleHoldsAndTheBubblepediaFollowsIt()
        {
            GameRun.Returning(10, () =>
            {
                Profile.ChapterWhereThePlayerCurrentlyIs = 2;
                MapRun.WonPastTheGate(10);
                Profile.SetStructureBuildStatus("SHIPWRECK_AREA", true);
                Profile.AddPUBToInventory("PUFFER_FISH", 1);
                Profile.SetMaxMana(4);
            });
            EngineHost.RunFrames(600);

            Assert.True(TutorialSpecialConditions.IsBubblePedia());
            Assert.Equal("IntroduceBubblePedia", TutorialSystem.Instance.TutorialTarget);
            Host.Commands.Tap(400, 300);
            EngineHost.RunFrames(30);

            GameRun.Click("MapHUD", "OpenBubblePedia", 0);
            Host.Scenes.RunUntil(() => EngineHost.CurrentScene == "Bubblepedia", 600);
            EngineHost.RunFrames(60);
            Assert.Equal("IntroduceBubblePediaScene", TutorialSystem.Instance.TutorialTarget);
            Host.Commands.Tap(400, 300);
            EngineHost.RunFrames(30);
            Assert.True(Profile.IsTutorialComplete("IntroduceBubblePediaScene"));
            Assert.False(TutorialSpecialConditions.IsBubblePedia());
        }
    }
}
