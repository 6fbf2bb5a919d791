using System;

/// <summary>
/// Settings of the daily rewards (DailyRewards/DailyRewardsConfig.json): the number of days in a
/// cycle and the gold price of a catch-up per day.
/// </summary>
[Serializable]
public class DailyRewardsConfig
{
    public int totalDaysOfReward;
    public int[] catchUpValues;
}
