using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Raw data for configuration of potential of reward types.
/// </summary>
public class RandomHolidayEventRewardData
{
    [XmlAttribute("rewardType")]
    public string rewardType;
    [XmlAttribute("rewardId")]
    public string rewardId;
    [XmlAttribute("weight")]
    public string weight;

    public RandomHolidayEventRewardData() { }
}
