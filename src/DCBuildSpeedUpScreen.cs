/*
 * Speed-up dialog for a structure under construction: SetData binds the construction button and
 * seeds RemainingTime from the profile, and Update counts it down each frame. Every RemainingTime
 * assignment reprices the speed-up with GetGoldCostFromRemaingingTime and updates the label. The
 * first time the time reaches zero, the build is completed through the button and MapHUD returns.
 * Paying gold completes the build early through DCPurchasingHelper, and without enough gold the
 * player is sent to GetGold; GetGoldCostForMissingPearls is the static pearl price DCBuildScreen
 * also uses.
 */
using UnityEngine;
using UnityEngine.UI;


public class DCBuildSpeedUpScreen : uGUIScreen
{

    /// <summary>
    /// Current speed-up price, kept in step with remainingTime by the RemainingTime setter.
    /// </summary>
    private int goldCost;

    [SerializeField]
    private Text timeLeftLabel;
    [SerializeField]
    private Text goldPriceLabel;

    [SerializeField]
    private Vector3 resourcesPosition;

    [SerializeField]
    private DCUnderConstructionButton underConstButt;


    /// <summary>
    /// Makes the auto-complete in the setter fire once per showing while Update keeps lowering the
    /// time below zero; reset by EntranceAnimation and SetData.
    /// </summary>
    private bool invokedBuildComplete = false;

    private float remainingTime;
    public float RemainingTime
    {
        get
        {
            return remainingTime;
        }
        set
        {
            remainingTime = value;
            // The seconds are truncated to an int before pricing, e.g. 299.7 is priced as 299.
            goldCost = GetGoldCostFromRemaingingTime((int)remainingTime);
            goldPriceLabel.text = goldCost.ToString();

            if (remainingTime <= 0 && !invokedBuildComplete)
            {
                invokedBuildComplete = true;
                timeLeftLabel.text = "FINISHED!";
                underConstButt.CompleteBuildNow(true, 1);
                uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
            }
        }
    }

    public override void EntranceAnimation()
    {
        isAnimating = true;
        invokedBuildComplete = false;
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        // Starts from the hide offsets so the whole screen slides in from there to zero offsets.
        rectTransform.offsetMax = hideOffsetMax;
        rectTransform.offsetMin = hideOffsetMin;
        rectTransform.pivot = new Vector2(0.5f, 0.5f);

        var parms = new Holoville.HOTween.TweenParms();
        parms.Prop("offsetMax", Vector2.zero);
        parms.Prop("offsetMin", Vector2.zero);
        parms.Ease(Holoville.HOTween.EaseType.EaseOutQuad);
        parms.OnComplete(OnShowCompleted);
        Holoville.HOTween.HOTween.To(rectTransform, 0.5f, parms);
    }

    protected override void ExitAnimation()
    {
        isAnimating = true;

        var parms = new Holoville.HOTween.TweenParms();
        parms.Prop("offsetMax", hideOffsetMax);
        parms.Prop("offsetMin", hideOffsetMin);
        parms.Ease(Holoville.HOTween.EaseType.EaseOutQuad);
        parms.OnComplete(OnHideCompleted);
        Holoville.HOTween.HOTween.To(rectTransform, 0.5f, parms);
    }

    public override void Show()
    {
        base.Show();
    }

    /// <summary>
    /// Publishes the gold balance to the gold UI key, binds the construction button and assigns
    /// RemainingTime, which prices the speed-up at once and completes the build if no time is left.
    /// </summary>
    public void SetData(DCUnderConstructionButton underConstButton)
    {
        UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
        invokedBuildComplete = false;
        underConstButt = underConstButton;
        RemainingTime = PlayerProfile.GetInstance().GetRemainingBuildTimeInSeconds(underConstButton.GetStructureData().structureId);
    }

