/*
 * List of redeemed rewards that can be reset to empty and merged with another list by reward id.
 */
using System.Collections.Generic;
using System.Linq;

public class RedeemedRewardList : List<RedeemedReward>, IUserData
{
    public RedeemedRewardList() { }

    public void GenerateDefaultData() {
        this.Clear();
    }

    public void MergeWith(RedeemedRewardList old) {
        foreach (var reward in old) {
            var found = this.Find((r) => { return (r.RewardId == reward.RewardId); } );
            if (found != null) {
                // For the same id, level ids are unioned while this entry's time is kept; for
                // example {1,2} with {2,3} gives {1,2,3}.
                found.LevelIdList = found.LevelIdList.ToArray().Union(reward.LevelIdList.ToArray()).ToList();
            }
            else {
                this.Add(reward);
            }
        }
    }
}
