/*
 * Runs a roulette panel with a state machine of buttons. A free spin starts the video-ad cooldown.
 * Either kind of spin starts an endless rotation tween. Stop draws a random slot, eases the wheel
 * to that slot's angle, and on arrival grants the reward named by that slot icon's sprite. The
 * SetDisplay methods switch between free-spin, paid, stop, stopping and end layouts. Update
 * re-reads the player's cooldown once per second through RouletteSecondsCooldown, whose setter
 * refreshes the mm:ss label and can return the idle wheel to free-spin mode. Show re-initializes
 * and scrolls the view in, and Hide scrolls it out.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class DCRouletteScreen : MonoBehaviour {
    public enum RouletteReward {
        Fail, Heart, PlusFiveMoves, Gold
    }

    /// <summary>
    /// Update re-reads the cooldown only after this many seconds have gathered, not on every frame.
    /// </summary>
    private const float timeSecInterval = 1.0f;

    [SerializeField]
    DiggyCubesGameScene gameScene;
    [SerializeField]
    GameObject kingPuffyIdle;
    [SerializeField]
    GameObject kingPuffyTransformation;
    [SerializeField]
    GameObject kingPuffySleep;
    [SerializeField]
    Transform rouletteMainTransform;
    [SerializeField]
    List<UISprite> prizeIcons;
    [SerializeField]
    GameObject freeSpinButton;
    [SerializeField]
    GameObject paidSpinButton;
    [SerializeField]
    GameObject rouletteEndPreSpinButton;
    [SerializeField]
    GameObject stopButton;
    [SerializeField]
    GameObject rouletteEndButton;

    [SerializeField]
    GameObject mainView;
    // An infinitely looping tween done when the roullete is spinning but hasn't yet stopped
    Tweener rouletteInfiniSpinTween;

    [SerializeField]
    GameObject rouletteTimerParent;
    /// <summary>
    /// Records whether the current spin was free, so that the completion analytics and the
    /// Plus5Moves report can tell free spins from paid ones.
    /// </summary>
    bool freeSpin = false;
    bool freeRouletteFinished = false;

    // The flag for checking if the play is complete
    public bool isRouletteScreenComplete = false;
    private bool isSpinning;
    private float secSinceLastInterval = 0.0f;
    private float rouletteSecondsCooldown;

    private float RouletteSecondsCooldown {
        get { return rouletteSecondsCooldown; }
        set {
            rouletteSecondsCooldown = value;
            // Worked example: 125.7 seconds gives minutes = (int)(125.7 / 60) = 2 and seconds =
            // (int)(125.7 % 60) = 5, so the label reads "02:05".
            int seconds = (int)(rouletteSecondsCooldown % 60);
            int minutes = (int)(rouletteSecondsCooldown / 60);
            UIDataManager.Instance.ChangeValue("RouletteCooldown", string.Empty +
                                               minutes.ToString ("D2") + ":" +
                                               seconds.ToString ("D2"));

            // This check runs on every tick while the cooldown is at or below zero. During a spin
            // it only hides the timer, because the spin's completion picks the next layout. When
            // idle, it shows the free-spin layout unless the end button is up, so the finished
            // state is kept.
            if (rouletteSecondsCooldown <= 0)
            {
                if (isSpinning) {
                    rouletteTimerParent.SetActive (false);
                } else if (!rouletteEndButton.activeSelf) {
                    SetDisplayFreeSpinMode ();
                }
            }
        }
    }

    public GameObject MainView {
        get {
            return mainView;
        }
    }

    /// <summary>
    /// Sets the buttons for the current cooldown, then starts the scroll-out tween so the screen
    /// begins off view.
    /// </summary>
    void Awake() {
        Initialize();
        Hide();
    }

    /// <summary>
    /// Stores a cooldown end of local now plus VIDEO_AD_COOLDOWN_SECONDS on the profile before the
    /// wheel starts.
    /// </summary>
    public void FreeSpinAction() {
        System.DateTime cooldownTime = System.DateTime.Now;
        cooldownTime= cooldownTime.AddSeconds(GameConstants.VIDEO_AD_COOLDOWN_SECONDS);
        PlayerProfile.GetInstance().SetVideoAdCooldownDate(cooldownTime);
        freeSpin = true;
        BeginSpinAnimation();
    }

    public void PaidSpinAction() {
        freeSpin = false;
        // With fewer than 2 gold, opens the GetGold screen with an empty return target and tags
        // the analytics screen as the roulette screen.
        if(PlayerProfile.GetInstance().GetGold() < 2) {
            GetGold getGold = DCUIManager.Instance.GetUIComponent("GetGold") as GetGold;
            getGold.returningUi = System.String.Empty;
            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType =
                Analytics.ScreenType.RouletteScreen;
            DCUIManager.Instance.Show("GetGold");
        } else {
            Debug.LogError("No more code for purchasing roulette!");
        }
    }

    public void StopAction() {
        // stops the spin & goes to the proper aim
        int randomIndex = DrawRandomPrizeIndex();
        rouletteInfiniSpinTween.Kill();
        SpinToIndex(randomIndex);
        SetDisplayToCurrentlyStopping();
    }

    public void EndButtonAction() {
        isRouletteScreenComplete = true;
        DCUIManager.Instance.Show("InGameHUD");
    }

    void BeginSpinAnimation() {
        isSpinning = true;
        SetDisplayToStopMode();

        // animate changes
        AnimatePuffyWakey();

        // Tweens the z angle a full turn past its current value in 0.75 s. Linear easing with
        // Loops(-1) makes the turn repeat at a steady speed, for example 30 to 390 degrees again
        // and again, until StopAction kills the stored tweener.
        Vector3 spinSpeedLimit = new Vector3(0, 0, 360) + rouletteMainTransform.localEulerAngles;
        rouletteInfiniSpinTween = HOTween.To(rouletteMainTransform, 0.75f, new TweenParms()
            .Prop("localEulerAngles", spinSpeedLimit)
            .Ease(EaseType.Linear)
            .Loops(-1)
            .OnUpdate(()=>{
                // Keep the icons faced up
                KeepIconsFacingUp();
            }));
        // Spin the roulette until the player press Stop
    }
    void KeepIconsFacingUp() {
        //Keep icons facing up
        for (int i = 0; i < prizeIcons.Count; i++) {
            // Sets each icon's world rotation to zero after every tween update, so the icons stay
            // upright while the wheel turns.
            prizeIcons[i].transform.eulerAngles = Vector3.zero;
        }
    }

    void SpinToIndex(int pIndexToGoTo) {
        // The reward is resolved before the tween so that the completion callback grants that
        // slot's prize. Slots are evenly spaced: with 8 icons, anglePerIndex is 45 and index 3
        // ends at z = -135. EaseOutElastic makes the wheel overshoot and then settle over 2 s.
        RouletteReward reward = GetRewardFromPrizeIndex(pIndexToGoTo);
        float anglePerIndex = 360.0f / prizeIcons.Count;
        Vector3 endPosition = new Vector3(0, 0, -anglePerIndex*pIndexToGoTo);

        HOTween.To(rouletteMainTransform, 2.0f, new TweenParms()
            .Prop("localEulerAngles", endPosition)
            .Ease(EaseType.EaseOutElastic)
            .OnComplete (()=> {
                // popup reward
                GrantReward(reward);
                // Analytics takes "YES"/"NO" strings. Exactly one of the free and paid flags is
                // "YES", and the fourth flag is set by a PlusFiveMoves result.
                string IsFreeChance = "NO";
                string IsPaid = "NO";
                string IsHeart = "NO";
                string IsThreeMore = "NO";

                if (reward == RouletteReward.Heart) IsHeart = "YES";
                if (reward == RouletteReward.PlusFiveMoves) IsThreeMore = "YES";
                if (freeSpin) IsFreeChance = "YES";
                else IsPaid = "YES";
                AnalyticsManager.GetInstance().GetAnalytics()
                    .Roulette(IsFreeChance,
                              IsPaid,
                              IsHeart,
                              IsThreeMore);

                // state trnasfer
                if (reward == RouletteReward.PlusFiveMoves) {
                    // A plus-five-moves win ends the roulette with only the end button. Any other
                    // result offers another spin: free if a video ad is available, otherwise paid.
                    SetDisplayToRouletteEnd ();
                } else if (PlayerProfile.GetInstance().IsVideoAdAvailable()) {
                    SetDisplayFreeSpinMode ();
                } else {
                    SetDisplayToPaidMode ();
                }

                // Cleared only after the next layout is chosen, so a cooldown tick during the
                // ease-out hides the timer and does not switch layouts.
                isSpinning = false;
            })
            .OnUpdate(()=>{
                // Keep the icons faced up
                KeepIconsFacingUp();
            }));
    }

    void SetDisplayToRouletteEnd() {
        freeSpinButton.SetActive(false);
        paidSpinButton.SetActive(false);
        rouletteEndButton.SetActive(true);
        rouletteEndPreSpinButton.SetActive(false);
        stopButton.SetActive(false);
    }

    void SetDisplayToCurrentlyStopping() {
        freeSpinButton.SetActive(false);
        paidSpinButton.SetActive(false);
        rouletteEndButton.SetActive(false);
        rouletteEndPreSpinButton.SetActive(false);
        stopButton.SetActive(false);
    }

    /// <summary>
    /// The paid layout is the only one that shows the cooldown timer. It also shows the sleeping
    /// character.
    /// </summary>
    void SetDisplayToPaidMode() {
        rouletteTimerParent.SetActive(true);
        AnimatePuffySleepy ();
        freeSpinButton.SetActive(false);
        paidSpinButton.SetActive(true);
        rouletteEndButton.SetActive(false);
        rouletteEndPreSpinButton.SetActive(true);
        stopButton.SetActive(false);
    }

    void SetDisplayToStopMode() {
        freeSpinButton.SetActive(false);
        paidSpinButton.SetActive(false);
        rouletteEndButton.SetActive(false);
        rouletteEndPreSpinButton.SetActive(false);
        stopButton.SetActive(true);
        rouletteTimerParent.SetActive (false);
    }

    void SetDisplayFreeSpinMode() {
        rouletteTimerParent.SetActive (false);
        AnimatePuffyWakey ();
        freeSpinButton.SetActive(true);
        paidSpinButton.SetActive(false);
        rouletteEndButton.SetActive(false);
        rouletteEndPreSpinButton.SetActive(true);
        stopButton.SetActive(false);
        // Returning to the free-spin layout clears freeRouletteFinished.
        freeRouletteFinished = false;
    }

    void AnimatePuffyWakey() {
        kingPuffySleep.SetActive(false);
        kingPuffyTransformation.SetActive(false);
        kingPuffyIdle.SetActive(true);
    }

    void AnimatePuffySleepy() {
        kingPuffySleep.SetActive(true);
        kingPuffyTransformation.SetActive(false);
        kingPuffyIdle.SetActive(false);
    }

    /// <summary>
    /// Heart adds one to the current heart count. PlusFiveMoves adds moves and reports analytics,
    /// with the first flag set for free spins and the second for paid ones. Fail grants nothing.
    /// Gold has no case of its own and reaches the default branch, which only logs.
    /// </summary>
    void GrantReward (RouletteReward reward) {
        switch(reward) {
        case RouletteReward.Fail:
            //was nothing!
            break;
        case RouletteReward.Heart:
            PlayerProfile.GetInstance().DebugSetHearts(PlayerProfile.GetInstance().GetHearts()+1);
            break;
        case RouletteReward.PlusFiveMoves:
            gameScene.AddFiveMoves();
            if (freeSpin) {
                AnalyticsManager.GetInstance().GetAnalytics().Plus5Moves(true, false);
            } else {
                AnalyticsManager.GetInstance().GetAnalytics().Plus5Moves(false, true);
            }
            break;
        default:
            Debug.LogError("The reward " + reward + "is not yet supported!");
            break;
        }
    }

    int DrawRandomPrizeIndex () {
        // The int overload of Random.Range excludes the upper bound, so this returns 0 to Count-1
        // with every slot equally likely. The odds of each reward depend on how many slots carry
        // its sprite.
        int prizeIndex = Random.Range(0, prizeIcons.Count);
        return prizeIndex;
    }

    RouletteReward GetRewardFromPrizeIndex (int index) {
        // The reward comes from the sprite name at that slot, so changing the icon sprites in the
        // editor changes the prizes. An unknown name logs and falls back to Fail.
        UISprite targetSprite = prizeIcons[index];
        string targetSpriteName = targetSprite.spriteName;

        switch(targetSpriteName) {
        case "ui_roulette_icon_fail" :
            return RouletteReward.Fail;
        case "ui_roulette_icon_heart" :
            return RouletteReward.Heart;
        case "ui_roulette_icon_plus5" :
            return RouletteReward.PlusFiveMoves;
        default:
            Debug.LogError("No such \"" + targetSpriteName + "\" prize exists, bitch! " +
                "You'd better complain this to Morgan!");
            break;
        }
        return RouletteReward.Fail;
    }

    // Internal function to initialize the roulette screen
    void OnAwake() {
        Initialize();
    }

    void Update() {
        // Update the timer (when the play gets only one chance left)
        secSinceLastInterval += Time.deltaTime;
        // Once at least a second has gathered, the cooldown is pushed through the property setter
        // to refresh the label and the layout. The counter is then reset to zero, which drops the
        // leftover fraction of a second.
        if (secSinceLastInterval >= timeSecInterval) {
            RouletteSecondsCooldown = RouletteSecondsCooldown =
                PlayerProfile.GetInstance().GetVideoAdCooldownTimeInSeconds();
            secSinceLastInterval = 0;
        }
    }

    /// <summary>
    /// Initializes the roulette screen before it's shown.
    /// </summary>
    void Initialize() {
        // Refreshes the gold and the cooldown label, clears the completion flag, and picks the
        // free or paid layout from the current ad availability.
        UIDataManager.Instance.ChangeValue("gold",
            PlayerProfile.GetInstance().GetGold().ToString());
        RouletteSecondsCooldown = PlayerProfile.GetInstance().GetVideoAdCooldownTimeInSeconds();
        isRouletteScreenComplete = false;
        if (PlayerProfile.GetInstance().IsVideoAdAvailable()) {
            SetDisplayFreeSpinMode();
        } else {
            SetDisplayToPaidMode();
        }
    }

    /// <summary>
    /// Scrolls mainView to the origin over one second after re-initializing. Hide moves it to y =
    /// 2400 and deactivates it when that tween completes.
    /// </summary>
    public void Show() {
        Initialize();

        mainView.gameObject.SetActive(true);
        
        // Scroll in the this screen
        HOTween.To(mainView.transform, 1.0f, new TweenParms()
                    .Prop("localPosition", new Vector3(0, 0, 0))
                    .Ease(EaseType.EaseInOutQuad)
                    .OnComplete(()=>{}));
    }

    public void Hide() {
        // Scroll out this screen
        HOTween.To(mainView.transform, 1.0f, new TweenParms()
                    .Prop("localPosition", new Vector3(0, 2400, 0))
                    .Ease(EaseType.EaseInOutQuad)
                    .OnComplete(()=>{
                        // Set this screen inactive
                        mainView.gameObject.SetActive(false);
                    }));
    }
}
