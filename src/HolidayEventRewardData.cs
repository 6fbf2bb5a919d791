using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

/// <summary>
/// Holiday event campaign holds those holiday events rewarded during a given time span. This data is loaded
/// during HolidayEventRewardManager initialization. It is not subject to change at run-time.
/// </summary>
public class HolidayEventCampaignData
{
    [XmlAttribute("name")]
    public string name;
    [XmlAttribute("startDate")]
    public string startDate;
    [XmlAttribute("endDate")]
    public string endDate;
    [XmlElement(ElementName = "HolidayEventRewardData", Type = typeof(HolidayEventRewardData))]
    public List<HolidayEventRewardData> rewardsList = new List<HolidayEventRewardData>();

    public HolidayEventCampaignData() { }
}

/// <summary>
/// The known/default data structure holding virtual currency and booster rewards.
/// </summary>
[XmlRoot("HolidayEventData")]
public class HolidayEventCampaignDataList
{
    // List of holiday event campaigns
    [XmlElement(ElementName = "Campaign", Type = typeof(HolidayEventCampaignData))]
    public List<HolidayEventCampaignData> CampaignList { get; set; }

    public HolidayEventCampaignDataList() { }
}

/// <summary>
/// Raw data for known reward options for a holiday event reward.
/// </summary>
public class HolidayEventRewardData
{
    [XmlAttribute("date")]
    public string date;
    [XmlAttribute("rewardType")]
    public string rewardType;
    [XmlAttribute("rewardId")]
    public string rewardId;
    [XmlElement(ElementName = "RandomReward", Type = typeof(RandomHolidayEventRewardData))]
    public List<RandomHolidayEventRewardData> randomRewardsList = new List<RandomHolidayEventRewardData>();

    public HolidayEventRewardData() { }
}
