using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The PUBs the map frees. Chapter 2's map holds the ninja squid's dojo and the bubble fish's
    // reef; the bubble fish hits a row, which no other PUB does; the cheats' UnlockAll gives every PUB level 3.
    public class MapPubTests
    {
        static PlayerProfile Profile { get { return PlayerProfile.GetInstance(); } }

        static void Build(string structure)
        {
            GameRun.Click(structure + "_BuildView", "OpenBuildScreen");
            GameRun.Click("BuildScreen", "BuildUsingResources");
            GameRun.Click(structure + "_ConstructionView", "ShowBuildSpeedUpScreen");
            GameRun.Click("BuildSpeedUpScreen", "SpeedUpConstructionPls");
        }

        // Past level 8 in chapter 2 with the puffer fish and the ninja squid: the reef is built with pearls and sped up
        // with gold, frees the bubble fish, and the third PUB brings the tutorial of the third slot.
        [Fact]
        public void TheReefFreesTheBubbleFishAndAThirdPubAsksForAThirdSlot()
        {
            GameRun.Returning(8, () =>
            {
                MapRun.SkipMapTutorials();
                Profile.ResetTutorial("BuyPUBThirdSlot");
                Profile.ChapterWhereThePlayerCurrentlyIs = 2;
                MapRun.WonPastTheGate(8);
                Profile.SetStructureBuildStatus("SHIPWRECK_AREA", true);
                Profile.SetStructureBuildStatus("SQUID_DOJO", true);
                Profile.AddPUBToInventory("PUFFER_FISH", 1);
                Profile.AddPUBToInventory("NINJA_SQUID", 1);
                Profile.Pearls = 20;
                Profile.AddGold(2, "test");
            });
            EngineHost.RunFrames(600);

            Build("BUBBLE_REEF");
            Assert.Contains("BUBBLE_FISH", Profile.GetListOfPubInInventory());
            Assert.Equal(0, Profile.Pearls);
            Assert.Equal("BuyPUBThirdSlot", TutorialSystem.Instance.TutorialTarget);
        }

        // Dragged onto a cube, the charged bubble fish collects the cubes of that row (as many as its level's limit,
        // from the row's start) for its mana, and no move is spent.
        [Fact]
        public void TheBubbleFishCollectsARow()
        {
            PubRun.OnMap("BUBBLE_FISH");
            PubRun.IntoLevel2();
            var gacha = new DCGachapon("BUBBLE_FISH", 1, PubRun.Scene);
            gacha.TargetSystem.FindTargetsFromSelectedTile(PubRun.Tile(3, 2));
            Assert.Equal(4, gacha.targets.Count);
            Assert.All(gacha.targets, t => Assert.Equal(2, (int)t.Y));
            PubRun.SetMana(4);
            long score = PubRun.Scene.DCGameStats.Score;
            int moves = PubRun.Scene.GetRemainingMoves();
            int earned = PubRun.Scene.TotalManaAccumulated;

            PubRun.DragPub(0, PubRun.ScreenOf(3, 2));

            Assert.Equal(1, PubRun.View(0).NumberOfTimesUsed);
            Assert.Equal(PubRun.Scene.TotalManaAccumulated - earned, PubRun.Scene.Mana);
            Assert.True(PubRun.Scene.DCGameStats.Score > score);
            Assert.Equal(moves, PubRun.Scene.GetRemainingMoves());
        }

        // The cheats' UnlockAll gives every PUB level 3: the equipment screen shows them.
        [Fact]
        public void UnlockAllsLevelThreePubsShowOnTheEquipmentScreen()
        {
            GameRun.Returning(4, MapRun.SkipMapTutorials);
            GameRun.Click("DebugUIView", "MapCheats");
            GameRun.Click("CheatsScreen", "UnlockAll");
            GameRun.Click("CheatsScreen", "CloseWindow");
            Assert.All(DCGachaponDataManager.GetInstance().GetGachaponIds(), id => Assert.Equal(3, Profile.GetGachaponLevel(id)));

            GameRun.Click("Level2", "OnCubeClicked");
            GameRun.Click("MapLevelBriefingScreen", "OnPlayClicked");
            Assert.True(GameRun.IsActive("PubEquipmentScreen/pets/BUBBLE_FISH/Portrait3"));
        }
    }
}
