using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The adventure map of a returning player: open markers with their stars, locked ones, a tapped level's
    // briefing and play; the map moving the player on past a chapter gate that already has its map pieces, and on to
    // the coming-soon node after the last level.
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

        // A new player's win at level 2 plays the intro cutscene on the way to the map, once: it is stored as watched,
        // and the next start goes to the map without it.
        [Fact]
        public void LevelTwosWinPlaysTheIntroCutsceneOnceOnTheWayToTheMap()
        {
            string folder = BoardPlay.StartLevel(2);
            DiggyCubesGameScene.winFromCheatsQQQ = true;
            Assert.True(BoardPlay.RunUntilShown("WinScreen", 3600));

            GameRun.Click("WinScreen", "OnCloseOrContinue");
            Assert.True(GameRun.IsActive("TransitionHandler/CutsceneChapter1(Clone)"));
            Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentScene == "AdventureMap_BC2", 1200));
            Assert.True(PlayerProfile.GetInstance().IsCutsceneFinished("CutsceneChapter1"));

            GameRun.Fresh(folder);
            EngineHost.LoadScene("StartLoadingScreen");
            bool shown = false;
            Assert.True(EngineHost.RunUntil(() => (shown |= GameRun.IsActive("CutsceneChapter1(Clone)")) || EngineHost.CurrentScene == "AdventureMap_BC2", 1800));
            Assert.False(shown);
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

        // Level 10, the last shipped level, won: back on the map the marker's move selects the node after it, the
        // coming-soon node, which has no level to brief; no briefing opens (it threw for the missing level 11).
        [Fact]
        public void BackOnTheMapAfterTheLastLevelTheComingSoonNodeOpensNoBriefing()
        {
            GameRun.Returning(10, () =>
            {
                MapRun.SkipMapTutorials();
                PlayerProfile.GetInstance().SetNodeUnlocked(10001, true);
                PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs = 2;
                PlayerProfile.GetInstance().SetMysteryBoxRedeem("BOX_1", true);
            });
            GameRun.Click("Level10", "OnCubeClicked");
            GameRun.Click("MapLevelBriefingScreen", "OnPlayClicked", 0);
            EngineHost.RunUntil(() => EngineHost.CurrentScene == "GameScene", 1200);
            PlayerProfile.GetInstance().UnlockNextlevel();   // as a won level does
            Assert.Equal(LevelDataManager.ComingSoonNodeId, PlayerProfile.GetInstance().GetLastUnlockedLevel());

            var log = GameRun.CaptureLog(() =>
            {
                DiggyCubesGameScene.Instance.GoToMap();
                EngineHost.RunUntil(() => EngineHost.CurrentScene == "AdventureMap_BC2", 1200);
                EngineHost.RunFrames(300);
            });

            Assert.DoesNotContain(log, l => l.Contains("Exception"));
            Assert.False(GameRun.IsActive("MapLevelBriefingScreen"));
            Assert.True(GameRun.IsActive("Markers/ComingSoon/comingSoonView"));
        }
    }
}
