/*
 * Build dialog for one map structure: assigning StructureData redraws the pearl label, and the
 * player then pays either with pearls alone or with gold covering the missing pearls. Both payment
 * paths pass the same tutorial gate, record analytics, store the structure's build end time, save,
 * refresh the structure on the map and return to MapHUD. When pearls fall short, the main panel
 * slides away and the not-enough panel slides in with the shortfall and its gold price from
 * DCBuildSpeedUpScreen. HideNotEnoughResources reverses this without re-firing the show-completed
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class DCBuildScreen : uGUIScreen {

    [SerializeField]
    private DCStructureData structureData;
    [SerializeField]
    private DCMapResourcesController mapResourcesController;

    [SerializeField]
    private Image structureSilhouette;
    [SerializeField]
    private Text pearlCost;
    [SerializeField]
    private Text goldCost;

    /// <summary>
    /// Set to true when the player is sent to the GetGold screen from here, and cleared each time
    /// this screen enters.
    /// </summary>
    public static bool buyingFromBuildScreen = false;
    [SerializeField]
    private RectTransform mainPanel;
    /// <summary>
    /// Offsets the main panel tweens to when hidden; zero offsets mean fully shown.
    /// </summary>
    [SerializeField]
    private Vector2 mainHideOffsetMin;
    [SerializeField]
    private Vector2 mainHideOffsetMax;

    [SerializeField]
    private RectTransform notEnoughPearl;
    /// <summary>
    /// Hide offsets for the not-enough-pearls panel, used whenever it slides out.
    /// </summary>
    [SerializeField]
    private Vector2 topHideOffsetMin;
    [SerializeField]
    private Vector2 topHideOffsetMax;

    [SerializeField]
    private Text pearlsText;

    [SerializeField]
    private Text goldText;

    [SerializeField]
    private Text pearlsMissing;


    /// <summary>
    /// Write-only; each assignment redraws the cost label at once, and EntranceAnimation redraws it
    /// again.
    /// </summary>
    public DCStructureData StructureData
    {
        set
        {
            structureData = value;
            UpdateDisplay();
        }
    }

    /// <summary>
    /// Found with FindObjectOfType the first time it is needed and cached afterwards; a value set
    /// through the setter skips the search.
    /// </summary>
    public DCMapResourcesController MapResourcesController
    {
        get
        {
            if (mapResourcesController == null)
            {
                mapResourcesController = FindObjectOfType<DCMapResourcesController>();
            }
            return mapResourcesController;
        }
        set
        {
            mapResourcesController = value;
        }
    }

    void UpdateDisplay()
    {
        // A positive cost shows owned over required, e.g. 30 pearls against a cost of 50 gives
        // 30/50; a zero or negative cost is shown on its own.
        if (structureData.pearlCost > 0)
        {
            pearlCost.text = PlayerProfile.GetInstance().Pearls.ToString() + "/" + structureData.pearlCost.ToString();
        }
        else
        {
            pearlCost.text = structureData.pearlCost.ToString();
        }

        Debug.LogError("TODO: Update silhouette sprite");
    }

    public void BuildUsingResources()
    {
        // Proceeds when no tutorial system exists, when no tutorial is running, or when the
        // running tutorial accepts this screen and button pair through OnButtonClick.
        if (TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial
            || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCBuildScreen", "BuildUsingResources")))
        {
            int shellCost = structureData.shellCost;
            int coralReefCost = structureData.coralReefCost;
            int pearlsDeductCost = structureData.pearlCost;

            //Deduct requirement resources
            if (PlayerProfile.GetInstance().Pearls >= pearlsDeductCost)
            {
                //Deduct pearls
                AnalyticsManager.GetInstance().GetAnalytics().PearlLoss(pearlsDeductCost, structureData.structureId, PlayerProfile.GetInstance().Pearls);
                // Analytics above receive the balance before this deduction; deducting first would
                // report the lowered balance.
                PlayerProfile.GetInstance().Pearls -= pearlsDeductCost;
                BuildStructure();
                DCSoundManager.GetInstance().PlaySfx("SFXStructureConstruct");
                AnalyticsManager.GetInstance().GetAnalytics().DCCreateStructureEvent(structureData.structureId, 0, pearlsDeductCost);
                uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
            }
            else
            {
                // Shortfall in pearls, e.g. a cost of 50 with 30 owned gives 20, which
                // GetGoldCostForMissingPearls prices at 20 / 4 = 5 gold.
                int abg = pearlsDeductCost - PlayerProfile.GetInstance().Pearls;
                pearlsMissing.text = "You need " + abg + " more pearls!";
                goldCost.text = "" + DCBuildSpeedUpScreen.GetGoldCostForMissingPearls(abg);
                ShowNotEnoughResources();
            }
        }
    }

    void ShowNotEnoughResources()
    {
        // Slides the main panel out without OnHideCompleted, so the screen itself stays open while
        // the not-enough panel slides in.
        HideAnimation(false);
        var parms = new Holoville.HOTween.TweenParms();
        parms.Prop("offsetMax", Vector2.zero);
        parms.Prop("offsetMin", Vector2.zero);
        parms.Ease(Holoville.HOTween.EaseType.EaseOutQuad);
        Holoville.HOTween.HOTween.To(notEnoughPearl, 0.3f, parms);
    }

    public void HideNotEnoughResources()
    {
        var parms = new Holoville.HOTween.TweenParms();
        parms.Prop("offsetMax", topHideOffsetMax);
        parms.Prop("offsetMin", topHideOffsetMin);
        Holoville.HOTween.HOTween.To(notEnoughPearl, 0.3f, parms);
        // Brings the main panel back without OnShowCompleted, because the screen never finished
        // hiding.
        ShowAnimation(false);
    }

    public void BuildUsingGold()
    {
        if (TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial
            || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCBuildScreen", "BuildUsingGold")))
        {
            // Pearls still missing; when the player already has enough, this is zero or negative
            // and GetGoldCostForMissingPearls returns its minimum of 1.
            int pearlLef = structureData.pearlCost - PlayerProfile.GetInstance().Pearls;

            int goldCost = DCBuildSpeedUpScreen.GetGoldCostForMissingPearls(pearlLef);
            //Pay with gold
            if (PlayerProfile.GetInstance().GetGold() >= goldCost)
            {
                var selectedLevel = PlayerProfile.GetInstance().SelectedLevel;

                // The purchase result arrives through the callback, and the structure is built
                // only on success.
                DCPurchasingHelper.BuyStructureConstruction(goldCost, structureData.structureId, (success) =>
                {
                    if (success)
                    {
                        // PearlLoss is logged with the whole current balance before it is set to
                        // zero, since the gold pays the remainder and every owned pearl is spent.
                        AnalyticsManager.GetInstance().GetAnalytics().PearlLoss(PlayerProfile.GetInstance().Pearls, structureData.structureId, PlayerProfile.GetInstance().Pearls);
                        //Deduct pearls in map
                        //Set to 0
                        PlayerProfile.GetInstance().Pearls = 0;

                        BuildStructure();
                        DCSoundManager.GetInstance().PlaySfx("SFXStructureConstruct");
                        AnalyticsManager.GetInstance().GetAnalytics().DCCreateStructureEvent(structureData.structureId, goldCost, 0);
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
                // Not enough gold: record the origin, open GetGold on its gold panel and have it
                // return to MapHUD afterwards.
                buyingFromBuildScreen = true;
                uGetGoldScreen getGold = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
                getGold.SetPanelToGold();
                getGold.SetScreenToOpen("MapHUD");
                uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
            }

        }
    }

    /// <summary>
    /// The end time is local now plus buildTimeInSeconds, so a 120-second build ends two minutes
    /// after the tap; it is stored and saved before the map structure and the HUD gold and pearl
    /// counts are refreshed.
    /// </summary>
    private void BuildStructure()
    {
        AnalyticsManager.GetInstance().GetAnalytics().FunnelBuildStructureTutorial();
        var startTime = System.DateTime.Now;
        var endTime = startTime.AddSeconds(structureData.buildTimeInSeconds);
        PlayerProfile.GetInstance().SetStructureBuildStatus(structureData.structureId, endTime);
        PlayerProfile.GetInstance().Save();
        MapResourcesController.RefreshStructure(structureData.structureId);
        uMapHUDView _view = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD") as uMapHUDView;
        _view.UpdateGoldCount();
        _view.UpdatePearls();
    }

    /// <summary>
    /// Resets the build-from-here flag, stretches the screen over its parent, slides the main panel
    /// in with OnShowCompleted at the end, and redraws the cost label.
    /// </summary>
    public override void EntranceAnimation()
    {
        isAnimating = true;
        buyingFromBuildScreen = false;
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMax = rectTransform.offsetMin = Vector2.zero;
        rectTransform.pivot = new Vector2(0.5f, 0.5f);

        ShowAnimation(true);
        UpdateDisplay();
    }

    void ShowAnimation(bool triggerOnComplete)
    {
        var parms = new Holoville.HOTween.TweenParms();
        parms.Prop("offsetMax", Vector2.zero);
        parms.Prop("offsetMin", Vector2.zero);
        parms.Ease(Holoville.HOTween.EaseType.EaseOutQuad);

        if (triggerOnComplete)
        {
            parms.OnComplete(OnShowCompleted);
        }

        Holoville.HOTween.HOTween.To(mainPanel, 0.5f, parms);
    }

    /// <summary>
    /// Hides the main panel with the completion callback and also slides the not-enough panel away
    /// in case it was open.
    /// </summary>
    protected override void ExitAnimation()
    {
        isAnimating = true;

        HideAnimation(true);

        var parms = new Holoville.HOTween.TweenParms();
        parms.Prop("offsetMax", topHideOffsetMax);
        parms.Prop("offsetMin", topHideOffsetMin);
        Holoville.HOTween.HOTween.To(notEnoughPearl, 0.3f, parms);
    }

    void HideAnimation(bool triggerOnComplete)
    {
        var parms = new Holoville.HOTween.TweenParms();
        parms.Prop("offsetMax", mainHideOffsetMax);
        parms.Prop("offsetMin", mainHideOffsetMin);
        parms.Ease(Holoville.HOTween.EaseType.EaseOutQuad);

        if (triggerOnComplete)
        {
            parms.OnComplete(OnHideCompleted);
        }

        Holoville.HOTween.HOTween.To(mainPanel, 0.5f, parms);
    }

    //CLOSE BUTTON
    public void OnCloseClicked()
    {
        // Same tutorial gate as the purchase buttons; when the gate refuses, the screen stays
        // open.
        if (TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial
            || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCBuildScreen", "OnCloseClicked")))
        {
            Hide();
            uGUIScreenManager.GetInstance().Show("MapHUD");
        }
    }

    /// <summary>
    /// The back button goes through the same gate as the close button.
    /// </summary>
    protected override void OnBackButtonPressed()
    {
        OnCloseClicked();
    }
}
