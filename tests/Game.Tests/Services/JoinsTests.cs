using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NorneRel.Account;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The joins the jobs reach: the inbox, sharing, analytics, the Facebook login from the win screen, the gate
    // bought with gold.
    public class JoinsTests
    {
        // A player signed in to Facebook, as the game holds one after a social login: the server stand-in refuses
        // Facebook tokens, so the device account's session is marked social and given its friend store.
        static void SignIn()
        {
            var account = NorneRel.Services.GetService<IAccountManager>();
            account.GetType().GetField("logStatus", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(account, LoginType.OnlineSocial);
            typeof(PPLSDK).GetField("friendStore", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, new FriendStore(new LocalStorage(PPLSDK.AccountId), PPLSDK.BackendHandler, null));
        }

        [Fact]
        public void TheInboxListsAMessageSentToThisPlayerAndAcceptsIt()
        {
            GameRun.Returning(3);
            MapRun.SkipMapTutorials();
            MapRun.ReloadMap();
            GameServer.Account account = ServicesRun.Account(PPLSDK.AccountId);
            lock (GameRun.Server.State.Sync)
                account.Inbox.Add(new GameServer.Message { Id = "gift1", From = "77", Type = Request.GetRequestString(Request.RequestActionType.Send, Request.ItemType.Heart) });
            SignIn();

            GameRun.Click("MapHUD", "OnMailClick", 120);

            Assert.Contains("You have 1 messages.", GameRun.ScreenTexts());
            Assert.Contains("Sends you a Heart", GameRun.ScreenTexts());

            // The row's toggle tells the screen (MessageItemUI finds uMapMessages by its tag): all are checked now.
            GameRun.Click("messageRow(Clone)/toggle", null, 0);
            GameRun.Click("messageRow(Clone)/toggle", "OnToggleChange", 0);
            Assert.True(GameObject.Find("MapMessages").transform.Find("checkAllToggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
            GameRun.Click("MapMessages", "OnAcceptMessages", 120);

            lock (GameRun.Server.State.Sync) Assert.Empty(account.Inbox);
            Assert.Contains("You don't have any messages.", GameRun.ScreenTexts());
        }

        // FacebookSharingBridge.cs:467 posted without OnShareCompleted: the stored reward logic never heard back.
        [Fact]
        public void TheShareAnswerReachesTheStoredRewardLogic()
        {
            GameRun.Boot();
            SignIn();
            bool? shared = null;
            typeof(FacebookSharingBridge).GetField("onShareCallback", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, (Action<bool>)(ok => shared = ok));

            FacebookSharingBridge.ShareProgress(FacebookSharingBridge.ACTION_UNLOCK, new Dictionary<string, string> { { "new_world", "story" } });
            EngineHost.RunFrames(60);

            // The sign-in stand-in grants no publishing: the post answers false.
            Assert.False(shared);
        }

        // A new player's start: the Google Analytics stand-in gets the events, and the events backend gets them
        // under the account the device login gave (AnalyticsManager.cs:59 read "NoId" before the login answered).
        [Fact]
        public void ANewPlayersEventsReachGoogleAnalytics()
        {
            GameRun.Fresh();
            var lines = GameRun.CaptureLog(() =>
            {
                EngineHost.LoadScene("StartLoadingScreen");
                EngineHost.RunUntil(() => EngineHost.CurrentScene == "GameScene", 1800);
            });

            Assert.Contains(lines, l => l.StartsWith("[Google Analytics stand-in] event UserAction/500_StartBC"));
        }

        [Fact]
        public void ANewPlayersAnalyticsCarryTheAccountOfTheDeviceLogin()
        {
            GameRun.Boot();
            string device = SystemInfo.deviceUniqueIdentifier;
            var events = GameRun.Server.State.AnalyticsEvents;
            Func<Newtonsoft.Json.Linq.JObject> started = () =>
            {
                lock (GameRun.Server.State.Sync)
                    return events.FirstOrDefault(e => (string)e["event_name"] == "500_StartBC" && (string)e["device_uuid"] == device);
            };
            Assert.True(EngineHost.RunUntil(() => started() != null, 1800));

            Assert.Equal(PPLSDK.AccountId, (string)started()["user_id"]);
            Assert.NotEqual("NoId", PPLSDK.AccountId);
        }

        static void WinLevelOne()
        {
            BoardPlay.StartLevel(1);
            DiggyCubesGameScene.winFromCheatsQQQ = true;
            Assert.True(BoardPlay.RunUntilShown("WinScreen", 3600));
            Host.Scenes.Run(120);
        }

        // uMapCentralFB.cs:162 showed "MapHUD", which the level scene doesn't have.
        [Fact]
        public void ARefusedFacebookLoginFromTheWinScreenReturnsToIt()
        {
            WinLevelOne();
            GameRun.Click("WinScreen", "OnFBIconClicked", 120);
            Assert.True(BoardPlay.IsShown("FBLoginLogoutScreen"));

            GameRun.Click("FBLoginLogoutScreen", "OnLoginClick", 180);

            Assert.False(PPLSDK.IsLoggedIn);
            Assert.True(BoardPlay.IsShown("WinScreen"));
            Assert.False(BoardPlay.IsShown("FBLoginLogoutScreen"));
        }

        // uWinResultUI.cs:428-437 read the selected level after GoToMap had moved it to level 2.
        [Fact]
        public void LevelOnesWinLogsLevelOneComplete()
        {
            WinLevelOne();

            var lines = GameRun.CaptureLog(() => GameRun.Click("WinScreen", "OnCloseOrContinue", 0));

            Assert.Contains(lines, l => l.StartsWith("Analytics event 503_Level1Complete"));
            Assert.DoesNotContain(lines, l => l.StartsWith("Analytics event 506_Level2Complete"));
        }

        // DCResourcePaidChapterGateScreen.cs:81 sent the selected level (0 after a start on the map), not the gate.
        [Fact]
        public void AGateBoughtWithGoldByTappingItTellsTheServerWhichGate()
        {
            GameRun.Returning(4, () =>
            {
                PlayerProfile.GetInstance().SelectedLevel = 4;
                PlayerProfile.GetInstance().UnlockNextlevel();
            });
            MapRun.SkipMapTutorials();
            PlayerProfile.GetInstance().AddGold(10, "Test");
            MapRun.ReloadMap();
            var account = EconomyRun.ServerAccount();
            int bought = account.Bought.Count;

            GameRun.Click("Gate10001", "OnCubeClicked");
            GameRun.Click("ChapterGateScreen", "UnlockUsingGold", 0);
            Assert.True(EngineHost.RunUntil(() => { lock (GameRun.Server.State.Sync) return account.Bought.Count > bought; }, 600));

            lock (GameRun.Server.State.Sync)
            {
                Assert.Equal("chapter", (string)account.Bought.Last()["itemType"]);
                Assert.Equal(10001, (int)account.Bought.Last()["items"][0]);
            }
        }
    }
}
