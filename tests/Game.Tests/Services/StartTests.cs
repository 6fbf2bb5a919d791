using System;
using System.IO;
using System.Linq;
using NorneRel.Account;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The start (device login and progress sync through the game's own code and the server stand-in).
    public class StartTests
    {
        static IAccountManager Account { get { return NorneRel.Services.GetService<IAccountManager>(); } }

        [Fact]
        public void NewPlayerLogsInByDeviceAndStartsInLevelOne()
        {
            GameRun.Boot();

            Assert.Equal("GameScene", EngineHost.CurrentScene);
            Assert.Equal(1, PlayerProfile.GetInstance().SelectedLevel);
            Assert.Equal(LoginType.OnlineDevice, Account.LogStatus);
            GameServer.Account onServer = GameRun.Server.State.ByDevice(SystemInfo.deviceUniqueIdentifier);
            Assert.NotNull(onServer);
            Assert.Equal(onServer.UserId.ToString(), Account.AccountId);
            Assert.Equal(onServer.Token, Account.AccessToken);
            Assert.True(TutorialPool.Instance.AreTutorialsLoaded());
            Assert.NotNull(NPCDataManager.Instance.GetNPCData("Guard"));
        }

        [Fact]
        public void ReturningPlayerStartsOnTheMapWithTheProgressTheServerKept()
        {
            string folder = GameRun.Boot();
            string accountId = Account.AccountId;
            PPLSDK.PlayerProgressStore.SetLevelScore(1, 1200);
            PPLSDK.PlayerProgressStore.SetLevelScore(2, 900);
            PPLSDK.PlayerProgressStore.UnlockLevel(3);
            GameServer.Account onServer = ServicesRun.Account(accountId);
            Assert.True(EngineHost.RunUntil(() => { lock (GameRun.Server.State.Sync) return onServer.LevelScores.ContainsKey(3); }, 600));
            Assert.Equal(1200, onServer.LevelScores[1]);

            // The same device with nothing saved on it: what it gets back comes from the server.
            GameRun.Boot(ServicesRun.SameDeviceNoSave(folder));

            Assert.Equal("AdventureMap_BC2", EngineHost.CurrentScene);
            Assert.Equal(accountId, Account.AccountId);
            Assert.Equal(3, PlayerProfile.GetInstance().GetLastUnlockedLevel());
            Assert.Equal(1200, PPLSDK.PlayerProgressStore.GetLevelProgressData(1).Score);
        }

        [Fact]
        public void BlacklistedDeviceIdSendsNoLoginAndTheGameStartsOffline()
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "device-id.txt"), "cd9e459ea708a948d5c2f5a6ca8838cf");
            int accounts = GameRun.Server.State.Accounts.Count;

            GameRun.Boot(folder);

            Assert.Equal("GameScene", EngineHost.CurrentScene);
            Assert.Equal(LoginType.Offline, Account.LogStatus);
            Assert.Equal(accounts, GameRun.Server.State.Accounts.Count);
            Assert.Null(PPLSDK.RequestCenter);
        }
    }
}
