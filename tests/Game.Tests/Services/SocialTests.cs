using System;
using System.Collections.Generic;
using System.Linq;
using NorneRel.Account;
using NorneRel.Social;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A message from one account to another, Facebook without a sign-in (a refused login leads back),
    // leaderboards and the headers their passport query adds.
    public class SocialTests
    {
        static IAccountManager Account { get { return NorneRel.Services.GetService<IAccountManager>(); } }

        // The Facebook request dialog as a player would answer it: the request goes to the friends it names.
        class SentDialog : ISocialHelper
        {
            public bool IsSessionValid { get { return true; } }
            public bool IsInitialised { get { return true; } }
            public string AccessToken { get { return ""; } }
            public string SocialUserId { get { return ""; } }
            public void Init(Action callback) { callback(); }
            public void Login(Action<bool, string> callback, string[] extraPermissions = null) { callback(false, "test"); }
            public void Logout() { }
            public void GetFriends(Action<bool, FriendDataList> callback) { }
            public void GetInviatableFriends(Action<bool, InvitableFriendList> callback) { }
            public void SendItem(string message, string itemId, string[] to, Action<bool, string, string[]> callback, string title = "") { callback(true, "req" + itemId, to); }
            public void AskItem(string message, string itemId, Action<bool, string, string[]> callback, string title = "") { }
            public void Invite(string message, string[] to, Action<bool, string, string[]> callback, string title) { }
            public void SendRequest(string message, Action<bool, string, string[]> callback, string title = "", string[] to = null, List<object> filters = null, string[] excludesIds = null) { }
            public void DeleteRequest(string requestId) { }
            public void PostActivityFeed(string actionString, Dictionary<string, string> parameters, Action<bool> callback = null) { }
            public void LogEvent(string eventName, Dictionary<string, object> parameters = null, float sum = 0f) { }
            public void LoadProfilePicture(string socialId, Transform target) { }
            public void GetProfilePictureBySocialId(string socialId, Action<Texture> textureCallback) { }
            public void GetProfilePictureByUrl(string url, Action<Texture> textureCallback) { }
        }

        [Fact]
        public void AHeartSentFromOneAccountReachesTheOtherAndIsAccepted()
        {
            string folderB = GameRun.Boot();
            string b = Account.AccountId;
            GameRun.Boot();
            string a = Account.AccountId;
            Assert.NotEqual(a, b);

            bool? sent = null;
            new RequestCenter(new SentDialog(), PPLSDK.BackendHandler).SendToFriend(Request.ItemType.Heart, ok => sent = ok, 0, new[] { b });
            Assert.True(EngineHost.RunUntil(() => sent.HasValue, 600));
            Assert.True(sent.Value);

            GameRun.Boot(folderB);
            Assert.Equal(b, Account.AccountId);
            List<Request> inbox = null;
            PPLSDK.RequestCenter.GetMessage(list => inbox = list);
            Assert.True(EngineHost.RunUntil(() => inbox != null, 600));
            Request heart = Assert.Single(inbox);
            Assert.Equal(a, heart.fromSocialId);
            Assert.Equal(Request.RequestActionType.Send, heart.actionType);
            Assert.Equal(Request.ItemType.Heart, heart.itemType);

            bool? accepted = null;
            PPLSDK.RequestCenter.AcceptSendRequest(inbox, ok => accepted = ok);
            Assert.True(EngineHost.RunUntil(() => accepted.HasValue, 600));
            int count = -1;
            PPLSDK.RequestCenter.GetMessageCount(n => count = n);
            Assert.True(EngineHost.RunUntil(() => count >= 0, 600));
            Assert.Equal(0, count);
        }

        [Fact]
        public void FacebookLoginAnswersWithAnErrorAndThePlayerStaysOnTheDeviceAccount()
        {
            GameRun.Boot();
            string accountId = Account.AccountId;
            bool? loggedIn = null;
            PPLSDK.Login(ok => loggedIn = ok);
            Assert.True(EngineHost.RunUntil(() => loggedIn.HasValue, 600));
            Assert.False(loggedIn.Value);
            Assert.False(PPLSDK.IsLoggedIn);
            Assert.Equal(LoginType.OnlineDevice, Account.LogStatus);
            Assert.Equal(accountId, Account.AccountId);

            bool? friends = null;
            PPLSDK.SocialHelper.GetFriends((ok, list) => friends = ok);
            Assert.True(EngineHost.RunUntil(() => friends.HasValue, 60));
            Assert.False(friends.Value);

            // Asking friends for a heart needs a signed-in player: nothing reaches the server.
            int inboxes = GameRun.Server.State.Accounts.Sum(x => x.Inbox.Count);
            PPLSDK.RequestCenter.AskFromFriend(Request.ItemType.Heart, ok => { });
            EngineHost.RunFrames(60);
            Assert.Equal(inboxes, GameRun.Server.State.Accounts.Sum(x => x.Inbox.Count));
        }

        // The login screen opened from a screen, refused and then closed: each time back on that screen.
        static void LoginRefusedThenClosedFrom(string screen)
        {
            foreach (string end in new[] { "OnLoginClick", "CloseWindow" })
            {
                GameRun.Click(screen, "OnFBIconClicked");
                Assert.True(GameRun.IsActive("FBLoginLogoutScreen"));
                GameRun.Click("FBLoginLogoutScreen", end);
                Assert.False(PPLSDK.IsLoggedIn);
                Assert.False(GameRun.IsActive("FBLoginLogoutScreen"));
                Assert.True(GameRun.IsActive(screen), screen + " after " + end);
            }
        }

        // From the briefing: a refused login and the close button each lead back to the briefing.
        [Fact]
        public void ARefusedOrClosedLoginLeadsBackToTheBriefing()
        {
            GameRun.Returning(3, MapRun.SkipMapTutorials);
            GameRun.Click("Level3", "OnCubeClicked");
            LoginRefusedThenClosedFrom("MapLevelBriefingScreen");
        }

        // The leaderboards go online only for a Facebook login: a device player's init sequence ends (with the
        // device's cache) and a refresh answers false at once, without asking the server.
        [Fact]
        public void LeaderboardsStartOfflineForADevicePlayer()
        {
            GameRun.Boot();
            bool? initialised = null;
            NorneRel.Services.StartSequence("LeaderboardsInit", ok => initialised = ok, PPLSDK.FriendStore);
            Assert.True(EngineHost.RunUntil(() => initialised.HasValue, 600));
            Assert.True(initialised.Value);

            var leaderboards = NorneRel.Services.GetService<ILeaderboardsManager>();
            Assert.True(leaderboards.Initialized);
            bool? refreshed = null;
            leaderboards.RefreshLevelRanking(1, 10, ok => refreshed = ok);
            Assert.False(refreshed);
        }

        // The headers a caller adds (the passport query's method override) go out with the request, as the
        // handler's own request log shows.
        [Fact]
        public void TheHeadersACallerAddsGoOutWithTheRequest()
        {
            GameRun.Boot();
            BackendResult result = null;
            var log = GameRun.CaptureLog(() =>
            {
                PPLSDK.BackendHandler.MakeBackendRequest(BackendURL.MessageCount, r => result = r, (IJsonSerializable)null, IWWW2_HttpMethod.AUTO,
                    new System.Collections.Hashtable { { "X-HTTP-Method-Override", "GET" } });
                Assert.True(EngineHost.RunUntil(() => result != null, 600));
            });
            Assert.Contains(log, l => l.StartsWith("url ") && l.Contains("X-HTTP-Method-Override:GET"));
        }
    }
}
