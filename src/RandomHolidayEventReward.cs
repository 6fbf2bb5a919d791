/*
 * Holiday event reward data. The abstract base holds the shared fields, HolidayEventReward adds a
 * list of random alternatives, and RandomHolidayEventReward adds a weight. String fields start
 * empty and status starts NotInitialized, so new objects have no null values.
 */
using System.Collections.Generic;

public class HolidayEventReward : HolidayEventRewardAbstract
{
    public List<RandomHolidayEventReward> randomRewardsList = new List<RandomHolidayEventReward>();
}

public abstract class HolidayEventRewardAbstract
{
    //rewards nodes
    public int rewardAmount;
    public string date = string.Empty;
    public string campaign = string.Empty;
    public string rewardType = string.Empty;
    public string rewardId = string.Empty;
    public HolidayEventRewardManager.EventRewardStatus status = HolidayEventRewardManager.EventRewardStatus.NotInitialized;
}

public class RandomHolidayEventReward : HolidayEventRewardAbstract
{
    public int weight;
}
