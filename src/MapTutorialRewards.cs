/*
 * Tutorial hooks that each grant gold once: 1 gold, or the first entry of the slot or mana cost
 * table.
 */
using UnityEngine;

public class MapTutorialRewards : MonoBehaviour {

    public void RewardWithGoldForBuildSpeedUp()
    {
        RewardFromTutorial(1, "RewardWithGoldForBuildSpeedUp");
    }

    public void RewardWithGoldFromEventSlot()
    {
        RewardFromTutorial(GameConstants.COST_PER_SLOT[0], "RewardWithGoldFromEventSlot");
    }

    public void RewardWithGoldFromEventMana()
    {
        RewardFromTutorial(GameConstants.COST_PER_MANA[0], "RewardWithGoldFromEventMana");
    }

    void RewardFromTutorial(int gold, string caller)
    {
        // The flag key is AdventureMap plus the caller name, so each public hook pays out at most
        // once per profile.
        if (PlayerProfile.GetInstance().GetMiscFlag("AdventureMap" + caller))
        {
            return;
        }

        PlayerProfile.GetInstance().SetMiscFlag("AdventureMap" + caller, true);
        PlayerProfile.GetInstance().AddGold(gold, caller);
        UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
    }
}
