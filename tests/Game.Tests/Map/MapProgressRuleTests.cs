using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    // Rules the map jobs rest on: progress read back with a gate behind the player, and what is saved at once.
    public class MapProgressRuleTests
    {
        static AdventureData TwoChapters(int piecesForTheGate)
        {
            return new AdventureData
            {
                new ChapterData { ChapterId = 1, NumberOfPassportRequired = piecesForTheGate, FirstLevelId = 1, LastLevelId = 4, GateId = 10001, WorldId = 1 },
                new ChapterData { ChapterId = 2, NumberOfPassportRequired = 0, FirstLevelId = 5, LastLevelId = 6, GateId = 10002, WorldId = 1 },
            };
        }

        [Fact]
        public void AGateBehindThePlayersLevelIsGivenAllTheMapPiecesItAsks()
        {
            GameRun.Boot();   // the progress store the controller reports to
            var progress = new UserProgress();
            progress.GenerateDefaultData();
            for (int level = 1; level <= 5; level++) progress.UserLevelList.Add(new UserLevel(level, true));
            var levels = Enumerable.Range(1, 6).Select(i => new LevelData { id = i, scoreTarget = new List<int> { 100, 200, 300 } }).ToList();

            var controller = new UserProgressController(progress, TwoChapters(5), levels);

            Assert.True(controller.IsNodeUnlocked(10001));
            Assert.True(controller.CanPassGate(10001));
            Assert.Equal(5, progress.UserGateList.Single(g => g.NodeId == 10001).BoughtMapPieces);
        }

        [Fact]
        public void AFinishedPubUpgradeIsInTheNextRun()
        {
            string folder = GameRun.Returning(3);
            PlayerProfile.GetInstance().AddPUBToInventory("PUFFER_FISH");
            PlayerProfile.GetInstance().Save();
            int level = PlayerProfile.GetInstance().GetGachaponLevel("PUFFER_FISH");

            PlayerProfile.GetInstance().CompletePubUpgrade("PUFFER_FISH");

            GameRun.Boot(folder);
            Assert.Equal(level + 1, PlayerProfile.GetInstance().GetGachaponLevel("PUFFER_FISH"));
        }
    }
}
