using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This manager validates and retrieves rewards that are part of holiday event campaigns.
/// </summary>
public class HolidayEventRewardManager
{
    public enum EventRewardStatus
    {
        Active,
        Inactive,
        Missed,
        Claimed,
        NotInitialized,
    }

    // Delegate for passing methods that detect if properties of a reward item is unlocked/locked.
    public delegate bool IsItemUnlocked(string itemID);

    public const string freeGold = "freeGold";
    public const string freeBooster = "freeBooster";
    public const string randomBooster = "random"; // 'random' type signals to determine reward amongst weighted list, for tutorial holiday events
    public const string defaultDateFormat = "dd/MM/yyyy";

    private IsItemUnlocked isItemUnlocked;  // Delegate for invoking game-specific logic for checking item status

    private GiftManager giftManager;
    private IBackendHandler backendHandler;

    private HolidayEventCampaignDataList campaigns;
    private HolidayEventRewardUtil hUtil;

    private DateTimeUtil dateUtil;
    private List<HolidayEventReward> redeemedRewardsList;

    public bool EnableServerValidation
    {
        get { return dateUtil.AllowServerChecks; }
        set
        {
            if (dateUtil != null)
            {
                dateUtil.AllowServerChecks = value;
            }
        }
    }

    public HolidayEventRewardManager(RewardManager rewardManager, GiftManager giftManager)
    {
        dateUtil = DateTimeUtil.Inst; // Manages user and server dates
        this.giftManager = giftManager;

        hUtil = new HolidayEventRewardUtil(this);
        campaigns = hUtil.LoadHolidayEventRewardData();
        redeemedRewardsList = hUtil.LoadRedeemedRewards(campaigns.CampaignList);
    }

    /// <summary>
    /// Register method for determining if the game's particular item is unlocked or not. This is necessary
    /// as certain promotional rewards may not be granted if the user has not unlocked the item yet.
    /// </summary>
    /// <param name="method">A class with a method that returns true if item is unlocked, else returns false.</param>
    public void RegisterItemStatusChecker(IsItemUnlocked method)
    {
        Debug.Log("HolidayEventRewardManager | Registering method for checking status of items");
        isItemUnlocked = new IsItemUnlocked(method);
    }

    /// <summary>
    /// Checks if a campaign is currently active. Uses the last synced server date; returns false if the
    /// date has not been synced yet.
    /// </summary>
    /// <param name="campaignName">Campaign's given name in the XML file.</param>
    public bool IsCampaignActive(string campaignName)
    {
        if (!dateUtil.Synced) { return false; }
        HolidayEventCampaignData campaign = campaigns.CampaignList.FirstOrDefault(c => c.name == campaignName);
        if (campaign == null) { return false; }
        return DateTimeUtil.IsDateWithinRange(dateUtil.ServerDate.ToString(defaultDateFormat), campaign.startDate, campaign.endDate, defaultDateFormat);
    }