    /// <summary>
    /// Reads underConstButt every frame, so it must be set by SetData or the inspector before the
    /// screen is active; subtracting deltaTime through the setter reprices the speed-up as time
    /// passes.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        timeLeftLabel.text = underConstButt.GetTimeString();
        RemainingTime -= Time.deltaTime;
    }

    public void SpeedUpConstructionPls()
    {
        if (TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial
            || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCBuildSpeedUpScreen", "SpeedUpConstructionPls")))
        {
            // goldCost is the price computed on the last RemainingTime assignment.
            if (PlayerProfile.GetInstance().GetGold() >= goldCost)
            {
                var selectedLevel = PlayerProfile.GetInstance().SelectedLevel;

                DCStructureData strucDat = underConstButt.GetStructureData();
                DCPurchasingHelper.BuyConstructionSpeedUp(goldCost, strucDat.structureId, (success) =>
                {
                    if (success)
                    {
                        // The first argument is true when the countdown has already reached zero.
                        underConstButt.CompleteBuildNow(Mathf.FloorToInt(remainingTime) <= 0, 0);
                        // Share of the build already done, e.g. a 600-second build with 150
                        // seconds left gives (600 - 150) / 600 = 0.75.
                        float buildProgress = (strucDat.buildTimeInSeconds - remainingTime) / strucDat.buildTimeInSeconds;
                        AnalyticsManager.GetInstance().GetAnalytics().DCStructureSpeedUpEvent(strucDat.structureId, buildProgress, goldCost);

                        uMapHUDView _view = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD") as uMapHUDView;
                        _view.UpdateGoldCount();

                        //Construction speed up success
                        uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
                    }
                    else
                    {
                        Debug.LogError("Map Gold Purchase failed!");
                    }
                });

            }
            else
            {
                // Not enough gold: open GetGold on its gold panel, returning to MapHUD afterwards.
                uGetGoldScreen getGold = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
                getGold.SetPanelToGold();
                getGold.SetScreenToOpen("MapHUD");
                uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
            }
        }
    }


    //CLOSE BUTTON
    public void OnCloseClicked()
    {
        // Closes only when the tutorial gate allows it, then shows MapHUD.
        if (TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial
            || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCBuildSpeedUpScreen", "OnCloseClicked")))
        {
            Hide();
            Vector3 pos = resourcesPosition;
            pos.y = pos.y + this.yOffsetAmount;
            uGUIScreenManager.GetInstance().Show("MapHUD");
        }
    }

    protected override void OnBackButtonPressed()
    {
        OnCloseClicked();
    }

    /// <summary>
    /// Prices by whole hours left: under an hour costs 1 gold per started 150 seconds, exactly one
    /// hour costs 24, and each further hour adds 1, plus 1 more when the seconds are not a multiple
    /// of 150.
    /// </summary>
    public static int GetGoldCostFromRemaingingTime(float pRemainingTimeInSeconds)
    {
        int goldPrice = 0;
        // Integer division truncates, e.g. 3700 seconds is 61 minutes and then 1 hour, and a
        // negative time gives 0 hours.
        int remaingingHours = Mathf.RoundToInt(pRemainingTimeInSeconds) / 60 / 60;
        //Less than an hour just round it off per 150 seconds
        if (remaingingHours < 1)
        {
            // E.g. 400 seconds: 400 / 150 = 2, and the remainder of 100 adds 1, for 3 gold; 300
            // seconds costs exactly 2, and zero or negative time costs 0.
            goldPrice = (Mathf.RoundToInt(pRemainingTimeInSeconds) / 150);
            if ((pRemainingTimeInSeconds % 150) > 0)
            {
                goldPrice++;
            }
            return goldPrice;
        }
        else if (remaingingHours == 1) //Equals to an hour
        {
            // Any time from 3600 to 7199 seconds lands here and costs 24, because the leftover
            // minutes are dropped.
            goldPrice = (int)(remaingingHours * 24);
            return goldPrice;
        }
        else if (remaingingHours > 1) // 1 Hour + remaining time
        {
            goldPrice = 24;
            // E.g. 7300 seconds: 2 hours gives 24 + 1 = 25, and 7300 % 150 = 100 adds 1, for 26.
            int remaingingHoursRemoved = remaingingHours - 1;
            goldPrice += remaingingHoursRemoved;

            //Include remaining seconds
            if ((pRemainingTimeInSeconds % 150) > 0)
            {
                goldPrice++;
            }

            return goldPrice;
        }
        return 1;

    }

    /// <summary>
    /// 4 PEARLS FOR 1 GOLD
    /// </summary>
    public static int GetGoldCostForMissingPearls(int pMissingPearls, bool areYouAFagget = true)
    {
        // Four missing pearls per gold, rounded up, with a floor of 1: 4 or fewer (zero and
        // negative included) cost 1, 5 costs 2, 10 costs 3, 20 costs 5.
        int pearlPerGold = 4;
        int goldCost = pMissingPearls / pearlPerGold;
        if (goldCost <= 0)
        {
            goldCost = 1;
        }

        // The > 4 test keeps 1 to 3 pearls at the floor price of 1; without it their remainder
        // would add one more.
        if (pMissingPearls > 4 && pMissingPearls % pearlPerGold > 0)
        {
            goldCost++;
        }

        return goldCost;
    }

}
