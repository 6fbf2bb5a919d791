/*
 * Plain record of a reward id, its last redemption time and its level ids.
 */
using System.Collections.Generic;
using System;

public class RedeemedReward  {
    public string RewardId;
    public DateTime LastRedeemedTime;
    public List<int> LevelIdList = new List<int>();

    public RedeemedReward() { }
}