    /// <summary>
    /// Checks if a campaign is currently active, refreshing the server date first if needed.
    /// </summary>
    /// <param name="campaignName"></param>
    /// <param name="onCampaignCheckCallback"></param>
    public void IsCampaignActiveAfterRefresh(string campaignName, Action<bool> onCampaignCheckCallback)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable || !dateUtil.Synced)
        {
            if (onCampaignCheckCallback != null)
            {
                onCampaignCheckCallback(false);
            }
            return;
        }

        HolidayEventCampaignData campaign = campaigns.CampaignList.FirstOrDefault(c => c.name == campaignName);
        if (campaign == null)
        {
            if (onCampaignCheckCallback != null)
            {
                onCampaignCheckCallback(false);
            }
        }
        else if (dateUtil.NeedsRefresh)
        {
            Debug.LogWarning("HolidayEventRewardManager.IsCampaignActive | DateTimeUtil signalled refresh needed.");
            dateUtil.GetDate(DateTimeUtil.TimeStandard.UTCServer, defaultDateFormat, delegate(string status, string serverDate)
            {
                bool isActive = false;
                if (status == "success")
                {
                    isActive = DateTimeUtil.IsDateWithinRange(serverDate, campaign.startDate, campaign.endDate, defaultDateFormat);
                }
                if (onCampaignCheckCallback != null)
                {
                    onCampaignCheckCallback(isActive);
                }
            });
        }
        else
        {
            if (onCampaignCheckCallback != null)
            {
                onCampaignCheckCallback(DateTimeUtil.IsDateWithinRange(dateUtil.ServerDate.ToString(defaultDateFormat), campaign.startDate, campaign.endDate, defaultDateFormat));
            }
        }
    }

    /// <summary>
    /// Checks if a holiday event reward was redeemed already.
    /// </summary>
    /// <param name="rewardId">The id of the reward's target, as found in the xml campaign file.</param>
    public bool IsRewardRedeemed(string campaign, string date, string rewardId, string rewardType)
    {
        if (redeemedRewardsList == null || redeemedRewardsList.Count <= 0)
        {
            return false;
        }
        HolidayEventReward reward = redeemedRewardsList.FirstOrDefault(r => r.date == date && r.campaign == campaign);

        return reward != null ? true : false;
    }

    /// <summary>
    /// Checks if a reward is already redeemed.
    /// </summary>
    /// <param name="reward"></param>
    public bool IsRewardRedeemed(HolidayEventReward reward)
    {
        if (redeemedRewardsList == null || redeemedRewardsList.Count <= 0)
        {
            return false;
        }
        HolidayEventReward targetReward = redeemedRewardsList.FirstOrDefault(r => r.date == reward.date && r.campaign == reward.campaign);
        return targetReward != null ? true : false;
    }

    /// <summary>
    /// Gets all holiday event rewards of a campaign.
    /// </summary>
    /// <param name="campaignName">Name of campaign.</param>
    /// <param name="orderByAscending">Sorts by date of reward in ascending or descending order.</param>
    public List<HolidayEventReward> GetHolidayEventRewards(string campaignName, bool orderByAscending = false)
    {
        HolidayEventCampaignData campaign = campaigns.CampaignList.FirstOrDefault(c => c.name == campaignName);
        if (campaign == null)
        {
            return null;
        }

        List<HolidayEventReward> rewardList = new List<HolidayEventReward>();
        foreach(HolidayEventRewardData rewardData in campaign.rewardsList)
        {
            rewardList.Add(hUtil.Convert(campaign.name, rewardData));
        }
        return hUtil.OrderBy(rewardList, orderByAscending);
    }

    /// <summary>
    /// Gets all holiday event rewards that fall before a date.
    /// </summary>
    /// <param name="asOfDate">Date to check against.</param>
    /// <param name="includeClaimedMissed">Include redeemed and missed rewards in results list.</param>
    /// <param name="orderByAscending">Sorts by date of reward in ascending or descending order.</param>
    public List<HolidayEventReward> GetHolidayEventRewards(DateTime asOfDate, bool includeClaimedMissed = false, bool orderByAscending = false)
    {
        List<HolidayEventReward> rewardList = new List<HolidayEventReward>();

        for (int i = 0; i < campaigns.CampaignList.Count; i++)
        {
            string campaignName = campaigns.CampaignList[i].name;
            if (!IsCampaignActive(campaignName)) { continue; }

            List<HolidayEventRewardData> rewards = campaigns.CampaignList[i]
                .rewardsList.Where(rd => DateTime.Compare(DateTimeUtil.ConvertToDate(rd.date, defaultDateFormat), asOfDate) <= 0).ToList();

            foreach(HolidayEventRewardData rewardData in rewards)
            {
                if (!includeClaimedMissed && (DateTime.Compare(DateTimeUtil.ConvertToDate(rewardData.date, defaultDateFormat), asOfDate) < 0 || IsRewardRedeemed(campaignName, rewardData.date, rewardData.rewardId, rewardData.rewardType)))
                {
                    continue;
                }
                rewardList.Add(hUtil.Convert(campaignName, rewardData));
            }
        }
        return hUtil.OrderBy(rewardList, orderByAscending);
    }

    /// <summary>
    /// Gets available holiday event reward from a campaign, if available.
    /// </summary>
    /// <param name="campaignName">Name of campaign.</param>
    /// <param name="asOfDate">Date to check against.</param>
    /// <returns></returns>
    public HolidayEventReward GetHolidayEventReward(string campaignName, DateTime asOfDate)
    {
        HolidayEventReward reward = null;
        HolidayEventCampaignData campaign = campaigns.CampaignList.FirstOrDefault(c => c.name == campaignName);
        if (campaign == null || !IsCampaignActive(campaign.name))
        {
            return null;
        }

        HolidayEventRewardData rewardData = campaign.rewardsList
            .FirstOrDefault(rd => DateTime.Compare(DateTimeUtil.ConvertToDate(rd.date, defaultDateFormat), asOfDate) == 0 && !IsRewardRedeemed(campaignName, rd.date, rd.rewardId, rd.rewardType));

        if (rewardData != null)
        {
            reward = hUtil.Convert(campaignName, rewardData);
        }
        return reward;
    }

    /// <summary>
    /// Gets the redemption status of a holiday reward.
    /// </summary>
    /// <param name="reward">The reward whose status is needed.</param>
    /// <returns>Reward status.</returns>
    public EventRewardStatus GetRewardStatus(HolidayEventReward reward)
    {
        DateTime rewardDate = DateTimeUtil.ConvertToDate(reward.date, defaultDateFormat);
        int dateDiff = DateTime.Compare(rewardDate, dateUtil.ServerDate);

        if (IsRewardRedeemed(reward))
        {
            return EventRewardStatus.Claimed;
        }
        else if(dateDiff > 0)
        {
            return EventRewardStatus.Inactive;
        }
        else if(dateDiff == 0)
        {
            return EventRewardStatus.Active;
        }
        else if(dateDiff < 0)
        {
            return EventRewardStatus.Missed;
        }
        Debug.LogWarning("HolidayEventRewardManager.GetRewardStatus |  Could not determine status for holiday reward with date '" + reward.date + "' and id: " + reward.rewardId);
        return EventRewardStatus.NotInitialized;
    }

    public void RedeemHolidayRewards(DateTime date, string campaign, Action<HolidayEventReward[]> onRedeemCallback = null)
    {
        DateTime dt = date.Date;
        RedeemHolidayRewards(dt.ToString(defaultDateFormat), campaign, onRedeemCallback);
    }

    /// <summary>
    /// Verify holiday event rewards and grants them.
    /// </summary>
    /// <param name="dateString">Date of reward to redeem.</param>
    /// <param name="campaign">Campaign with reward</param>
    /// <param name="onRedeemCallback">Executes after rewards are granted. If no rewards were granted, this is sent null.</param>
    public void RedeemHolidayRewards(string dateString, string campaign, Action<HolidayEventReward[]> onRedeemCallback = null)
    {
        if (!dateUtil.Synced)
        {
            if (onRedeemCallback != null)
            {
                onRedeemCallback(null);
            }
            return;
        }
        if (!dateUtil.NeedsRefresh)
        {
            VerifyHolidayReward(dateString, dateUtil.ServerDate.ToString(defaultDateFormat), campaign, onRedeemCallback);
        }
        else
        {
            Debug.LogWarning("HolidayEventRewardManager.RedeemHolidayRewards | DateTimeUtil signalled refresh needed.");
            dateUtil.GetDate(DateTimeUtil.TimeStandard.UTCServer, HolidayEventRewardManager.defaultDateFormat, delegate(string status, string serverDate)
            {
                if (status == "success")
                {
                    VerifyHolidayReward(dateString, serverDate, campaign, onRedeemCallback);
                }
                else
                {
                    if (onRedeemCallback != null)
                    {
                        onRedeemCallback(null);
                    }
                }
            } );
        }
    }

    // Verify holiday rewards and grants them.
    // dateString -- Date of reward to redeem.
    // serverDate -- Server date used to compare/determine active, inactive, and missed rewards
    // campaign -- Campaign with reward
    private void VerifyHolidayReward(string forDate, string serverDate, string forCampaign, Action<HolidayEventReward[]> onRedeemCallback = null)
    {
        DateTime rewardDate = DateTimeUtil.ConvertToDate(forDate, defaultDateFormat);
        DateTime convertedServerDate = DateTimeUtil.ConvertToDate(serverDate, defaultDateFormat);
        if (DateTime.Compare(rewardDate, convertedServerDate) > 0
            || !IsCampaignActive(forCampaign)
            || Application.internetReachability == NetworkReachability.NotReachable
            || !dateUtil.Synced)
        {
            if (onRedeemCallback != null) { onRedeemCallback(null); }
            return;
        }

        HolidayEventRewardData[] rewardArray;
        if (forCampaign.Length > 0)
        {
            rewardArray = GetRawHolidayRewardData(rewardDate, forCampaign);
        }
        else
        {
            rewardArray = GetRawHolidayRewardData(rewardDate);
        }

        List<HolidayEventReward> redeemedRewards = new List<HolidayEventReward>();
        for (int i = 0; i < rewardArray.Length; i++)
        {
            HolidayEventRewardData data = rewardArray[i];
            HolidayEventReward reward = new HolidayEventReward();
            reward.rewardType = data.rewardType;
            reward.date = data.date;
            reward.rewardId = data.rewardId;
            reward.campaign = forCampaign;

            if (IsRewardRedeemed(reward))
            {
                continue;
            }
            reward.status = EventRewardStatus.Claimed;

            if(data.rewardType == randomBooster)
            {
                HolidayEventReward randomReward = GetRandomReward(forCampaign, data);
                reward.rewardType = randomReward.rewardType;
                reward.rewardId = randomReward.rewardId;
            }

            if(reward.rewardType == freeGold)
            {
                reward.rewardAmount = PPLSDK.GoldStore.RewardManager.RedeemReward(reward.rewardId, 0);
            }
            else if (reward.rewardType == freeBooster)
            {
                reward.rewardAmount = 1;
                giftManager.AddGift(reward.rewardId, null, 1);
            }
            redeemedRewards.Add(reward);
            hUtil.SaveRedeemedReward(reward, redeemedRewardsList);
        }

        Debug.Log("HolidayEventRewardManager.VerifyHolidayReward | Redeemed " + (redeemedRewards != null && redeemedRewards.Count > 0 ? redeemedRewards.Count.ToString() : "0") + " reward(s).");
        if (onRedeemCallback != null)
        {
            onRedeemCallback(redeemedRewards.ToArray());
        }
    }

    // Gets raw holiday event reward data from all campaigns.
    private HolidayEventRewardData[] GetRawHolidayRewardData(DateTime date)
    {
        return campaigns.CampaignList
            .SelectMany(campaign => campaign.rewardsList)
            .Where(reward => DateTime.Compare(DateTimeUtil.ConvertToDate(reward.date, defaultDateFormat), date.Date) == 0)
            .ToArray();
    }

    // Gets raw holiday event reward data from specific campaign.
    private HolidayEventRewardData[] GetRawHolidayRewardData(DateTime date, string campaignName)
    {
        for (int i = 0; i < campaigns.CampaignList.Count; i++)
        {
            if (campaigns.CampaignList[i].name == campaignName)
            {
                return campaigns.CampaignList[i].rewardsList.Where(rewardData => DateTime.Compare(DateTimeUtil.ConvertToDate(rewardData.date, defaultDateFormat), date.Date) == 0).ToArray();
            }
        }
        return null;
    }

    // Randomly assigns a reward amongst the well-weighted list, removing those rewards that are locked.
    private HolidayEventReward GetRandomReward(string campaign, HolidayEventRewardData rewardData)
    {
        HolidayEventReward reward = null;
        List<RandomHolidayEventRewardData> availRandomList = rewardData.randomRewardsList.Where(randomRewardData => randomRewardData.rewardType == freeBooster && isItemUnlocked(randomRewardData.rewardId)).ToList();

        // If there are no available items, fall back to the default free gold reward.
        if (availRandomList == null || availRandomList.Count <= 0)
        {
            RandomHolidayEventRewardData freeGoldReward = rewardData.randomRewardsList.FirstOrDefault(r => r.rewardType == freeGold);
            reward = hUtil.Convert(campaign, rewardData.date, freeGoldReward);
        }
        else
        {
            reward = hUtil.Convert(campaign, rewardData.date, hUtil.GetRandomReward(availRandomList.ToArray()));
        }
        return reward;
    }
}
