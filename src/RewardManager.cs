/*
 * Manages gold rewards: the reward catalog comes from the JSON file "RewardDetailList", while the
 * redemption history and unsent transactions are kept in local storage and the history is also
 * merged from the backend. RedeemReward checks availability, records the redemption, gives gold,
 * queues a JSON transaction string, saves and tries to send. Sending moves the pending list into
 * sendingRewardTransactionList, so at most one POST is in flight; redemptions made meanwhile go
 * into a fresh pending list, and a failed batch is put back. Init can first absorb a previous
 * player's storage and reports the first send result through a one-shot callback.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using JsonFx.Json;

public class RewardManager
{
    private ILocalStorage localStorageHandler;
    private IBackendHandler backendHandler;
    private Action<bool> initCallback;
    private RewardTransactionList pendingRewardTransactionList = new RewardTransactionList();
    private RewardTransactionList sendingRewardTransactionList;
    private RedeemedRewardList redeemedRewardList;
    private RewardDetailList rewardDetailList;
    private GoldStore goldStore;

    /// <summary>
    /// Loads the catalog and local data at once; the backend history request is only started here
    /// and merges in later.
    /// </summary>
    public RewardManager(ILocalStorage localStorage, IBackendHandler backendHandler, GoldStore goldStore)
    {
        this.localStorageHandler = localStorage;
        this.backendHandler = backendHandler;
        this.goldStore = goldStore;
        this.rewardDetailList = FileManager.LoadJson<RewardDetailList>("RewardDetailList");
        if (rewardDetailList == null)
        {
            // With an empty catalog, IsRewardAvailable returns false for every reward.
            rewardDetailList = new RewardDetailList();
        }
        loadLocally();
        loadRedeemedRewardList();
    }

    /// <summary>
    /// The callback fires exactly once: at once when there is nothing to send or no backend,
    /// otherwise after the send chain ends.
    /// </summary>
    public void Init(Action<bool> initCallback, ILocalStorage previousLocalStorage = null)
    {
        this.initCallback = initCallback;
        if (previousLocalStorage != null)
        {
            mergeOldRewardTransaction(previousLocalStorage);
        }
        SendPendingRewardTrasection();
    }

    /// <summary>
    /// An unknown reward is unavailable and a reward never redeemed is available. After one
    /// redemption, level rewards need a non-zero level whose gate status matches the reward and
    /// that is not yet in LevelIdList; reusable rewards need their cooldown to have passed; other
    /// types stay unavailable.
    /// </summary>
    public bool IsRewardAvailable(string rewardId, int levelId = 0)
    {
        BaseRewardDetail reward = rewardDetailList.ContentList.FirstOrDefault(m => m.RewardId == rewardId);
        if (reward == null)
        {
            return false;
        }
        RedeemedReward redeemedReward = redeemedRewardList.FirstOrDefault(r => r.RewardId == rewardId);
        if (redeemedReward == null)
        {
            return true;
        }
        if (reward is AllLevelRewardDetail)
        {
            AllLevelRewardDetail detail = reward as AllLevelRewardDetail;
            if (levelId == 0)
            {
                return false;
            }
            if (detail.IsGateNode && !UserProgress.IsGateLevel(levelId))
            {
                return false;
            }
            if (!detail.IsGateNode && UserProgress.IsGateLevel(levelId))
            {
                return false;
            }
            if (redeemedReward.LevelIdList.Contains(levelId))
            {
                return false;
            }
            return true;
        }
        if (reward is ReuseRewardDetail)
        {
            ReuseRewardDetail detail = reward as ReuseRewardDetail;
            // E.g. last redeemed at 09:00 with a 24-hour cooldown: available again only after
            // 09:00 the next day.
            if (redeemedReward.LastRedeemedTime.AddHours(detail.CoolDownInHours) < DateTime.Now)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Returns the gold granted, or 0 when the reward is not available.
    /// </summary>
    public int RedeemReward(string rewardId, int levelId = 0)
    {
        if (!IsRewardAvailable(rewardId, levelId))
        {
            return 0;
        }
        BaseRewardDetail reward = rewardDetailList.ContentList.First(m => m.RewardId == rewardId);
        RedeemedReward redeemedReward = redeemedRewardList.FirstOrDefault(r => r.RewardId == rewardId);
        if (redeemedReward == null)
        {
            // A first redemption with level 0 gets no LevelIdList here.
            redeemedReward = new RedeemedReward() { RewardId = rewardId, LastRedeemedTime = DateTime.Now };
            if (levelId != 0)
            {
                redeemedReward.LevelIdList = new List<int>() { levelId };
            }
            
            redeemedRewardList.Add(redeemedReward);
        }
        else
        {
            redeemedReward.LastRedeemedTime = DateTime.Now;
            if (levelId != 0)
            {
                redeemedReward.LevelIdList.Add(levelId);
            }
        }
        
        // Gold is given and the transaction queued and saved before any sending, so the reward
        // stands even if the upload fails.
        goldStore.GiveGold(reward.GoldAmount);

        createRewardTransaction(redeemedReward.RewardId, levelId, DateTime.Now);
        saveLocally();
        SendPendingRewardTrasection();
        return reward.GoldAmount;
    }

    public void SendPendingRewardTrasection()
    {
        if (backendHandler == null)
        {
            invokeInitCallback(true);
            return;
        }
        // While a batch is in flight, new calls return at once; sendingCallback sends what piled
        // up once the batch succeeds.
        if (sendingRewardTransactionList != null || pendingRewardTransactionList.Count == 0)
        {
            invokeInitCallback(true);
            return;
        }
        // Swapping the lists makes transactions created during the request land in the new pending
        // list rather than the batch being sent.
        sendingRewardTransactionList = pendingRewardTransactionList;
        pendingRewardTransactionList = new RewardTransactionList();
        string url = string.Format(BackendURL.RedeemRewards, backendHandler.GetUserItemID());
        backendHandler.MakeBackendRequest(url, sendingCallback, sendingRewardTransactionList, IWWW2_HttpMethod.POST, null);
    }

    private void sendingCallback(BackendResult result)
    {
        if (result.Success)
        {
            // If more transactions queued up, the init callback waits for that next send instead
            // of firing now.
            sendingRewardTransactionList = null;
            if (pendingRewardTransactionList.Count > 0)
            {
                SendPendingRewardTrasection();
            }
            else
            {
                invokeInitCallback(true);
                saveLocally();
            }
        }
        else
        {
            // The failed batch is appended after any newer pending transactions, so it is retried
            // on the next send.
            pendingRewardTransactionList.AddRange(sendingRewardTransactionList);
            sendingRewardTransactionList = null;
            invokeInitCallback(false);
            saveLocally();
        }
    }

    /// <summary>
    /// Clears the callback after one call so later sends do not report to Init's caller again.
    /// </summary>
    private void invokeInitCallback(bool result)
    {
        if (initCallback != null)
        {
            initCallback(result);
        }
        initCallback = null;
    }

    private void createRewardTransaction(string rewardId, int levelId, DateTime redeemedAt)
    {
        rewardTransaction rt = new rewardTransaction();
        // Each transaction is serialized on its own into a JSON string; level stays null for level
        // 0.
        rt.eventId = rewardId;
        if (levelId != 0)
        {
            rt.level = levelId;
        }
        rt.redeemedAt = redeemedAt;
        string serializedMessage = JsonWriter.Serialize(rt);
        pendingRewardTransactionList.Add(serializedMessage);
    }

    private void loadRedeemedRewardList()
    {
        if (backendHandler == null)
        {
            return;
        }
        string url = string.Format(BackendURL.Rewards, backendHandler.GetUserItemID());
        // Failures are ignored; only a successful response is merged and saved.
        backendHandler.MakeBackendRequest(url, result =>
        {
            if (result.Success)
            {
                rewardResultList list = JsonReader.Deserialize<rewardResultList>(result.Body);
                mergeredeemedRewardList(redeemedRewardList, list);
                saveLocally();
            }
        });
    }

    /// <summary>
    /// For each remote record, the remote time overwrites the local LastRedeemedTime and the remote
    /// level is added if new; unknown rewards are added as new entries.
    /// </summary>
    private void mergeredeemedRewardList(RedeemedRewardList localRedeemedRewardList, rewardResultList remoteRedeemedRewardList)
    {
        foreach (rewardResult remoteReward in remoteRedeemedRewardList.rewards)
        {
            RedeemedReward localRedeemedReward = localRedeemedRewardList.Find(r => r.RewardId == remoteReward.eventId);
            if (localRedeemedReward != null)
            {
                localRedeemedReward.LastRedeemedTime = remoteReward.redeemedAt;
                if (remoteReward.level != 0 && !localRedeemedReward.LevelIdList.Contains(remoteReward.level))
                {
                    localRedeemedReward.LevelIdList.Add(remoteReward.level);
                }
            }
            else
            {
                RedeemedReward r = new RedeemedReward() { RewardId = remoteReward.eventId, LastRedeemedTime = remoteReward.redeemedAt };
                if (remoteReward.level != 0)
                {
                    r.LevelIdList.Add(remoteReward.level);
                }               
                localRedeemedRewardList.Add(r);
            }
        }
    }

    private void loadLocally()
    {
        redeemedRewardList = localStorageHandler.LoadUserData<RedeemedRewardList>(string.Empty, true);
        pendingRewardTransactionList = localStorageHandler.LoadUserData<RewardTransactionList>(string.Empty, true);
    }

    private void saveLocally()
    {
        // The in-flight batch is not part of pendingRewardTransactionList, so it is not in what is
        // saved here.
        localStorageHandler.SaveUserData(redeemedRewardList, string.Empty);
        localStorageHandler.SaveUserData(pendingRewardTransactionList, string.Empty);
    }

    /// <summary>
    /// Moves the previous player's pending transactions and redemption history into the current
    /// ones, then empties and saves the old storage so the same data cannot be merged twice.
    /// </summary>
    private void mergeOldRewardTransaction(ILocalStorage persistentStoreForPreviousPlayer)
    {
        RewardTransactionList oldRewardTransactionListForOldPlayer = persistentStoreForPreviousPlayer.LoadUserData<RewardTransactionList>(string.Empty, true);
        if (oldRewardTransactionListForOldPlayer != null)
        {
            pendingRewardTransactionList.MergeWith(oldRewardTransactionListForOldPlayer);
            oldRewardTransactionListForOldPlayer.GenerateDefaultData();
            persistentStoreForPreviousPlayer.SaveUserData(oldRewardTransactionListForOldPlayer, string.Empty);
        }
        RedeemedRewardList redeemedRewardListForOldPlayer = persistentStoreForPreviousPlayer.LoadUserData<RedeemedRewardList>(string.Empty, true);
        if (redeemedRewardListForOldPlayer != null)
        {
            redeemedRewardList.MergeWith(redeemedRewardListForOldPlayer);
            redeemedRewardListForOldPlayer.GenerateDefaultData();
            persistentStoreForPreviousPlayer.SaveUserData(redeemedRewardListForOldPlayer, string.Empty);
        }
        saveLocally();
    }

    private class rewardTransaction
    {
        public string eventId;
        public Nullable<int> level;
        public DateTime redeemedAt;
    }

    private class rewardResultList
    {
        public rewardResult[] rewards;
    }

    /// <summary>
    /// Field defaults apply when the JSON lacks them: level 0 counts as no level and redeemedAt is
    /// the time of parsing.
    /// </summary>
    private class rewardResult
    {
        public int level;
        public string eventId = string.Empty;
        public DateTime redeemedAt = DateTime.Now;
    }
}

/// <summary>
/// A list of already-serialized JSON transaction strings, sent as one body.
/// </summary>
public class RewardTransactionList : List<string>, IJsonSerializable, IUserData
{
    public void GenerateDefaultData()
    {
        Clear();
    }
    
    /// <summary>
    /// Appends without removing duplicates.
    /// </summary>
    public void MergeWith(RewardTransactionList oldRewardTransactionList)
    {
        AddRange(oldRewardTransactionList);
    }
    
    /// <summary>
    /// Joins the raw strings, e.g. items a and b give { "rewards":[a,b]} and an empty list gives {
    /// "rewards":[]}.
    /// </summary>
    public string ToJson()
    {
        bool firstTime = true;
        string ret = "{ \"rewards\":[";
        foreach (string s in this)
        {
            if (firstTime)
            {
                firstTime = false;
            }
            else
            {
                ret += ",";
            }
            ret += s;
        }
        ret += "]}";
        return ret;
    }
}
