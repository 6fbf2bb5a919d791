/*
 * A screen for passing a chapter gate, whose gate id is the level number of the map cube assigned
 * to SelectedMapCube. The player can pay pearls, pay gold through DCPurchasingHelper, or pass for
 * free, and each path first passes tutorial gating. A successful path runs OnMapPurchaseComplete,
 * which fills the gate's map pieces, unlocks the next level and shows the map HUD. If a next
 * chapter exists, it also moves the player there and plays its cutscene, with ChangeChapters as
 * the callback that loads the new map. Entry refreshes the cost labels and tweens the panel in;
 * exit tweens it out.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class DCResourcePaidChapterGateScreen : uGUIScreen
{
    [SerializeField]
    RectTransform uiRect;

    MapCube selectedMapCube;
    public MapCube SelectedMapCube
    {
        get
        {
            return selectedMapCube;
        }
        // Setting the cube also sets gateIdSelected, so it must be set before the screen opens,
        // because every cost lookup uses that id.
        set
        {
            selectedMapCube = value;
            gateIdSelected = selectedMapCube.LevelNumber;
        }
    }

    /// <summary>
    /// Key for every cost lookup and profile gate call; it stays 0 until SelectedMapCube is
    /// assigned.
    /// </summary>
    int gateIdSelected;

    [SerializeField]
    UnityEngine.UI.Text coralReefCostLabel;
    [SerializeField]
    UnityEngine.UI.Text shellCostLabel;
    [SerializeField]
    UnityEngine.UI.Text pearlCostLabel;

    [SerializeField]
    UnityEngine.UI.Text goldCostLabel;

    #region Handlers

    public void UnlockUsingResources()
    {
        if (TutorialSystem.Instance != null)
        {
            if (TutorialSystem.Instance.IsInTutorial)
            {
                if (!TutorialSystem.Instance.OnButtonClick(this.GetType().Name.ToString(), "UnlockUsingResources"))
                    return;
            }
        }

        // Only the pearl cost decides the outcome of this handler.
        int curAmount_C = DCStructureDataManager.GetInstance().GetResourceCostForGate(gateIdSelected, ResourceType.CoralReef);
        int curAmount_S = DCStructureDataManager.GetInstance().GetResourceCostForGate(gateIdSelected, ResourceType.Shell);
        int curAmount_P = DCStructureDataManager.GetInstance().GetResourceCostForGate(gateIdSelected, ResourceType.Pearl);

        // Pearls are deducted and saved before the gate opens, and analytics gets the balance from
        // before the deduction.
        if(PlayerProfile.GetInstance().Pearls >= curAmount_P)
        {
            AnalyticsManager.GetInstance().GetAnalytics().PearlLoss(curAmount_P, "Chapter Gate " + gateIdSelected, PlayerProfile.GetInstance().Pearls);
            PlayerProfile.GetInstance().Pearls -= curAmount_P;
            PlayerProfile.GetInstance().Save();
            OnMapPurchaseComplete();
        }

        else
        {
            // Not enough pearls only logs, and the screen stays open.
            Debug.LogError("NOT ENOUGH RESOURCES!");
        }
    }

    public void UnlockUsingGold()
	{
        if (TutorialSystem.Instance != null)
        {
            if (TutorialSystem.Instance.IsInTutorial)
            {
                if (!TutorialSystem.Instance.OnButtonClick(this.GetType().Name.ToString(), "UnlockUsingGold"))
                    return;
            }
        }

		// With enough gold, spending goes through the purchasing helper, and the gate opens only
		// when its callback reports success.
		int curAmount = DCStructureDataManager.GetInstance().GetGoldCostForGate(gateIdSelected);

		if(PlayerProfile.GetInstance().GetGold() >= curAmount)
		{
            int chapterId = gateIdSelected;


            DCPurchasingHelper.BuyChapterUnlocking(chapterId, curAmount, (success) =>
            {
                if(success)
                {
                    OnMapPurchaseComplete();
                }
                else
                {
                    Debug.Log("Map Gold Purchase failed!");
                }
            });
		}
		else
		{
			// Short of gold, the Get Gold screen opens on its gold panel and is told to return to
			// the map HUD.
			uGetGoldScreen screen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance(UGUIScreenId.GetGold) as uGetGoldScreen;
			screen.SetPanelToGold();
			screen.SetScreenToOpen(UGUIScreenId.MapHUD.ToString());
			uGUIScreenManager.GetInstance().AnimationSafeShow(UGUIScreenId.GetGold);
		}
	}

	/// <summary>
	/// Skips every cost check and opens the gate directly.
	/// </summary>
	public void BuildForFree()
	{
        if (TutorialSystem.Instance != null)
        {
            if (TutorialSystem.Instance.IsInTutorial)
            {
                if (!TutorialSystem.Instance.OnButtonClick(this.GetType().Name.ToString(), "BuildForFree"))
                    return;
            }
        }

		OnMapPurchaseComplete();
	}

	#endregion

	private void OnMapPurchaseComplete(){

        // The count still needed is read once at loop start and one piece is added per step. For
        // example, 3 needed gives three AddOneBoughtMapPieceToGate calls.
        for(int i = PlayerProfile.GetInstance().GetMapPieceNeededToPassGate(gateIdSelected); i > 0; i--)
        {
            PlayerProfile.GetInstance().AddOneBoughtMapPieceToGate(gateIdSelected);
        }

        PlayerProfile.GetInstance().UnlockNextlevel();
        AdventureMapController.GetInstance().UpdateAllChapterGateViews();

		// Update map hud
		uMapHUDView mapHud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance(UGUIScreenId.MapHUD) as uMapHUDView;
		if(mapHud != null){
			mapHud.UpdateGoldCount();
		}

		// Returns to the map HUD before any chapter change is set up.
		uGUIScreenManager.GetInstance().AnimationSafeShow(UGUIScreenId.MapHUD);

		// Find current map and load the next map and begin cutscene for that map.

        for(int i = 0; i < LevelDataManager.adventureData.Count; i++)
        {
            // Finds the current chapter in adventureData and moves to the next entry. On the last
            // chapter nothing changes and no cutscene plays. The new chapter id also names the
            // cutscene title.
            if(LevelDataManager.adventureData[i].ChapterId == PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs)
            {
                if(i + 1 < LevelDataManager.adventureData.Count)
                {
                    PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs = LevelDataManager.adventureData[i+1].ChapterId;
                    DCMapCanvas.GetInstance().StatusLayer.DisableButtons();
                    DCMapCanvas.GetInstance().StatusLayer.HideStatusLayer();
                    BCTransitionHandler.Instance.ShowCutsceneScreen(serverCallBack: ChangeChapters, 
                        title: "CutsceneChapter" + PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Cutscene callback: it clears enteredMap, loads the chapter now stored in the profile, and
    /// hides the cutscene once loading finishes.
    /// </summary>
    public void ChangeChapters()
    {
        AdventureMapController.enteredMap = false;
        AdventureMapController.GetInstance().LoadChapterWhereThePlayerCurrentlyIsBenzopyreneDiolepoxyde(() => { BCTransitionHandler.Instance.HideActiveScreen(); });

    }

    private void UpdateDisplay()
    {
        int curAmount_C = DCStructureDataManager.GetInstance().GetResourceCostForGate(gateIdSelected, ResourceType.CoralReef);
        int curAmount_S = DCStructureDataManager.GetInstance().GetResourceCostForGate(gateIdSelected, ResourceType.Shell);
        int curAmount_P = DCStructureDataManager.GetInstance().GetResourceCostForGate(gateIdSelected, ResourceType.Pearl);
        int curAmount_G = DCStructureDataManager.GetInstance().GetGoldCostForGate(gateIdSelected);

        // Pearls show as owned/cost, for example "12/10", while gold shows only the cost.
        pearlCostLabel.text = PlayerProfile.GetInstance().Pearls.ToString() + "/" + curAmount_P.ToString();
        goldCostLabel.text = curAmount_G.ToString();
    }

    /// <summary>
    /// Stretches the screen over its parent and refreshes the labels, then eases uiRect's offsets
    /// to zero over 0.5 s with an overshoot; OnShowCompleted fires at the end.
    /// </summary>
    public override void EntranceAnimation()
    {
        isAnimating = true;

        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;

        rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
        rectTransform.pivot = new Vector2(0.5f, 0.5f);
        UpdateDisplay();

        // Create new parameters for HOTween.
        TweenParms parms = new TweenParms();

        // Configure our tween to perform an offset tween.
        parms.Prop("offsetMax", Vector2.zero);
        parms.Prop("offsetMin", Vector2.zero);
        parms.Ease(EaseType.EaseOutBack);

        // Finally, configure an on complete callback that informs us once the tween has completed.
        parms.OnComplete(OnShowCompleted);

        // Create a new HOTween, using parms and apply it to the panel's offsets for 0.5 seconds.
        HOTween.To(uiRect, 0.5f, parms);
    }

    /// <summary>
    /// Eases the offsets back to the hide offsets over 0.5 s and calls OnHideCompleted when done.
    /// </summary>
    protected override void ExitAnimation()
    {
        isAnimating = true;

        // Create new parameters for HOTween.
        TweenParms parms = new TweenParms();

        // Configure our tween to perform an offset tween.
        parms.Prop("offsetMax", hideOffsetMax);
        parms.Prop("offsetMin", hideOffsetMin);
        parms.Ease(EaseType.EaseOutBack);

        // Finally, configure an on complete callback that informs us once the tween has completed.
        parms.OnComplete(OnHideCompleted);

        // Create a new HOTween, using parms and apply it to the panel's offsets for 0.5 seconds.
        HOTween.To(uiRect, 0.5f, parms);
    }

    protected override void OnBackButtonPressed()
    {
        CloseWindow();
    }

    public void CloseWindow()
    {
        if (TutorialSystem.Instance != null)
        {
            if (TutorialSystem.Instance.IsInTutorial)
            {
                if (!TutorialSystem.Instance.OnButtonClick(this.GetType().Name.ToString(), "CloseWindow"))
                    return;
            }
        }
        // Closing works by showing the map HUD, again subject to tutorial gating.
        uGUIScreenManager.GetInstance().AnimationSafeShow(UGUIScreenId.MapHUD);
    }
}
