using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A chapter gate that asks for map pieces, paid with pearls or gold, opens the next chapter's first
    // level and takes the player to that chapter's map, after that chapter's cutscene.
    public class MapGateTests
    {
        [Theory]
        [InlineData("UnlockUsingResources")]
        [InlineData("UnlockUsingGold")]
        public void PayingForTheGatesMapPiecesOpensTheNextChapter(string pay)
        {
            string folder = GameRun.Returning(4);
            PlayerProfile.GetInstance().Pearls = 25;
            PlayerProfile.GetInstance().AddGold(10, "Test");
            int gold = PlayerProfile.GetInstance().GetGold();
            PlayerProfile.GetInstance().SelectedLevel = 4;   // level 4 won: the gate is next
            PlayerProfile.GetInstance().UnlockNextlevel();

            MapRun.SkipMapTutorials();
            MapRun.ReloadMap();
            Assert.True(GameRun.IsActive("Gate10001/gateClosedView"));
            Assert.False(MapRun.Unlocked(5));

            // The player's marker moves on to the gate and opens its screen.
            Assert.True(GameRun.IsActive("ChapterGateScreen"));

            GameRun.Click("ChapterGateScreen", pay, 0);
            // (the local balance: the server stand-in's answer to a gold purchase gives back the balance before it)
            if (pay == "UnlockUsingGold") Assert.Equal(gold - 8, PlayerProfile.GetInstance().GetGold());
            else Assert.Equal(5, PlayerProfile.GetInstance().Pearls);
            // Chapter 2's cutscene plays before its map, and is stored as watched.
            EngineHost.RunFrames(30);
            Assert.True(GameRun.IsActive("TransitionHandler/CutsceneChapter2(Clone)"));
            EngineHost.RunFrames(600);
            Assert.True(PlayerProfile.GetInstance().IsCutsceneFinished("CutsceneChapter2"));

            Assert.True(PlayerProfile.GetInstance().DoesGateHaveEnoughMapPieces(10001));
            Assert.True(MapRun.Unlocked(5));
            Assert.False(MapRun.Unlocked(6));
            Assert.Equal(2, PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs);
            Assert.True(GameRun.IsActive("map_ch2(Clone)/Markers/Level5/levelMarkerView"));

            // The pearls paid stay paid at the next start (nothing saves at the quit).
            if (pay == "UnlockUsingResources")
            {
                GameRun.Boot(folder);
                Assert.Equal(5, PlayerProfile.GetInstance().Pearls);
            }
        }
    }
}
