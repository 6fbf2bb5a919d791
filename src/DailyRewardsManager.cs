/*
 * Loads a reward config and one reward file per day, then decides from the days since the last
 * login whether a reward can be claimed, whether a missed day can be bought back, or whether
 * progress starts over. LoadDailyRewards must run before any other member, because CurrentDay,
 * TotalRewards, CatchUpCost and claiming all read the loaded config or reward list.
 * CheckDailyRewards sets the shared catch-up flag. ClaimDailyReward then advances the player's
 * progress, grants gold or pearls and sends analytics. ClaimWithCatchUp buys the missed day and
 * claims it through OnCatchUpBought.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Used to handle daily rewards mechanics.
/// </summary>
public class DailyRewardsManager
{
    // MEMBERS
    /// <summary>
    /// The daily rewards config file
    /// </summary>
    [NonSerialized]
    private DailyRewardsConfig config;
    public const string PATH = "DailyRewards/";
    public const string CONF_FILE = "DailyRewardsConfig";
    public const string DATA_FILE = "Day";
    /// <summary>
    /// Created on first access to Instance and kept for the life of the process.
    /// </summary>
    private static DailyRewardsManager instance = null;

    /// <summary>
    /// All daily rewards data.
    /// </summary>
    [NonSerialized]
    private List<DailyRewardsData> dailyRewards;

    #region CATCH UP

    /// <summary>
    /// Set only by CheckDailyRewards when exactly two days have passed, and cleared again at the
    /// start of each check and after a successful catch-up purchase.
    /// </summary>
    private bool hasCatchUp = false;

    #endregion

    // PROPERTIES

    /// <summary>
    /// The daily rewards manager instance.
    /// </summary>
    public static DailyRewardsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DailyRewardsManager();
            }

            return instance;
        }
    }

    /// <summary>
    /// The total rewards.
    /// </summary>
    public int TotalRewards
    {
        get
        {
            return config.totalDaysOfReward;
        }
    }

    /// <summary>
    /// The day of the current rewards.
    /// </summary>
    public int CurrentDay
    {
        get
        {
            // The stored count is the number of days already claimed, so the next claim is one
            // past it; for example, with 7 days and a count of 7 the result is 8, which wraps back
            // to day 1.
            int DAY = PlayerProfile.GetInstance().GetPlayerRewardCount() + 1;

            if (DAY > config.totalDaysOfReward)
            {
                DAY = 1;
            }

            return DAY;
        }
    }

    /// <summary>
    /// Flag that indicates if the user is on catch up status.
    /// </summary>
    public bool HasCatchUp
    {
        get { return hasCatchUp; }
    }

    /// <summary>
    /// Cost for unlocking catch up.
    /// </summary>
    public int CatchUpCost
    {
        get
        {
            int DAY = (CurrentDay - 1); // Because already increased.
            // The lookup index is clamped into the catchUpValues array. For example, CurrentDay 4
            // gives DAY 3 and index 2. CurrentDay 1 gives DAY 0, which clamps to 0 and is then
            // moved to the last element.
            int TRY_KEY = Mathf.Clamp(DAY - 1, 0, config.catchUpValues.Length - 1);
            
            if (TRY_KEY == 0) // If try key is 0, we are in the end of a cycle.
            {
                // This means the previous cycle was already done, unlock the last element as the catch up cost.
                TRY_KEY = config.catchUpValues.Length - 1;
            }

            return config.catchUpValues[TRY_KEY];
        }
    }

    // FUNCTIONS

    /// <summary>
    /// Loads the daily rewards records.
    /// </summary>
    public void LoadDailyRewards()
    {
        this.dailyRewards = new List<DailyRewardsData>();

        // Sets reader settings.
        JsonReaderSettings settings = new JsonReaderSettings();
        // The type hint field in the JSON selects which reward subclass is built, so one list can
        // hold rewards of different kinds.
        settings.TypeHintName = "__Type"; // So it knows if it is pearl or gold, etc.
        settings.AllowNullValueTypes = true; // Value type like int will have null values.

        // Reads in config file.
        string json = FileManager.LoadAppFile(PATH + CONF_FILE + ".json");
        // Surrounding whitespace is trimmed before the text is parsed.
        json = json.Trim();

        JsonReader reader = new JsonReader(json);
        config = reader.Deserialize<DailyRewardsConfig>();

        // Load the file containing data for each day of the rewards.
        for (int i = 0; i < config.totalDaysOfReward; i++)
        {
            // Day files are numbered from 1, so the loop index is offset to read Day1.json through
            // DayN.json, where N is totalDaysOfReward.
            json = FileManager.LoadAppFile(PATH + DATA_FILE + (i + 1) + ".json");
            json = json.Trim();

            reader = new JsonReader(json);
            DailyRewardsData data = reader.Deserialize<DailyRewardsData>();

            // Attach to all rewards.
            dailyRewards.Add(data);

            reader = null;
        }

        reader = null;
    }

    /// <summary>
    /// Checks whether the player is eligible to get daily rewards.
    /// </summary>
    /// <returns><c>true</c>, if player is eligible to view rewards, <c>false</c> otherwise.</returns>
    public bool CheckDailyRewards()
    {
        // The flag is cleared first so that a catch-up found by an earlier check cannot carry over
        // to this one.
        hasCatchUp = false;

        // Check first for connectivity.
        if(!NetworkConnectivity.HasAvailableInternetConnection())
        {
            // With no connection, the method returns false before reading or resetting any
            // progress.
            Debug.LogError("Cannot proceed to daily rewards checking due to connectivity.");
            return false;
        }

        int lastLoggedIn = PlayerProfile.GetInstance().GetDaysFromLastLogin();

        // Exactly one day since the last login is a streak. Two days allows a paid catch-up. Three
        // or more wipes progress. Zero or fewer means the reward was already handled today.
        if (lastLoggedIn == 1)
        {
            Debug.LogError("Daily reward is available. Consecutive login.");
            return true;
        }
        else if (lastLoggedIn == 2)
        {
            Debug.LogError("Daily reward is available and progress can be caught.");
            hasCatchUp = true;
            return true;
        }
        else if (lastLoggedIn > 2)
        {
            Debug.LogError("Daily reward is available but progress has been reset.");
            PlayerProfile.GetInstance().ResetDailyRewardsProgress();
            return true;
        }
        else
        {
            Debug.LogError("The player just logged in earlier.");
            return false;
        }
    }

    /// <summary>
    /// Claim the daily reward for the day and register to the player's log that 
    /// the reward was claimed.
    /// </summary>
    public DailyRewardsData ClaimDailyReward(bool catchUp = false)
    {
        int currentDay = CurrentDay;

        // If catching up, claim the previous and not the current.
        if (catchUp)
        {
            // A catch-up claims the missed day before the current one. If that falls below day 1,
            // it wraps to the last day, using the length of catchUpValues as that day number.
            currentDay--;

            if (currentDay == 0)
            {
                currentDay = config.catchUpValues.Length;
            }
        }

        // If no reward is configured for the day, the result is null. Progress is then not
        // advanced and nothing is granted, but analytics are still sent.
        DailyRewardsData reward = GetRewardForDay(currentDay);

        if(reward != null)
        {
            PlayerProfile.GetInstance().ProgressDailyRewards();
            
            // If the rewards progress was complete, reset it so the user can only 
            // gain the rewards next time starting from day 1.
            if(PlayerProfile.GetInstance().GetPlayerRewardCount() + 1 > config.totalDaysOfReward)
            {
                PlayerProfile.GetInstance().ResetDailyRewardsProgress();
            }
        }
        
        // Checks for reward type and rewards user.
        if(reward != null)
        {
            switch(reward.rewardType)
            {
                case REWARD_TYPE.GOLD:
                    RewardGold(reward.amtOfReward);
                    break;
                case REWARD_TYPE.PEARL:
                    RewardPearl(reward.amtOfReward);
                    break;
            }
        }

        // Send analytics
        DCAnalytics.GetAnalytics().DailyRewardsEvent(reward, catchUp);
        return reward;
    }

    public void ClaimWithCatchUp(Action<bool> onCatchUp = null)
    {
        // The purchase is priced by CatchUpCost. The caller's callback runs before
        // OnCatchUpBought, so at that point the catch-up reward has not been claimed yet.
        DCPurchasingHelper.BuyCatchUpDailyRewards(Instance.CatchUpCost, (success) =>
        {
            if (onCatchUp != null)
            {
                onCatchUp(success);
            }

            OnCatchUpBought(success);
        });
    }

    /// <summary>
    /// Gets reward for a day.
    /// </summary>
    /// <returns>The reward for the day.</returns>
    /// <param name="day">Day needed to enact reward.</param>
    public DailyRewardsData GetRewardForDay(int day)
    {
        DailyRewardsData RETURN = null;

        // The search matches each entry's dayOfReward field rather than its position in the list,
        // so the files may load in any order. If no entry matches, null is returned; if several
        // match, the first one wins.
        foreach(DailyRewardsData data in this.dailyRewards)
        {
            if(data.dayOfReward == day)
            {
                RETURN = data;
                break;
            }
        }
        
        return RETURN;
    }

    /// <summary>
    /// Rewards the gold. Transfer from here because may cost changes or display
    /// changes in the future, we can make changes effective one place.
    /// </summary>
    /// <param name="amount">Amount to be rewarded.</param>
    private void RewardGold(int amount)
    {
        // The balance is read before AddGold runs, so analytics record the amount held before this
        // reward.
        DCAnalytics.GetAnalytics().GoldGain(amount,
    	                                     DCAnalytics.GoldSource.DailyReward,
    	                                     PlayerProfile.GetInstance().GetGold());
        PlayerProfile.GetInstance().AddGold(amount, "Daily Reward Gold");
        UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
    }

    /// <summary>
    /// Rewards the pearl. Transfer from here because may cost changes or display
    /// changes in the future, we can make changes effective one place.
    /// </summary>
    /// <param name="amount">Amount to be rewarded.</param>
    private void RewardPearl(int amount)
    {
        DCAnalytics.GetAnalytics().PearlGain(amount,
                                             DCAnalytics.PearlSource.DailyReward,
                                             PlayerProfile.GetInstance().Pearls);
        PlayerProfile.GetInstance().Pearls += amount;
        // The pearl change is saved at once; only the gold path relies on AddGold.
        PlayerProfile.GetInstance().Save();

        // The map canvas exists only while the map is shown, so the pearl label is refreshed only
        // when it is present.
        if (DCMapCanvas.GetInstance() != null)
        {
            DCMapCanvas.GetInstance().StatusLayer.PearlText.text = PlayerProfile.GetInstance().Pearls.ToString();
        }
    }

    /// <summary>
    /// Clears all attached awards from player's account.
    /// This has next to zero use but to be safe.
    /// This is intended to be used with two days gap of logging-in.
    /// </summary>
    public void Reset()
    {
        PlayerProfile.GetInstance().ResetDailyRewardsProgress();
    }

    private void OnCatchUpBought(bool success)
    {
        if (success)
        {
            UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
            // The flag is cleared before claiming, so a second purchase cannot be made for the
            // same missed day. A failed purchase leaves the flag and progress as they were.
            hasCatchUp = false;

            ClaimDailyReward(true);
        }
    }
}
