using System;

/// <summary>
/// The reward of one day of the daily rewards (DailyRewards/Day&lt;n&gt;.json).
/// </summary>
[Serializable]
public class DailyRewardsData
{
    public int dayOfReward;
    public int amtOfReward;
    public REWARD_TYPE rewardType;
}
