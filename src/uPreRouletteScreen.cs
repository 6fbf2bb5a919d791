/*
 * Runs an offer screen shown in-level: each entrance fills the header from the level's objective
 * type, slides the header and body into place with HOTween and then pops the mini roulette. The
 * close, back, gold, hearts, five-moves and spin actions each set screenToOpen and then call
 * HideAndClose, which hands that name to the screen manager. The GetGold and GetMoreHearts screens
 * are told to return to "Pre-Roulette Screen". State shared across calls is screenToOpen,
 * isInRouletteScreen, the roulette screen's isRouletteScreenComplete flag and whether
 * plusFiveButton is enabled.
 */
using System;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public class uPreRouletteScreen : uGUIScreen
{
    [SerializeField]
    private RectTransform headerView;
    [SerializeField]
    private RectTransform bodyView;
    [SerializeField]
    private RectTransform miniRoulette;
    [SerializeField]
    private RectTransform rootRect;
    /// <summary>
    /// Body offsets the entrance tween moves to; the two hide offsets below are where Hide and
    /// HideBody send it off-screen.
    /// </summary>
    [SerializeField]
    private Vector2 bodyOffsetMin;
    [SerializeField]
    private Vector2 bodyOffsetMax;
    [SerializeField]
    private Vector2 bodyHideOffsetMin;
    [SerializeField]
    private Vector2 bodyHideOffsetMax;

    [SerializeField]
    private uRouletteScreen rouletteScreen;
    [SerializeField]
    private uMapHearts mapHearts;
    [SerializeField]
    private uHeartTimer heartTimer;
    [SerializeField]
    private uEndGameObjectiveGrid objectiveGrid;
    [SerializeField]
    private Text scoreLabel;
    [SerializeField]
    private Text costLabel;
    /// <summary>
    /// Index 0 is the header's shown anchoredPosition and index 1 its hidden one, so the array
    /// needs at least two entries.
    /// </summary>
    [SerializeField]
    private Vector2[] headerPosition;
    [SerializeField]
    private Text scoreGoalText;
    [SerializeField]
    private GameObject scoreObjectiveLayer;
    [SerializeField]
    private GameObject targetObjectiveLayer;

    /// <summary>
    /// Set by ShowRoulette and cleared by Initialize on every entrance; the gold paths use it to
    /// choose the analytics screen type.
    /// </summary>
    private bool isInRouletteScreen;

    /// <summary>
    /// Enabled on each entrance, then disabled by HideAndClose and after a successful five-moves
    /// purchase.
    /// </summary>
    [SerializeField]
    private Button plusFiveButton;

    protected override void Awake()
    {
        base.Awake();
        // Starts empty, which is also the value CloseButtonAction hands to the screen manager.
        screenToOpen = string.Empty;
        scoreLabel.gameObject.SetActive(false);
        objectiveGrid.Grid.SetActive(false);

        // Pre-instantiating first lets the GetLoadedScreenInstance lookup on the next line find an
        // instance.
        uGUIScreenManager.GetInstance().PreInstantiateScreen("GetGold");
        uGetGoldScreen getGoldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
        getGoldScreen.SetPanelToGold();
        getGoldScreen.FlagInGame();
        getGoldScreen.SetScreenToOpen("Pre-Roulette Screen");
    }

    /// <summary>
    /// Called from EntranceAnimation on every show, so all labels and layers are rebuilt from the
    /// current game state. An objective type outside the listed cases leaves the score label and
    /// grid hidden.
    /// </summary>
    private void Initialize()
    {
        // The shown price of 12 matches the gold check and the BuyAdditionalMoves(12) call in
        // PlusFiveMovesButtonActioin.
        this.costLabel.text = "12";
        // Fetched from the screen manager here, replacing whatever the serialized field held.
        rouletteScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("RouletteScreen") as uRouletteScreen;
        scoreLabel.gameObject.SetActive(false);
        objectiveGrid.Grid.SetActive(false);
        switch (DiggyCubesGameScene.Instance.GetLevelObjectiveType)
        {
            case DiggyCubesGameScene.LevelObjectiveType.BeatScore:
                scoreObjectiveLayer.SetActive(true);
                targetObjectiveLayer.SetActive(false);
                scoreLabel.gameObject.SetActive(true);
                int scoreAmount = DiggyCubesGameScene.Instance.DCGameStats.Score;
                int goalScore = DiggyCubesGameScene.Instance.DCLevelDataProperty.scoreObjective;
                scoreLabel.text = scoreAmount.ToString();
                scoreGoalText.text = goalScore.ToString();
                break;
            case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
            case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
            case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
            case DiggyCubesGameScene.LevelObjectiveType.Rescue:
                scoreObjectiveLayer.SetActive(false);
                targetObjectiveLayer.SetActive(true);
                objectiveGrid.Grid.SetActive(true);
                objectiveGrid.SetupObjectiveGrid();

                break;
            default:
                break;
        }

        this.isInRouletteScreen = false;
        // A fresh entrance marks the roulette as not complete; close and a successful purchase set
        // it back to true.
        rouletteScreen.isRouletteScreenComplete = false;

        mapHearts.Initialize();
        // The heart timer calls UpdateHeartsDisplay as its callback, keeping mapHearts in step
        // while this screen is up.
        heartTimer.ActivateTimerUpdate(new Action(UpdateHeartsDisplay));

        // Pushes the current gold into the UI data binding under the "gold" key.
        UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
    }

    /// <summary>
    /// isAnimating stays true until OnShowCompleted, which runs only when the 0.5s body tween ends.
    /// The header tween runs alongside it and takes the same time.
    /// </summary>
    public override void EntranceAnimation()
    {
        this.isAnimating = true;
        plusFiveButton.enabled = true;
        this.Initialize();

        // Stretches the screen over its whole parent with zero offsets and a centred pivot.
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
        rectTransform.pivot = new Vector2(0.5f, 0.5f);

        gameObject.SetActive(true);
        headerView.gameObject.SetActive(true);

        // The mini roulette starts at zero scale so the completion callback can grow it to full
        // size.
        miniRoulette.transform.localScale = Vector3.zero;
        headerView.offsetMin = headerView.offsetMax = Vector2.zero;

        TweenParms headerPositionParameters = new TweenParms();
        headerPositionParameters.Prop("anchoredPosition", headerPosition[0]);
        headerPositionParameters.Ease(EaseType.EaseInOutQuad);

        HOTween.To(headerView, 0.5f, headerPositionParameters);
       
        TweenParms myParms = new TweenParms();
        myParms.Prop("offsetMin", this.bodyOffsetMin);
        myParms.Prop("offsetMax", this.bodyOffsetMax);
        myParms.Ease(EaseType.EaseInOutQuad);
        // OnShowCompleted runs as soon as the scale tween starts, so isAnimating turns false while
        // the mini roulette is still growing over 0.5s.
        myParms.OnComplete(() => 
        {
            HOTween.To(miniRoulette, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInOutQuad));
            OnShowCompleted();
        });

        bodyView.gameObject.SetActive(true);

            HOTween.To(bodyView, 0.5f, myParms);
    }

    protected override void OnShowCompleted()
    {
        // The out-of-moves sound plays once the body has fully arrived.
        DCSoundManager.GetInstance().PlaySfx("SFXOutOfMoves", true, 0f);
        this.isAnimating = false;
        this.isDisplayed = true;
    }

    /// <summary>
    /// Performs no animation itself, so callers must set screenToOpen before calling it.
    /// </summary>
    public void HideAndClose()
    {
        plusFiveButton.enabled = false;

        uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
    }

    public override void Hide()
    {
        // A screen that never finished showing ignores Hide, because isDisplayed is set only in
        // OnShowCompleted.
        if(!this.isDisplayed)
        {
            return;
        }

        this.isAnimating = true;

        TweenParms headerPositionParameters = new TweenParms();
        headerPositionParameters.Prop("anchoredPosition", headerPosition[1]);
        headerPositionParameters.Ease(EaseType.EaseInOutQuad);

        HOTween.To(headerView, 0.5f, headerPositionParameters);

        TweenParms myParms = new TweenParms();
        myParms.Prop("offsetMin", this.bodyHideOffsetMin);
        myParms.Prop("offsetMax", this.bodyHideOffsetMax);
        myParms.Ease(EaseType.EaseInOutQuad);
        // OnHideCompleted waits for the body tween; the header tween runs alongside it over the
        // same 0.5s.
        myParms.OnComplete(() => { OnHideCompleted(); });

        HOTween.To(bodyView, 0.5f, myParms);
    }

    /// <summary>
    /// Hides in two stages, taking 0.75s in all: it shrinks the mini roulette to zero in 0.25s,
    /// then slides the body to its hide offsets in 0.5s and deactivates it.
    /// </summary>
    void HideBody()
    {
        TweenParms miniRouletteScaleParameters = new TweenParms();
        miniRouletteScaleParameters.Prop("localScale", Vector3.zero);
        miniRouletteScaleParameters.Ease(EaseType.EaseInOutQuad);
        miniRouletteScaleParameters.OnComplete(() =>
            {
                // Once the miniRoulette is hidden, tween the whole body to be off-screen.
                TweenParms myParms = new TweenParms();
                myParms.Prop("offsetMin", this.bodyHideOffsetMin);
                myParms.Prop("offsetMax", this.bodyHideOffsetMax);
                myParms.Ease(EaseType.EaseInOutQuad);
                myParms.OnComplete(() =>
                    {
                        bodyView.gameObject.SetActive(false);
                    });
                HOTween.To(bodyView.transform, 0.5f, myParms);
            });
        HOTween.To(miniRoulette, 0.25f, miniRouletteScaleParameters);

    }

    public void UpdateHeartsDisplay()
    {
        mapHearts.RefreshHearts();
    }

    /// <summary>
    /// Does nothing while any screen is animating. Otherwise it marks the roulette complete and
    /// hands an empty screen name to the manager.
    /// </summary>
    public void CloseButtonAction()
    {
        if(uGUIScreenManager.GetInstance().IsSomebodyAnimating())
        {
            return;
        }

        screenToOpen = string.Empty;
        rouletteScreen.isRouletteScreenComplete = true;

        HideAndClose();
    }

    /// <summary>
    /// The back button behaves exactly like the close button.
    /// </summary>
    protected override void OnBackButtonPressed()
    {
        this.CloseButtonAction();
    }

    public void PlusGoldButtonAction()
    {
        if(uGUIScreenManager.GetInstance().IsSomebodyAnimating())
        {
            return;
        }

        if(isInRouletteScreen)
        {
            // When isInRouletteScreen is true it records NoMoreMovesScreen, otherwise
            // RouletteScreen.
            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.NoMoreMovesScreen;
        }
        else
        {
            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.RouletteScreen;
        }

        uGetGoldScreen getGoldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
        getGoldScreen.SetPanelToGold();
        if (getGoldScreen != null)
        {
            getGoldScreen.FlagInGame();
            // Tells the gold screen to return here once it is done.
            getGoldScreen.SetScreenToOpen("Pre-Roulette Screen");
        }

        screenToOpen = "GetGold";
        this.HideAndClose();
    }

    public void PlusHeatButtonAction()
    {
        if(uGUIScreenManager.GetInstance().IsSomebodyAnimating())
        {
            return;
        }

        // The hearts screen is flagged as in-game and told to return here, if it is loaded.
        uGetHeartScreen getHeartScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetMoreHearts") as uGetHeartScreen;
        if (getHeartScreen != null)
        {
            getHeartScreen.IsInGame = true;
            getHeartScreen.SetScreenToOpen("Pre-Roulette Screen");
        }

        screenToOpen = "GetMoreHearts";
        this.HideAndClose();
    }

    /// <summary>
    /// The price is 12 gold. With 11 gold the player is sent to GetGold, just as
    /// PlusGoldButtonAction does, and the method returns; with 12 or more the purchase is
    /// attempted.
    /// </summary>
    public void PlusFiveMovesButtonActioin()
    {
        if(uGUIScreenManager.GetInstance().IsSomebodyAnimating())
        {
            return;
        }

        if(PlayerProfile.GetInstance().GetGold() < 12)
        {
            uGetGoldScreen getGoldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
            getGoldScreen.SetPanelToGold();
            if (getGoldScreen != null)
            {
                getGoldScreen.FlagInGame();
                getGoldScreen.SetScreenToOpen("Pre-Roulette Screen");
            }
            if(isInRouletteScreen)
            {
                AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.NoMoreMovesScreen;
            }
            else
            {
                AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.RouletteScreen;
            }
            screenToOpen = "GetGold";
            this.HideAndClose();

            return;
        }
        // Whatever the result, the callback refreshes the "gold" binding afterwards so the label
        // matches the profile.
        DCPurchasingHelper.BuyAdditionalMoves(12, delegate(bool success)
            {
                if (success)
                {
                    DCSoundManager.GetInstance().PlaySfx("SFXPlusFiveMoves", true, 0f);
                    DiggyCubesGameScene.Instance.AddFiveMoves();
                    // On success the roulette is marked complete and the player goes back to
                    // InGameHUD.
                    DiggyCubesGameScene.Instance.URouletteScreen.isRouletteScreenComplete = true;
                    this.screenToOpen = "InGameHUD";
                    this.HideAndClose();

                    AnalyticsManager.GetInstance().GetAnalytics().Plus5Moves(false, true);

                    // Disabling the button keeps a second purchase from starting while the screen
                    // hides.
                    plusFiveButton.enabled = false;
                }
                else
                {
                    Debug.LogWarning("The player has no more gold!");
                }

                string currentGold = PlayerProfile.GetInstance().GetGold().ToString();
                UIDataManager.Instance.ChangeValue("gold", currentGold);
            });
    }

    /// <summary>
    /// Unlike the other actions, this one does not check IsSomebodyAnimating. It opens the roulette
    /// first and then switches it to a free spin only when a video ad is available.
    /// </summary>
    public void LuckySpinButtonAction()
    {
        this.ShowRoulette();

        if(PlayerProfile.GetInstance().IsVideoAdAvailable())
        {
            DiggyCubesGameScene.Instance.URouletteScreen.SetToFreeSpin();
        }
        else
        {
            DiggyCubesGameScene.Instance.URouletteScreen.UnsetToFreeSpin();
        }
    }

    /// <summary>
    /// Shrinks the body away and moves on to RouletteScreen. The isInRouletteScreen flag stays true
    /// until the next entrance runs Initialize.
    /// </summary>
    private void ShowRoulette()
    {
        HideBody();
        this.isInRouletteScreen = true;
        screenToOpen = "RouletteScreen";
        this.HideAndClose();
    }


}
