/*
 * Shows the daily reward calendar. Each time it is shown, it sets up items for days 1 through the
 * smaller of TotalRewards and the number of item slots. It also toggles the catch-up banner and
 * its cost. Items call GetSpriteForReward for their icons and call OnClaimed to hide the screen.
 */
using UnityEngine;

public class DailyRewardsScreen : View {

    [SerializeField]
    private DailyRewardItem[] rewards;

    [SerializeField]
    private GameObject catchUpMessage;

    [SerializeField]
    private UnityEngine.UI.Text catchUpValue;

    [SerializeField]
    private Sprite pearlSprite;

    [SerializeField]
    private Sprite goldSprite;

    /// <summary>
    /// Any reward type other than GOLD gets the pearl sprite.
    /// </summary>
    public Sprite GetSpriteForReward(REWARD_TYPE t) {
        if (t == REWARD_TYPE.GOLD) {
            return goldSprite;
        }
        return pearlSprite;
    }

    public override void OnShowStarted() {

        
        // Days are one-based, so slot i shows day i+1.
        for (int i = 0; i < DailyRewardsManager.Instance.TotalRewards && i < rewards.Length; i++) {
            DailyRewardItem item = rewards[i];
            item.SetupReward(i+1,this);
        }


        if (DailyRewardsManager.Instance.HasCatchUp) {
            catchUpMessage.SetActive(true);
            catchUpValue.text = DailyRewardsManager.Instance.CatchUpCost.ToString();
        } else {
            catchUpMessage.SetActive(false);
        }

        base.OnShowStarted();
    }

    public void OnClaimed() {
        Hide();
    }
}
