using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Job 3: the adventure map of a returning player: open markers with their stars, locked ones, a tapped level's
    // briefing and play; and the map moving the player on past a chapter gate that already has its map pieces.
    public class MapAdventureTests
    {
        [Fact]
        public void MarkersShowStarsAndLocksAndATappedLevelIsBriefedAndPlayed()
        {
            GameRun.Returning(3, () =>
            {
                LevelData level1 = LevelDataManager.levelDataPack.First(l => l.id == 1);
                UserProgressHandler.GetInstance().Controller.SetLevelHighScore(1, level1.scoreTarget[1]);
            });
            Assert.Equal("AdventureMap_BC2", EngineHost.CurrentScene);

            Assert.True(GameRun.IsActive("Markers/Level3/levelMarkerView"));
            Assert.True(GameRun.IsActive("Markers/Level4/lockedView"));
            Assert.False(GameRun.IsActive("Markers/Level4/levelMarkerView"));
            Assert.True(GameRun.IsActive("Markers/Level1/levelMarkerView/star2"));
            Assert.False(GameRun.IsActive("Markers/Level1/levelMarkerView/star3"));
            Assert.False(GameRun.IsActive("Markers/Level2/levelMarkerView/star1"));

            GameRun.Click("Level2", "OnCubeClicked");
            Assert.Equal(2, PlayerProfile.GetInstance().SelectedLevel);
            Assert.True(GameRun.IsActive("MapLevelBriefingScreen"));

            GameRun.Click("MapLevelBriefingScreen", "OnPlayClicked", 0);
            EngineHost.RunUntil(() => EngineHost.CurrentScene == "GameScene", 1200);
            EngineHost.RunFrames(60);
            Assert.Equal("GameScene", EngineHost.CurrentScene);
            Assert.Contains(EngineHost.Screen(), s => s.ToString().EndsWith("levelLabel: 2"));
        }

        [Fact]
        public void BackOnTheMapAfterTheChaptersLastLevelTheFullGateLetsThePlayerOn()
        {
            GameRun.Returning(4);
            LevelDataManager.GetChapterData(10001).NumberOfPassportRequired = 0;
            AdventureMapLoader.GetInstance().AdventureDataProperty.Find(c => c.GateId == 10001).NumberOfPassportRequired = 0;
            PlayerProfile.GetInstance().SelectedLevel = 4;   // level 4 won: the gate (no map pieces asked) is next
            PlayerProfile.GetInstance().UnlockNextlevel();
            Assert.Equal(10001, PlayerProfile.GetInstance().GetLastUnlockedLevel());

            EngineHost.LoadScene("AdventureMap_BC2");
            EngineHost.RunFrames(120);

            Assert.Equal(5, PlayerProfile.GetInstance().GetLastUnlockedLevel());
            Assert.False(MapRun.Unlocked(6));
        }
    }
}
