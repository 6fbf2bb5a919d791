using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Utilities class to assist in the management of holiday event rewards.
/// </summary>
public class HolidayEventRewardUtil
{
    const string nil = "_nil_";

    private HolidayEventRewardManager hm;
    private string prefsCampaignRoot = "/HolidayEvent/Campaigns";

    public HolidayEventRewardUtil(HolidayEventRewardManager holidayEventRewardManager)
    {
        hm = holidayEventRewardManager;
    }

    /// <summary>
    /// Loads the holiday event reward data.
    /// </summary>
    /// <returns>The holiday event reward data.</returns>
    public HolidayEventCampaignDataList LoadHolidayEventRewardData()
    {
        HolidayEventCampaignDataList campaignsXML = FileManager.LoadJson<HolidayEventCampaignDataList>("HolidayEventData");
        if (campaignsXML == null)
        {
            campaignsXML = new HolidayEventCampaignDataList();
            campaignsXML.CampaignList = new List<HolidayEventCampaignData>();
            Debug.LogWarning("HolidayEventRewardManager.LoadHolidayEventRewardData | HolidayeEventRewardData.json could not be found.");
        }
        return campaignsXML;
    }

    /// <summary>
    /// Gets the a randomly weighted holiday event reward regardless if unlocked or not.
    /// </summary>
    /// <returns>The random reward.</returns>
    /// <param name="randomList">An array of weighted rewards to pick from.</param>
    public RandomHolidayEventRewardData GetRandomReward(RandomHolidayEventRewardData[] randomList)
    {
        int i = 0;
        RandomHolidayEventRewardData winning = randomList[0];
        for (var j = 0; j < randomList.Length; j++)
        {
            int value = int.Parse(randomList[j].weight);
            int rand = UnityEngine.Random.Range(0, i + value);
            if (rand >= i)
            {
                winning = randomList[j];
            }
            i += value;
        }
        return winning;
    }

    /// <summary>
    /// Sort a list of holiday event rewards
    /// </summary>
    /// <returns>Ordered list of rewards.</returns>
    /// <param name="list">List of rewards to sort</param>
    /// <param name="orderByAscending">Sort in ascending order if true, or descending order if false.</param>
    public List<HolidayEventReward> OrderBy(List<HolidayEventReward> list, bool orderByAscending = false)
    {
        if(orderByAscending)
        {
            return list.OrderBy(r => DateTimeUtil.ConvertToDate(r.date, "dd/MM/yyyy")).ToList();
        }
        return  list.OrderByDescending(r => DateTimeUtil.ConvertToDate(r.date, "dd/MM/yyyy")).ToList();
    }

    /// <summary>
    /// Converts a holiday event reward date to a holiday event reward data structure.
    /// </summary>
    /// <returns>The holiday event reward data.</returns>
    /// <param name="rewardData">Holiday event reward to convert.</param>
    public HolidayEventReward Convert(string campaign, HolidayEventRewardData rewardData)
    {
        HolidayEventReward toReward = new HolidayEventReward();
        toReward.campaign = campaign;
        toReward.date = rewardData.date;
        toReward.rewardType = rewardData.rewardType;
        toReward.rewardId = rewardData.rewardId;
        toReward.status = hm.GetRewardStatus(toReward);

        foreach (RandomHolidayEventRewardData random in rewardData.randomRewardsList)
        {
            RandomHolidayEventReward rewardRandom = new RandomHolidayEventReward();
            rewardRandom.rewardId = random.rewardId;
            rewardRandom.rewardType = random.rewardType;
            rewardRandom.weight = int.Parse(random.weight);
            rewardRandom.campaign = toReward.campaign;
            rewardRandom.date = toReward.date;
            toReward.randomRewardsList.Add(rewardRandom);
        }
        return toReward;
    }

    /// <summary>
    /// Converts a holiday event reward date and a randomReward to a holiday event reward data structure.
    /// </summary>
    /// <returns>The holiday event reward data with status, randomized or default reward finalized, etc..</returns>
    /// <param name="campaign">Campaign with reward.</param>
    /// <param name="rewardData">Holiday event reward to convert.</param>
    public HolidayEventReward Convert(string campaign, string date, RandomHolidayEventRewardData rewardData)
    {
        HolidayEventReward toReward = new HolidayEventReward();
        toReward.campaign = campaign;
        toReward.date = date;
        toReward.rewardType = rewardData.rewardType;
        toReward.rewardId = rewardData.rewardId;
        toReward.status = hm.GetRewardStatus(toReward);
        return toReward;
    }


    /// <summary>
    /// Loads the list of rewards that have been redeemed from player prefs.
    /// </summary>
    public List<HolidayEventReward> LoadRedeemedRewards(List<HolidayEventCampaignData> campaignList)
    {
        List<HolidayEventReward> redeemedRewards = new List<HolidayEventReward>();
        foreach (HolidayEventCampaignData campaign in campaignList)
        {
            string campaignName = PlayerPrefs.GetString(prefsCampaignRoot + "/" + campaign.name, nil);
            if (campaignName == nil)
                continue;

            foreach (HolidayEventRewardData data in campaign.rewardsList)
            {
                string rewardPrefsPath = prefsCampaignRoot + "/" + campaignName + "/" + data.date.Replace("/", "-");
                string rewardDate = PlayerPrefs.GetString(rewardPrefsPath, nil);
                if (rewardDate == nil)
                    continue;

                // Retrieve redeemed reward data from prefs
                HolidayEventReward reward = new HolidayEventReward();
                reward.campaign = campaignName;
                reward.date = rewardDate;
                reward.rewardType = PlayerPrefs.GetString(rewardPrefsPath + "/rewardType", nil);
                reward.rewardAmount = PlayerPrefs.GetInt(rewardPrefsPath + "/rewardAmount", 0);
                reward.rewardId = PlayerPrefs.GetString(rewardPrefsPath + "/rewardId", nil);
                reward.status = HolidayEventRewardManager.EventRewardStatus.Claimed;
                redeemedRewards.Add(reward);
            }
        }
        return redeemedRewards;
    }

    /// <summary>
    /// Saves holiday event rewards that have been redeemed to player prefs.
    /// The prefs structure is <campaignname><daterewarded><claimdata>.
    /// e.g. HolidayEvent - Campaigns - myval - 01-01-2017 - rewardType, rewardId, rewardValue
    /// </summary>
    public void SaveRedeemedReward(HolidayEventReward reward, List<HolidayEventReward> redeemedRewardsList)
    {
        string campaignRoot = prefsCampaignRoot + "/" + reward.campaign;
        string dateRoot = campaignRoot + "/" + reward.date.Replace("/", "-");
        string rewardType = dateRoot + "/rewardType";
        string rewardAmount = dateRoot + "/rewardAmount";
        string rewardId = dateRoot + "/rewardId";
        
        // Re-write data to playerprefs. Already did checks, but potential for unsync issues of prefs data
        PlayerPrefs.SetString(campaignRoot, reward.campaign);
        PlayerPrefs.SetString(dateRoot, reward.date);
        PlayerPrefs.SetInt(rewardAmount, reward.rewardAmount);
        PlayerPrefs.SetString(rewardType, reward.rewardType);
        PlayerPrefs.SetString(rewardId, reward.rewardId);
        PlayerPrefs.Save();
        reward.status = HolidayEventRewardManager.EventRewardStatus.Claimed;

        // Re-write to memory list to ensure client sees that reward is already claimed.
        redeemedRewardsList.Add(reward);
    }
}
