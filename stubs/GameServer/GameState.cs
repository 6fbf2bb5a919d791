// Stand-in for the game's servers: what the server keeps in memory. Accounts are found by device id (or
// Facebook id) and carry their access token, level progress, items (gold and hearts, called tickets),
// inbox, devices, advertising ids, rewards, gifts, the data center's key/value store with its revision,
// and the purchases they asked to verify.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class GameState
    {
        public const int StartingTickets = 5;

        private readonly List<Account> accounts = new List<Account>();
        private int nextUserId = 1;
        private int nextMessageId = 1;
        private int nextOrderId = 1;

        /// <summary>Every route works under this lock.</summary>
        public object Sync { get; } = new object();

        public IReadOnlyList<Account> Accounts => accounts;

        public List<JObject> AnalyticsEvents { get; } = new List<JObject>();

        public Account ByDevice(string deviceId) => accounts.FirstOrDefault(a => a.DeviceId == deviceId);

        public Account ByUserId(string userId) => accounts.FirstOrDefault(a => a.UserId.ToString() == userId);

        public Account ByUserItemId(string userItemId) => accounts.FirstOrDefault(a => a.UserItemId.ToString() == userItemId);

        public Account ByToken(string token) =>
            string.IsNullOrEmpty(token) ? null : accounts.FirstOrDefault(a => a.Token == token);

        /// <summary>The account a message "to" names: its Facebook id, or its user id.</summary>
        public Account BySocialOrUserId(string id) =>
            accounts.FirstOrDefault(a => a.FacebookId != null && a.FacebookId == id) ?? ByUserId(id);

        public Account CreateAccount(string deviceId)
        {
            var account = new Account
            {
                UserId = nextUserId,
                UserItemId = 1000 + nextUserId,
                DeviceId = deviceId,
                Tickets = StartingTickets,
                LastTicketAdded = DateTime.UtcNow
            };
            nextUserId++;
            accounts.Add(account);
            return account;
        }

        public string NewMessageId() => "m" + nextMessageId++;

        public string NewOrderId() => "order" + nextOrderId++;
    }

    public class Account
    {
        public int UserId;
        public int UserItemId;
        public string DeviceId;
        public string DeviceModel;
        public string FacebookId;
        public string FirstName;
        public string Token;
        public DateTime TokenExpiry;

        // progress
        public Dictionary<int, int> LevelScores = new Dictionary<int, int>();
        public Dictionary<int, Chapter> Chapters = new Dictionary<int, Chapter>();
        public List<string> Charms = new List<string>();
        public DateTime LastPlayed;

        // items
        public int Gold;
        public int Tickets;
        public DateTime LastTicketAdded;
        public List<JToken> Bought = new List<JToken>();
        public List<JToken> StartedLevels = new List<JToken>();

        public List<Message> Inbox = new List<Message>();
        public List<JObject> Devices = new List<JObject>();
        public List<string> AdvertisingTokens = new List<string>();
        public List<JObject> Rewards = new List<JObject>();
        public Dictionary<string, Gift> Gifts = new Dictionary<string, Gift>();
        public List<JToken> PurchasesToVerify = new List<JToken>();
        public List<JObject> Orders = new List<JObject>();

        // data center
        public Dictionary<string, string> Data = new Dictionary<string, string>();
        public int Revision;

        public string SocialId => FacebookId ?? UserId.ToString();
    }

    public class Chapter
    {
        public string Status = "locked";
        public List<string> Friends = new List<string>();
        public int BoughtMapPieces;
    }

    public class Message
    {
        public string Id;
        public string From;
        public string Type;
        public int LevelId;
        public string Extra;
    }

    public class Gift
    {
        public string GiftType;
        public int? LevelNumber;
        public int Amount;
    }
}
