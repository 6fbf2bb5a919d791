/*
 * Renders one achievement row and handles claiming its reward. UpdateDisplay caches the
 * achievement and the reward icon table and fills in the reward texts and icons.
 * UpdateDisplayBasedOnProgress then derives a DisplayState from progress and claim status, and
 * UpdateVisibility toggles the matching panels. Refresh replays UpdateDisplay from the cached
 * pair, so it does nothing until UpdateDisplay has run once. Claiming marks the reward claimed,
 * credits the player's currency and plays the shared resource animation, which updates the shown
 * totals when it ends. In debug builds, press-and-hold adds progress through the game center, and
 * its callback redraws the row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementUIItem : MonoBehaviour {

    [SerializeField]
    private Text achievementTitleText;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Text[] rewardTexts;

    [SerializeField]
    private Image[] rewardIcons;

    [SerializeField]
    private Text progressCountText;

    [SerializeField]
    private Slider progressSlider;

    [SerializeField]
    private Image achievementIcon;

    [SerializeField]
    private GameObject claimedRewardOverlay;

    [SerializeField]
    private GameObject claimedDisplay;

    [SerializeField]
    private GameObject claimButton;

    [SerializeField]
    private GameObject unclaimedDisplay;

    [SerializeField]
    private GameObject debugButtonGroup;

    /// <summary>
    /// These are mutually exclusive row states, and each one maps to one set of visible panels in
    /// UpdateVisibility.
    /// </summary>
    public enum DisplayState {
        IN_PROGRESS,
        COMPLETED_UNCLAIMED,
        CLAIMED
    };

    /// <summary>
    /// Only UpdateDisplayBasedOnProgress and OnClaimRewardClicked set this, and UpdateVisibility
    /// reads it, so it must be set before UpdateVisibility runs.
    /// </summary>
    private DisplayState currentDisplayState;

    private Dictionary<string,Sprite> rewardIconTable;
    private LocalAchievement localAchievement;
    private CustomReward customReward;

    /// <summary>
    /// This is hold-to-repeat state for the debug progress button: timeMouseDown counts how long
    /// the pointer has been down, and measuredInterval counts the time since the last repeat.
    /// </summary>
    private bool commencedMouseDown;
    private float timeMouseDown = 0f;
    private float measuredInterval;

    private void Start()  {
        // The debug buttons appear only in development builds.
        if (Debug.isDebugBuild) {
            debugButtonGroup.SetActive(true);
        } else {
            debugButtonGroup.SetActive(false);
        }
    }

    /// <summary>
    /// Once the pointer has been held for over 0.5 s, this adds one progress step each time more
    /// than 0.075 s has built up. For example, holding for 1 s adds about six extra steps.
    /// </summary>
    private void Update() {
        if (commencedMouseDown) {
            timeMouseDown += Time.deltaTime;
            if (timeMouseDown > 0.5f) {
                measuredInterval += Time.deltaTime;
                if (measuredInterval > 0.075f) {
                    OnDebugAddProgressClicked();
                    measuredInterval = 0f;
                }
            }
        }
    }

    public void OnPointerDown() {
        commencedMouseDown = true;
    }

    /// <summary>
    /// A release within 0.5 s counts as a single tap and adds one step. Longer holds have already
    /// added their steps in Update, so none is added here. Clearing timeMouseDown starts the next
    /// press from zero.
    /// </summary>
    public void OnPointerUp() {
        commencedMouseDown = false;
        if (timeMouseDown <= 0.5f) {
            OnDebugAddProgressClicked();
        }
        timeMouseDown = 0f;
    }

    /// <summary>
    /// This does nothing until UpdateDisplay has stored both the achievement and the icon table.
    /// </summary>
    public void Refresh() {
        if (localAchievement != null && rewardIconTable != null) {
            UpdateDisplay(localAchievement, rewardIconTable);
        }
    }

    /// <summary>
    /// Every reward text and icon shows the same value and sprite. The sprite lookup throws
    /// KeyNotFoundException when the reward name is not a key in the table. The state must be
    /// computed before UpdateVisibility, which reads it.
    /// </summary>
    public void UpdateDisplay(LocalAchievement localAchievement, Dictionary<string, Sprite> rewardIconTable) {
        this.rewardIconTable = rewardIconTable;
        this.localAchievement = localAchievement;

        customReward = localAchievement.GetCustomReward();
        foreach (Text txt in rewardTexts) {
            txt.text = customReward.GetValue().ToString();
        }

        foreach (Image img in rewardIcons) {
            img.sprite = this.rewardIconTable[customReward.GetRewardName()];
        }

        UpdateDisplayBasedOnProgress(this.localAchievement.GetAchievementDescription());
        UpdateVisibility();
    }

    /// <summary>
    /// Each state turns on exactly one of unclaimedDisplay, claimButton or the claimed overlay and
    /// display pair, and turns the others off.
    /// </summary>
    private void UpdateVisibility () {
        switch (currentDisplayState) {
            case DisplayState.IN_PROGRESS: {
                    claimedRewardOverlay.SetActive(false);
                    claimedDisplay.SetActive(false);
                    claimButton.SetActive(false);

                    unclaimedDisplay.SetActive(true);
                    break;
                }
            case DisplayState.COMPLETED_UNCLAIMED: {
                    claimedRewardOverlay.SetActive(false);
                    claimedDisplay.SetActive(false);
                    claimButton.SetActive(true);

                    unclaimedDisplay.SetActive(false);
                    break;
                }
            case DisplayState.CLAIMED: {
                    claimedRewardOverlay.SetActive(true);
                    claimedDisplay.SetActive(true);
                    claimButton.SetActive(false);

                    unclaimedDisplay.SetActive(false);
                    break;
                }
        }
    }

    /// <summary>
    /// This returns early while the shared resource animation is playing, so a claim cannot overlap
    /// it.
    /// </summary>
    public void OnClaimRewardClicked() {
        if (DCMapCanvas.GetInstance().StatusLayer.ResourceAnim.IsAnimating) {
            return;
        }

        // The reward is marked claimed and the row switches to CLAIMED before any currency is
        // credited.
        customReward.MarkAsClaimed();
        DCAnalytics.GetAnalytics().ClaimedAchievementEvent(localAchievement.GetLocalID());
        IxrarexGameCenter.Instance.SynchronizeAchievementData();
        currentDisplayState = DisplayState.CLAIMED;
        UpdateVisibility();

        // The type stays NONE for an unrecognised reward name. No currency is added in that case,
        // but the animation still runs, keeping its previous sprite and flying to the heart
        // target.
        InsufficientDialog.CurrencyType type = InsufficientDialog.CurrencyType.NONE;

        if (customReward.GetRewardName() == "GOLD") {
            type = InsufficientDialog.CurrencyType.GOLD;
            PlayerProfile.GetInstance().AddGold(customReward.GetValue(), localAchievement.GetLocalID());
        } else if (customReward.GetRewardName() == "PEARL") {
            type = InsufficientDialog.CurrencyType.PEARL;
            PlayerProfile.GetInstance().Pearls += customReward.GetValue();
        } else if (customReward.GetRewardName() == "HEART") {
            type = InsufficientDialog.CurrencyType.HEART;
            PlayerProfile.GetInstance().AddHearts((uint)customReward.GetValue());
        } else {
            Debug.LogError("Claim reward key " + customReward.GetRewardName() + " is unsupported!");
        }

        DCMapCanvas.GetInstance().StatusLayer.ResourceAnim.AnimateReward(type, customReward.GetValue(), this.gameObject, OnAnimationComplete);
             
    }

    /// <summary>
    /// When the animation has finished, this pushes the player's current gold and pearl totals to
    /// UIDataManager.
    /// </summary>
    private void OnAnimationComplete() {
        UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
        UIDataManager.Instance.ChangeValue("PEARLS", PlayerProfile.GetInstance().Pearls.ToString());
    }

    /// <summary>
    /// This adds one progress step through the game center, and the row is redrawn only when the
    /// callback reports success.
    /// </summary>
    public void OnDebugAddProgressClicked() {
         IxrarexGameCenter.Instance.IncrementProgress(localAchievement.GetLocalID(), 1, OnProgressReportSuccessful);
    }

    /// <summary>
    /// This resets progress locally and redraws at once, passing true as though the game center had
    /// reported success.
    /// </summary>
    public void OnDebugResetProgressClicked() {
        localAchievement.ResetProgress();
        OnProgressReportSuccessful(true, localAchievement);
    }

    /// <summary>
    /// The slider value is the completion percentage divided by 100, so 40 percent gives 0.4.
    /// </summary>
    private void UpdateDisplayBasedOnProgress(ConcreteAchievementDescription achievementDesc) {
        achievementTitleText.text = localAchievement.GetAchievementDescription().title;
        progressCountText.text = localAchievement.GetProgressCount() + "/" + localAchievement.GetCounterLimit();

        progressSlider.minValue = 0f;
        progressSlider.value = ((float)localAchievement.GetPercentCompleted() / 100f);

        // Refresh visual display
        if (localAchievement.IsAchieved()) {
            descriptionText.text = achievementDesc.achievedDescription;
            achievementIcon.color = Color.white;
            achievementIcon.color = new Color(1f, 1f, 1f, 1f);

            if (customReward.IsClaimed()) {
                currentDisplayState = DisplayState.CLAIMED;
            } else {
                currentDisplayState = DisplayState.COMPLETED_UNCLAIMED;
            }
        } else {
            descriptionText.text = achievementDesc.unachievedDescription;
            // Unachieved achievements tint the icon blue-grey, and achieved ones set it back to
            // white.
            achievementIcon.color = new Color(74f / 255f, 127f / 255f, 171f / 255f);
            currentDisplayState = DisplayState.IN_PROGRESS;
        }

        // At zero progress, the fill object is hidden entirely.
        if (progressSlider.value == progressSlider.minValue) {
            progressSlider.fillRect.gameObject.SetActive(false);
        } else {
            progressSlider.fillRect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Failed reports are ignored. On success, the row adopts the achievement object passed back by
    /// the callback before redrawing.
    /// </summary>
    private void OnProgressReportSuccessful(bool flag, LocalAchievement localAchievement) {
        if (flag) {
            this.localAchievement = localAchievement;

            UpdateDisplayBasedOnProgress(this.localAchievement.GetAchievementDescription());
            UpdateVisibility();
        }
    }
}
