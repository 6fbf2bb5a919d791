using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // What the host's commands and scenes give the jobs: pausing, the map's status layer, crash reporting at
    // the start, achievements moved on the map, gold reports the server takes.
    public class HostJobTests
    {
        static PlayerProfile Profile { get { return PlayerProfile.GetInstance(); } }

        [Fact]
        public void PauseSchedulesTheNotificationsAndResumeCancelsThem()
        {
            GameRun.Returning(3);
            var paused = GameRun.CaptureLog(() => Host.Program.Command("pause on"));
            int scheduled = paused.Count(l => l.StartsWith("[Etcetera stand-in] notification"));
            var resumed = GameRun.CaptureLog(() => Host.Program.Command("pause off"));

            Assert.True(scheduled > 0);
            Assert.Equal(scheduled, resumed.Count(l => l.StartsWith("[Etcetera stand-in] cancel notification")));
        }

        [Fact]
        public void TheMapShowsGoldAndPearlsAndAMysteryBoxCountsItsRewardIntoThem()
        {
            MapMysteryBoxTests.BackInChapter2AtLevel6();
            int gold = Profile.GetGold(), pearls = Profile.Pearls;
            Assert.True(GameRun.IsActive("statusLayer/goldText"));
            Assert.Equal(gold.ToString(), DCMapCanvas.GetInstance().StatusLayer.GoldText.text);
            Assert.Equal(pearls.ToString(), DCMapCanvas.GetInstance().StatusLayer.PearlText.text);

            var log = GameRun.CaptureLog(() => GameRun.Click("BOX_1", "Redeem", 600));

            Assert.Equal((gold + 2).ToString(), DCMapCanvas.GetInstance().StatusLayer.GoldText.text);
            Assert.Equal((pearls + 3).ToString(), DCMapCanvas.GetInstance().StatusLayer.PearlText.text);
            Assert.DoesNotContain(log, e => e.Contains("FormatException"));
            // The gold store has a status layer of its own: the map's stays up under it.
            GameRun.Click("DebugUIView", "OnGetGoldClicked");
            Assert.True(GameRun.IsActive("Canvas/statusLayer/goldText"));
        }

        [Fact]
        public void ADamagedSaveThatStopsTheStartIsReportedAsACrash()
        {
            string folder = GameRun.Boot();
            File.WriteAllText(Directory.GetFiles(folder, "DCPlayerSaveData.json", SearchOption.AllDirectories).Single(), "damaged{");

            GameRun.Fresh(folder);
            var log = GameRun.CaptureLog(() =>
            {
                EngineHost.LoadScene("StartLoadingScreen");
                EngineHost.RunFrames(600);
            });

            Assert.Equal("StartLoadingScreen", EngineHost.CurrentScene);
            Assert.Contains(log, l => l.StartsWith("[Raygun stand-in] crash report (" + BundleVerNum.GetVer() + ")"));
        }

        [Fact]
        public void TheMapReportsTheStarsToTheAchievements()
        {
            GameRun.Returning(3, () =>
            {
                LevelData level1 = LevelDataManager.levelDataPack.First(l => l.id == 1);
                UserProgressHandler.GetInstance().Controller.SetLevelHighScore(1, level1.scoreTarget[2]);
            });

            Assert.Equal(3, IxrarexGameCenter.Instance.FindAchievementByLocalId("ACHIEVEMENT_ALL_STAR").GetProgressCount());
        }

        [Fact]
        public void GoldTheServerNeverHeardOfCanBeSpentAndLaterReportsGoOn()
        {
            GameRun.Returning(3, () => Profile.AddGold(5, "test"));
            var account = EconomyRun.ServerAccount();
            var pending = (GoldTransactionList)typeof(GoldSyncController).GetField("pendingTransactions", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(PPLSDK.GoldStore.GoldSyncController);
            EngineHost.RunUntil(() => pending.Count == 0, 300);
            // Each start of the host has a new server: the gold reported in earlier runs is not on it.
            lock (GameRun.Server.State.Sync) account.Gold = 0;

            DCPurchasingHelper.BuyUpgradeSpeedup(Profile.GetGold(), "PUFFER_FISH", ok => { });
            Profile.AddGold(3, "test");
            EngineHost.RunUntil(() => pending.Count == 0, 600);

            Assert.Empty(pending);
        }
    }
}
