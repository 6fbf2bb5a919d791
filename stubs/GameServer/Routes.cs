// Stand-in for the game's servers: the endpoints the game calls and the replies it reads, built from what
// the server was sent. Game API under /api/v2, the data center's store under /datacubes, the passport under
// /passport, leaderboards under /tiptop, purchase verification under /purchases (always refused), the
// analytics events under /analytics. Calls for a user need that user's access token.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Routes
    {
        private static readonly string[] ProgressActions =
            { "finishLevel", "unlockLevel", "unlockChapter", "buyCharm", "unlockGate", "addFriendMapPiece", "buyMapPiece" };

        private readonly GameState state;

        public Routes(GameState state)
        {
            this.state = state;
        }

        public Reply Answer(Call call)
        {
            lock (state.Sync)
            {
                string path = call.Path;
                Match m;

                if (path == string.Empty) return Reply.Ok(new JObject { ["server"] = "game server stand-in" });

                if (path == "/api/v2/login/mobile_device" && call.Method == "POST") return LoginByDevice(call);
                if (path == "/api/v2/login/facebook" && call.Method == "POST")
                    return Reply.Error(403, "Facebook tokens cannot be verified here");

                if ((m = Regex.Match(path, @"^/api/v2/users/([^/]+)/(.+)$")).Success)
                    return UserCall(call, m.Groups[1].Value, m.Groups[2].Value);

                if ((m = Regex.Match(path, @"^/api/v2/user_items/([^/]+)(?:/(.+))?$")).Success)
                    return UserItemCall(call, m.Groups[1].Value, m.Groups[2].Success ? m.Groups[2].Value : string.Empty);

                if ((m = Regex.Match(path, @"^/api/v2/stores/facebook/payments(?:/([^/]+))?$")).Success)
                    return Payment(call, m.Groups[1].Success ? m.Groups[1].Value : null);

                if (Regex.IsMatch(path, @"^/purchases/[^/]+/[^/]+$")) return VerifyPurchase(call);

                if ((m = Regex.Match(path, @"^/datacubes/users/([^/]+)/([^/]+)$")).Success)
                    return DataStore(call, m.Groups[1].Value, m.Groups[2].Value);

                if ((m = Regex.Match(path, @"^/passport/([^/]+)/(login|users)$")).Success)
                    return m.Groups[2].Value == "login" ? PassportLogin(call) : PassportUsers(call);

                if ((m = Regex.Match(path, @"^/tiptop/leaderboards(?:/(\d+)(?:/users/([^/]+))?)?$")).Success)
                    return Leaderboards(call, m.Groups[1].Success ? m.Groups[1].Value : null, m.Groups[2].Success ? m.Groups[2].Value : null);

                if (path == "/analytics/events" && call.Method == "POST") return AnalyticsEvents(call);

                return Reply.Error(404, "no such endpoint: " + call.Method + " " + path);
            }
        }

        #region Login

        private Reply LoginByDevice(Call call)
        {
            string deviceId = (string)call.Json["deviceId"];
            if (string.IsNullOrEmpty(deviceId)) return Reply.Error(400, "deviceId missing");

            Account account = state.ByDevice(deviceId) ?? state.CreateAccount(deviceId);
            IssueToken(account);
            return Reply.Ok(AccountJson(account));
        }

        private static void IssueToken(Account account)
        {
            account.Token = Guid.NewGuid().ToString("N");
            account.TokenExpiry = DateTime.UtcNow.AddDays(30);
        }

        private static JObject AccountJson(Account account) => new JObject
        {
            ["userId"] = account.UserId,
            ["userItemId"] = account.UserItemId,
            ["firstName"] = account.FirstName,
            ["facebookId"] = account.FacebookId,
            ["accessToken"] = account.Token,
            ["accessTokenExpiry"] = account.TokenExpiry.ToString("o")
        };

        #endregion

        #region /api/v2/users/{id}/...

        private Reply UserCall(Call call, string userId, string rest)
        {
            Account account = state.ByUserId(userId);
            if (account == null) return Reply.Error(404, "unknown user " + userId);
            if (call.Token != account.Token) return Reply.Error(401, "invalid access token");

            switch (rest)
            {
                case "game_progress":
                    if (call.Method == "POST") ApplyProgress(account, call.Json["events"] as JArray);
                    return Reply.Ok(ProgressJson(account));
                case "facebook_friends/level_progress":
                    return Reply.Ok(FriendProgress(account));
                case "facebook_friends/game_score":
                    return Reply.Ok(FriendScores(account));
                case "messages":
                    if (call.Method == "POST") return PostMessages(account, call.Json);
                    return Reply.Ok(new JObject { ["messages"] = new JArray(account.Inbox.Select(MessageJson)) });
                case "message_count":
                    return Reply.Ok(new JObject { ["messageCount"] = account.Inbox.Count });
                case "devices":
                    if (call.Method == "POST" && call.Json is JObject device) account.Devices.Add(device);
                    return Reply.Ok(new JObject { ["devices"] = new JArray(account.Devices) });
            }
            return Reply.Error(404, "no such endpoint: " + call.Path);
        }

        private static void ApplyProgress(Account account, JArray events)
        {
            if (events == null) return;
            var boughtPieces = new Dictionary<int, int>();

            foreach (JToken e in events)
            {
                string action = ActionName(e["eventType"]);
                string[] attr = (e["attr"] as JArray)?.Select(a => (string)a).ToArray() ?? new string[0];
                int first = attr.Length > 0 && int.TryParse(attr[0], out int n) ? n : 0;

                switch (action)
                {
                    case "finishLevel":
                        int score = attr.Length > 1 && int.TryParse(attr[1], out int s) ? s : 0;
                        account.LevelScores[first] = Math.Max(score, account.LevelScores.TryGetValue(first, out int old) ? old : 0);
                        account.LastPlayed = DateTime.UtcNow;
                        break;
                    case "unlockLevel":
                        if (first > 0 && !account.LevelScores.ContainsKey(first)) account.LevelScores[first] = 0;
                        break;
                    case "unlockChapter":
                    case "unlockGate":
                        ChapterOf(account, first).Status = "unlocked";
                        break;
                    case "buyCharm":
                        if (attr.Length > 0 && !account.Charms.Contains(attr[0])) account.Charms.Add(attr[0]);
                        break;
                    case "addFriendMapPiece":
                        Chapter chapter = ChapterOf(account, first);
                        if (attr.Length > 1 && !chapter.Friends.Contains(attr[1])) chapter.Friends.Add(attr[1]);
                        break;
                    case "buyMapPiece":
                        boughtPieces[first] = (boughtPieces.TryGetValue(first, out int count) ? count : 0) + 1;
                        break;
                }
            }

            // Each save sends every bought piece again, so the count sent is the count owned.
            foreach (var pieces in boughtPieces)
            {
                Chapter chapter = ChapterOf(account, pieces.Key);
                chapter.BoughtMapPieces = Math.Max(chapter.BoughtMapPieces, pieces.Value);
            }
        }

        private static string ActionName(JToken eventType)
        {
            if (eventType == null) return null;
            if (eventType.Type == JTokenType.Integer)
            {
                int index = (int)eventType;
                return index >= 0 && index < ProgressActions.Length ? ProgressActions[index] : null;
            }
            return (string)eventType;
        }

        private static Chapter ChapterOf(Account account, int levelId)
        {
            if (!account.Chapters.TryGetValue(levelId, out Chapter chapter))
            {
                chapter = new Chapter();
                account.Chapters[levelId] = chapter;
            }
            return chapter;
        }

        private static JObject ProgressJson(Account account) => new JObject
        {
            ["charms"] = new JArray(account.Charms),
            ["levelData"] = new JArray(account.LevelScores.OrderBy(l => l.Key)
                .Select(l => new JObject { ["levelID"] = l.Key, ["score"] = l.Value })),
            ["chapterData"] = new JArray(account.Chapters.OrderBy(c => c.Key).Select(c => new JObject
            {
                ["levelID"] = c.Key,
                ["status"] = c.Value.Status,
                ["friends"] = new JArray(c.Value.Friends),
                ["boughtMapPieces"] = c.Value.BoughtMapPieces
            }))
        };

        // The server knows no friendships of its own: the friends of a player are the other accounts that
        // logged in with Facebook.
        private IEnumerable<Account> FriendsOf(Account account) =>
            state.Accounts.Where(a => a != account && a.FacebookId != null);

        private JArray FriendProgress(Account account)
        {
            var byLevel = FriendsOf(account)
                .Where(f => f.LevelScores.Count > 0)
                .GroupBy(f => f.LevelScores.Keys.Max())
                .OrderBy(g => g.Key);
            return new JArray(byLevel.Select(g => new JObject
            {
                ["LevelId"] = g.Key,
                ["FriendSocialIds"] = new JArray(g.Select(f => f.FacebookId)),
                ["LastPlayTimes"] = new JArray(g.Select(f => f.LastPlayed.ToString("o")))
            }));
        }

        private JArray FriendScores(Account account)
        {
            var friends = FriendsOf(account).ToList();
            var levels = friends.SelectMany(f => f.LevelScores.Where(l => l.Value > 0).Select(l => l.Key)).Distinct().OrderBy(l => l);
            return new JArray(levels.Select(level => new JObject
            {
                ["LevelId"] = level,
                ["FriendScoreList"] = new JArray(friends
                    .Where(f => f.LevelScores.TryGetValue(level, out int sc) && sc > 0)
                    .OrderByDescending(f => f.LevelScores[level])
                    .Select(f => new JObject { ["SocialId"] = f.FacebookId, ["Score"] = f.LevelScores[level] }))
            }));
        }

        private Reply PostMessages(Account sender, JToken body)
        {
            int sent = 0, acknowledged = 0, unknown = 0;

            foreach (JToken request in body["requests"] as JArray ?? new JArray())
            {
                Account recipient = state.BySocialOrUserId((string)request["to"]);
                if (recipient == null)
                {
                    unknown++;
                    continue;
                }
                recipient.Inbox.Add(new Message
                {
                    Id = (string)request["fbRequestID"] ?? state.NewMessageId(),
                    From = sender.SocialId,
                    Type = (string)request["type"],
                    LevelId = (int?)request["levelID"] ?? 0,
                    Extra = (string)request["extra"]
                });
                sent++;
            }

            foreach (JToken id in body["acknowledgements"] as JArray ?? new JArray())
            {
                acknowledged += sender.Inbox.RemoveAll(message => message.Id == (string)id);
            }

            return Reply.Ok(new JObject { ["sent"] = sent, ["acknowledged"] = acknowledged, ["unknownRecipients"] = unknown });
        }

        private static JObject MessageJson(Message message) => new JObject
        {
            ["fbRequestID"] = message.Id,
            ["from"] = message.From,
            ["type"] = message.Type,
            ["levelID"] = message.LevelId,
            ["extra"] = message.Extra
        };

        #endregion

        #region /api/v2/user_items/{id}/...

        private Reply UserItemCall(Call call, string userItemId, string rest)
        {
            Account account = state.ByUserItemId(userItemId);
            if (account == null) return Reply.Error(404, "unknown user item " + userItemId);
            if (call.Token != account.Token) return Reply.Error(401, "invalid access token");

            JToken body = call.Json;
            switch (rest)
            {
                case "":
                    return Reply.Ok(ItemsJson(account));
                case "gold":
                    account.Gold += Math.Max(0, (int?)body["amount"] ?? 0);
                    return Reply.Ok(ItemsJson(account));
                case "remove_gold":
                    // Taken as reported: gold gained by other routes or in an earlier run never reached this server.
                    account.Gold -= Math.Max(0, (int?)body["amount"] ?? 0);
                    return Reply.Ok(ItemsJson(account));
                case "buy":
                    // Prices are the game's; the server records what was bought and adds bought hearts.
                    account.Bought.Add(body);
                    if ((string)body["itemType"] == "heart" && body["items"] is JArray hearts)
                        account.Tickets += hearts.Sum(h => h.Type == JTokenType.Integer ? (int)h : 0);
                    return Reply.Ok(ItemsJson(account));
                case "ticket":
                    int tickets = (int?)body["ticket"] ?? 0;
                    account.Tickets = Math.Max(0, account.Tickets + ((string)body["actionType"] == "remove" ? -tickets : tickets));
                    account.LastTicketAdded = DateTime.UtcNow;
                    return Reply.Ok(ItemsJson(account));
                case "start_level":
                    if (account.Tickets <= 0) return new Reply(400, ItemsJson(account, "no tickets left"));
                    account.Tickets--;
                    account.StartedLevels.Add(body);
                    return Reply.Ok(ItemsJson(account, string.Empty));
                case "advertising_tokens":
                    string adId = (string)body["advertisingToken"];
                    if (!string.IsNullOrEmpty(adId) && !account.AdvertisingTokens.Contains(adId)) account.AdvertisingTokens.Add(adId);
                    return Reply.Ok(new JObject { ["advertisingTokens"] = new JArray(account.AdvertisingTokens) });
                case "redeem_rewards":
                    foreach (JToken reward in body["rewards"] as JArray ?? new JArray())
                    {
                        JObject redeemed = reward.Type == JTokenType.String ? JObject.Parse((string)reward) : reward as JObject;
                        if (redeemed != null) account.Rewards.Add(redeemed);
                    }
                    return Reply.Ok(RewardsJson(account));
                case "rewards":
                    return Reply.Ok(RewardsJson(account));
                case "gifts":
                    if (call.Method == "POST")
                    {
                        ChangeGifts(account, body["addGifts"] as JArray, +1);
                        ChangeGifts(account, body["useGifts"] as JArray, -1);
                    }
                    return Reply.Ok(new JObject
                    {
                        ["gifts"] = new JArray(account.Gifts.Values.Where(g => g.Amount > 0).Select(g => new JObject
                        {
                            ["levelNumber"] = g.LevelNumber,
                            ["giftType"] = g.GiftType,
                            ["giftAmount"] = g.Amount
                        }))
                    });
            }
            return Reply.Error(404, "no such endpoint: " + call.Path);
        }

        private static JObject ItemsJson(Account account, string message = null)
        {
            // No "gold": the prices of bought items and the gold of redeemed rewards are the game's, so this server
            // cannot know the true balance; the game's own balance stands (a stated one would undo purchases).
            var items = new JObject
            {
                ["ticket"] = account.Tickets,
                ["lastTicketAdded"] = account.LastTicketAdded.ToString("o"),
                ["currentTime"] = DateTime.UtcNow.ToString("o"),
                ["systemMessage"] = string.Empty
            };
            if (message != null) items["errorMessage"] = message;
            return items;
        }

        private static JObject RewardsJson(Account account) => new JObject
        {
            ["rewards"] = new JArray(account.Rewards.Select(r => new JObject
            {
                ["eventId"] = r["eventId"],
                ["level"] = r["level"] ?? 0,
                ["redeemedAt"] = r["redeemedAt"]
            }))
        };

        private static void ChangeGifts(Account account, JArray gifts, int change)
        {
            foreach (JToken gift in gifts ?? new JArray())
            {
                string type = (string)gift["giftType"];
                int? level = (int?)gift["levelNumber"];
                string key = type + "|" + level;
                if (!account.Gifts.TryGetValue(key, out Gift kept))
                {
                    kept = new Gift { GiftType = type, LevelNumber = level };
                    account.Gifts[key] = kept;
                }
                kept.Amount = Math.Max(0, kept.Amount + change);
            }
        }

        #endregion

        #region Purchases

        private Reply Payment(Call call, string orderId)
        {
            Account account = state.ByToken(call.Token);
            if (account == null) return Reply.Error(401, "invalid access token");

            if (orderId == null && call.Method == "POST")
            {
                var order = new JObject { ["requestId"] = state.NewOrderId(), ["productId"] = call.Json["productId"], ["status"] = "pending" };
                account.Orders.Add(order);
                return Reply.Ok(new JObject { ["requestId"] = order["requestId"] });
            }

            // Orders are never paid here.
            JObject known = account.Orders.FirstOrDefault(o => (string)o["requestId"] == orderId);
            if (known == null) return Reply.Error(404, "unknown order " + orderId);
            return new Reply(402, new JObject { ["requestId"] = orderId, ["status"] = "refused", ["valid"] = false });
        }

        // Purchase verification always refuses.
        private Reply VerifyPurchase(Call call)
        {
            Account account = state.ByToken(call.Token);
            if (account != null) account.PurchasesToVerify.Add(call.Json);
            return Reply.Ok(new JObject { ["valid"] = false, ["error"] = "purchase not verified" });
        }

        #endregion

        #region Data center store

        private Reply DataStore(Call call, string userId, string game)
        {
            Account account = state.ByUserId(userId);
            if (account == null) return Reply.Error(404, "unknown user " + userId);
            if (call.Token != account.Token) return Reply.Error(401, "invalid access token");

            if (call.Method == "PUT" || call.Method == "POST")
            {
                JToken body = call.Json;
                if (!(body["operations"] is JArray operations)) return Reply.Error(400, "MissingOperations");

                foreach (JToken operation in operations)
                {
                    string key = (string)operation["key"];
                    if (string.IsNullOrEmpty(key)) return Reply.Error(400, "InvalidOperation");
                    string value = ValueText(operation["value"]);
                    if (value == null) account.Data.Remove(key);
                    else account.Data[key] = value;
                }
                account.Revision++;
            }

            return Reply.Ok(new JObject
            {
                ["id"] = account.UserId.ToString(),
                ["game"] = game,
                ["data"] = JObject.FromObject(account.Data),
                ["revision"] = account.Revision
            });
        }

        // Values are kept as the game writes them into its own store: text as is, numbers as written,
        // true/false as "True"/"False", null as removed.
        private static string ValueText(JToken value)
        {
            if (value == null || value.Type == JTokenType.Null) return null;
            switch (value.Type)
            {
                case JTokenType.String: return (string)value;
                case JTokenType.Boolean: return (bool)value ? "True" : "False";
                case JTokenType.Integer:
                case JTokenType.Float: return ((JValue)value).ToString(CultureInfo.InvariantCulture);
                default: return value.ToString(Newtonsoft.Json.Formatting.None);
            }
        }

        #endregion

        #region Passport and leaderboards

        private Reply PassportLogin(Call call)
        {
            JToken body = call.Json;
            if (body["facebook_token"] != null) return Reply.Error(403, "Facebook tokens cannot be verified here");

            string deviceId = (string)body["device"]?["id"];
            if (string.IsNullOrEmpty(deviceId)) return Reply.Error(400, "device id missing");

            Account account = state.ByDevice(deviceId) ?? state.CreateAccount(deviceId);
            account.DeviceModel = (string)body["device"]["model"] ?? account.DeviceModel;
            IssueToken(account);
            return Reply.Ok(new JObject { ["id"] = account.UserId.ToString(), ["access_token"] = account.Token });
        }

        private Reply PassportUsers(Call call)
        {
            if (state.ByToken(call.Token) == null) return Reply.Error(401, "invalid access token");

            IEnumerable<string> ids = (call.Json["ids"] as JArray)?.Select(i => (string)i)
                                      ?? (call.Query["ids"] ?? string.Empty).Split(',');
            var users = ids.Select(state.ByUserId).Where(a => a != null).Distinct().Select(a => new JObject
            {
                ["id"] = a.UserId.ToString(),
                ["facebook_id"] = a.FacebookId,
                ["facebook_name"] = a.FirstName
            });
            return Reply.Ok(new JObject { ["users"] = new JArray(users) });
        }

        private Reply Leaderboards(Call call, string level, string participant)
        {
            if (state.ByToken(call.Token) == null) return Reply.Error(401, "invalid access token");

            bool dense = (call.Query["ranking"] ?? "dense").IndexOf("dense", StringComparison.OrdinalIgnoreCase) >= 0;
            int length = int.TryParse(call.Query["length"], out int l) ? l : 10;

            if (level == null)
            {
                int offset = int.TryParse(call.Query["offset"], out int o) ? o : 0;
                int limit = int.TryParse(call.Query["limit"], out int li) ? li : int.MaxValue;
                var levels = state.Accounts.SelectMany(a => a.LevelScores.Keys).Distinct().OrderBy(x => x).Skip(offset).Take(limit);
                return Reply.Ok(new JObject { ["leaderboards"] = new JArray(levels.Select(x => Board(x, length, dense))) });
            }

            int levelId = int.Parse(level);
            if (participant == null) return Reply.Ok(Board(levelId, length, dense));

            JObject entry = Ranked(levelId, dense).FirstOrDefault(e => (string)e["id"] == participant);
            return entry != null ? Reply.Ok(entry) : Reply.Error(404, "no score for " + participant + " at level " + levelId);
        }

        private JObject Board(int levelId, int length, bool dense) => new JObject
        {
            ["level_id"] = levelId.ToString(),
            ["leaderboard"] = new JArray(Ranked(levelId, dense).Take(length))
        };

        // Values are text, as the game reads each entry as a string map.
        private List<JObject> Ranked(int levelId, bool dense)
        {
            var scores = state.Accounts
                .Where(a => a.LevelScores.TryGetValue(levelId, out int s) && s > 0)
                .Select(a => new { a.UserId, Score = a.LevelScores[levelId] })
                .OrderByDescending(x => x.Score).ThenBy(x => x.UserId).ToList();

            var ranked = new List<JObject>();
            int rank = 0, position = 0, previous = int.MinValue;
            foreach (var x in scores)
            {
                position++;
                if (x.Score != previous)
                {
                    rank = dense ? rank + 1 : position;
                    previous = x.Score;
                }
                ranked.Add(new JObject { ["id"] = x.UserId.ToString(), ["rank"] = rank.ToString(), ["score"] = x.Score.ToString() });
            }
            return ranked;
        }

        #endregion

        private Reply AnalyticsEvents(Call call)
        {
            var events = call.Json["events"] as JArray ?? new JArray();
            foreach (JObject e in events.OfType<JObject>()) state.AnalyticsEvents.Add(e);
            return Reply.Ok(new JObject
            {
                ["results"] = new JArray(events.OfType<JObject>().Select(e => new JObject { ["valid"] = true, ["event"] = e }))
            });
        }
    }
}
