/*
 * Shows one day of the daily reward calendar along with its claim or catch-up button. SetupReward
 * reads that day's reward, the manager's current day and the catch-up state to decide which single
 * button, if any, to show. Both claim paths end by calling the owning DailyRewardsScreen's
 * OnClaimed, which hides the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardItem : MonoBehaviour {

    [SerializeField]
    private Text dayText;

    [SerializeField]
    private Text rewardValue;

    [SerializeField]
    private Text catchUpValue;

    [SerializeField]
    private Image rewardIcon;

    [SerializeField]
    private GameObject claimButton;

    [SerializeField]
    private GameObject catchUpButton;

    private DailyRewardsScreen dailyRewards;

    public void SetupReward(int day, DailyRewardsScreen rewardsScreen) {

        dailyRewards = rewardsScreen;

        DailyRewardsData reward = DailyRewardsManager.Instance.GetRewardForDay(day);

        // A day with no reward data gets placeholder text, and its buttons are left as they were.
        if (reward == null) {
            dayText.text = catchUpValue.text = rewardValue.text = "DUMMY VALUE";
            return;
        }

        dayText.text = "Day " + reward.dayOfReward;
        rewardValue.text = reward.amtOfReward.ToString();
        rewardIcon.sprite = dailyRewards.GetSpriteForReward(reward.rewardType);

        claimButton.SetActive(false);
        catchUpButton.SetActive(false);


        //Show the catch up button only on the previous day (or the last day when wrapping around)
        if (DailyRewardsManager.Instance.HasCatchUp) {
            // When a catch-up is pending, the missed day is the day before the current one,
            // wrapping around. For example, with CurrentDay 1 and TotalRewards 7, day 7 gets the
            // catch-up button.
            if (reward.dayOfReward == (DailyRewardsManager.Instance.CurrentDay - 1) || (DailyRewardsManager.Instance.CurrentDay - 1 == 0 && reward.dayOfReward == DailyRewardsManager.Instance.TotalRewards)) {
                catchUpButton.SetActive(true);
                catchUpValue.text = DailyRewardsManager.Instance.CatchUpCost.ToString();
                return;
            }
        }
        
        //Use the regular claim reward if we didn't return from the catch up check above
        if (!DailyRewardsManager.Instance.HasCatchUp && reward.dayOfReward == DailyRewardsManager.Instance.CurrentDay) {
            claimButton.SetActive(true);
        }else if (DailyRewardsManager.Instance.HasCatchUp && reward.dayOfReward == 1) {
            claimButton.SetActive(true);
        }
    }

    void OnDestroy() {
        dailyRewards = null;
    }

    /// <summary>
    /// When a catch-up is pending, a normal claim resets the manager before claiming.
    /// </summary>
    public void OnClaimed() {
        if (DailyRewardsManager.Instance.HasCatchUp) {
            DailyRewardsManager.Instance.Reset();
        }
        DailyRewardsManager.Instance.ClaimDailyReward();
        OnCatchUpSuccess(true);
    }

    public void OnCatchUp() {
        DailyRewardsManager.Instance.ClaimWithCatchUp(OnCatchUpSuccess);
    }

    /// <summary>
    /// Only a successful claim closes the rewards screen.
    /// </summary>
    private void OnCatchUpSuccess(bool success) {
        if (success) {
            dailyRewards.OnClaimed();
        }
    }
}
