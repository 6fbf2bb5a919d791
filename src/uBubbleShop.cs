/*
 * Gold shop screen that sells three upgrades: one more extra slot, one more point of maximum mana,
 * and a heart purchase that calls AddHearts. Each Buy method passes the tutorial gate, checks the
 * upgrade cap and the player's gold, and then opens either the insufficient-gold dialog or a
 * confirmation dialog. The confirmation's confirm handler disables the buy buttons and calls a
 * DCPurchasingHelper method. That helper's callback reports the gold spent and hands off to the
 * matching On...Bought handler, which updates the profile, sends analytics, refreshes the labels
 * and re-enables the buttons. UpdateDisplayedItems derives every cost, count and maxed state from
 * the saved profile, so it is called again after each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class uBubbleShop : View
{
	/// <summary>
	/// Set true only by SetIsInBubblepedia and never cleared here, so once it is set every later
	/// CloseWindow also refreshes the bubblepedia.
	/// </summary>
	private bool isInBubblepedia;
	private DCBubblepedia bubblepediaRef;

	public bool IsInBubblepedia { get { return isInBubblepedia; } }

	/// <summary>
	/// Sets the flag and the reference together, so bubblepediaRef is always assigned whenever
	/// isInBubblepedia is true.
	/// </summary>
	public void SetIsInBubblepedia(DCBubblepedia pBubblepediaInstance)
	{
		isInBubblepedia = true;
		bubblepediaRef = pBubblepediaInstance;
	}

    [SerializeField]
    private ScrollRect scrollRect;

    /// <summary>
    /// The faders dim an upgrade row to half opacity once that upgrade is maxed; see
    /// UpdateDisplayedItems.
    /// </summary>
    [SerializeField]
    private GraphicsFader slotFader;

    [SerializeField]
    private GraphicsFader manaFader;

    [SerializeField]
    private GraphicsFader heartsFader;

    /// <summary>
    /// Each maxed marker is active exactly when the matching upgrade can no longer be bought.
    /// </summary>
    [SerializeField]
    private GameObject maxedSlot;

    [SerializeField]
    private GameObject maxedMana;

    [SerializeField]
    private GameObject maxedHeart;

    [SerializeField]
    private Text costForSlot;

    [SerializeField]
    private Text costForMana;

    [SerializeField]
    private Text costForHearts;

    [SerializeField]
    private Text slotCount;

    [SerializeField]
    private Text manaCount;

    [SerializeField]
    private Text heartCount;

    /// <summary>
    /// The buttons are disabled while the screen animates in and while a purchase is pending. They
    /// are re-enabled by OnShowCompleted or by the purchase handlers.
    /// </summary>
    [SerializeField]
    private Button[] shopButtons;

    /// <summary>
    /// Set by the insufficient-gold dialog's confirm listener and read by its dismiss listener, so
    /// only confirming, not just closing, leads on to the GetGold view.
    /// </summary>
    private bool insufficientFundsConfirmed;
    private NotificationDialog notifDialog;
    private InsufficientDialog insufficientPopup;

    /// <summary>
    /// Caps: extraPUBSlot runs from 0 to slotAddMax, and maxMana runs from a base of 4 up to 4 +
    /// manaAddMax, that is 8. Heart purchases cost a flat 25 gold.
    /// </summary>
    private const int slotAddMax = 3;
    private const int manaAddMax = 4;
    private const int heartCapCost = 25;

    /// <summary>
    /// True only after SetToGoldFromItems has opened the GetGold view from this shop. It is cleared
    /// on show, on close and by ResetPanelFlag, so readers see it only for that one trip.
    /// </summary>
    private bool fromItemsPanel;
    public bool FromItemsPanel { get { return fromItemsPanel; } }
    public void ResetPanelFlag()
    {
        fromItemsPanel = false;
    }

    /// <summary>
    /// The buttons stay disabled until OnShowCompleted, so no purchase can start during the show
    /// animation. Scrolling is locked while a tutorial is active.
    /// </summary>
    public override void OnShowStarted ()
	{
		base.OnShowStarted ();

        fromItemsPanel = false;

		DisableBuyButtons ();

		UpdatePlayerGold ();
		UpdateDisplayedItems ();
        scrollRect.enabled = !TutorialSystem.Instance.HasActiveTutorial;
    }

	public override void OnShowCompleted ()
	{
		base.OnShowCompleted ();

		EnableBuyButtons ();
	}

	/// <summary>
	/// Runs when there is no tutorial system, when no tutorial is in progress, or when the active
	/// tutorial accepts this button click. Otherwise the click is ignored and the window stays
	/// open.
	/// </summary>
	public void CloseWindow()
	{
        if (TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial &&
            TutorialSystem.Instance.OnButtonClick("uBubbleShop", "CloseWindow")))
        {
            fromItemsPanel = false;
            // The bubblepedia's upgrade buttons are refreshed after hiding, so they reflect any
            // upgrades bought here.
            if(isInBubblepedia)
            {
                Hide();

                bubblepediaRef.UpdateUpgradeButtons();
            }
            else
            {
                Hide();
            }
        }
	}

	public void UpdatePlayerGold ()
	{
		// Pushes the current gold under the "gold" key so that UI texts bound to it update.
		UIDataManager.Instance.ChangeValue( "gold", PlayerProfile.GetInstance().GetGold().ToString() );
	}

	/// <summary>
	/// goldMissing is the cost minus the current gold; for example, a cost of 100 with 40 gold
	/// shows 60. The dismiss listener runs when the dialog finishes hiding, and it moves on only if
	/// the confirm listener has already set the flag.
	/// </summary>
	public void ShowOverlayNotEnoughGold( int goldMissing )
	{
        insufficientPopup = (DialogBuilder.Create(DialogBuilder.DialogType.INSUFFICIENT_DIALOG) as InsufficientDialog);
        insufficientPopup.SetDisplay(InsufficientDialog.CurrencyType.GOLD, goldMissing);
        insufficientPopup.SetOnConfirmListener(InsufficientFundsConfirmed);
        insufficientPopup.SetOnDismissListener(SetToGoldFromItems);
	}

    private void InsufficientFundsConfirmed()
    {
        insufficientFundsConfirmed = true;
    }

    /// <summary>
    /// Worked example: extraPUBSlot 1 shows COST_PER_SLOT[1] and "(3 / TotalMaximumSlotCount)", and
    /// maxMana 6 shows COST_PER_MANA[2] and "(6 / 8)".
    /// </summary>
    void UpdateDisplayedItems()
	{
		PlayerSaveDataModule saveData = PlayerProfile.GetInstance ().GetPlayerSavedData ();

		bool canBuyExtraSlot = (saveData.Data.extraPUBSlot < slotAddMax);
		bool canBuyExtraMana = (saveData.Data.maxMana < 4 + manaAddMax);

		bool canBuyExtraHeart = (PlayerProfile.GetInstance().GetMaxHearts() < PPLSDKConfig.inst.ExtraHeartSlot);

        int costIndex = saveData.Data.extraPUBSlot;
		// When an upgrade is maxed, the last price entry is shown instead of indexing by the
		// current level.
		if (!canBuyExtraSlot) 
		{
			costIndex = GameConstants.COST_PER_SLOT.Length - 1;
		}
		costForSlot.text = GameConstants.COST_PER_SLOT [costIndex].ToString ();
        
        // The mana level index counts only purchases above the base of 4, so maxMana 4 reads entry
        // 0.
        costIndex = saveData.Data.maxMana - 4;
        if (!canBuyExtraMana)
        {
            costIndex = GameConstants.COST_PER_MANA.Length - 1;
        }
        costForMana.text = GameConstants.COST_PER_MANA[costIndex].ToString();

        costForHearts.text = heartCapCost.ToString();

		maxedSlot.SetActive (!canBuyExtraSlot);
		slotFader.FadeGraphics (canBuyExtraSlot ? 1 : 0.5f);

		maxedMana.SetActive (!canBuyExtraMana);
		manaFader.FadeGraphics (canBuyExtraMana ? 1 : 0.5f);

		maxedHeart.SetActive (!canBuyExtraHeart);
		heartsFader.FadeGraphics (canBuyExtraHeart ? 1 : 0.5f);

        // The displayed slot count adds the extra slots to a base of 2.
        slotCount.text = "(" + (2 + saveData.Data.extraPUBSlot).ToString() + " / " + GameConstants.TotalMaximumSlotCount + ")";
        manaCount.text = "(" + (saveData.Data.maxMana.ToString() + " / " + (4 + manaAddMax).ToString()) + ")";
        heartCount.text = "(" + (PlayerProfile.GetInstance().GetMaxHearts().ToString() + " / " + PPLSDKConfig.inst.ExtraHeartSlot.ToString()) + ")";
	}

	/// <summary>
	/// Toggles each Button component itself, so clicks are ignored while it is disabled.
	/// </summary>
	void DisableBuyButtons()
	{
		int length = shopButtons.Length;
		for (int i = 0; i < length; ++i) 
		{
			shopButtons [i].enabled = false;
		}
	}

	void EnableBuyButtons()
	{
		int length = shopButtons.Length;
		for (int i = 0; i < length; ++i) 
		{
			shopButtons [i].enabled = true;
		}
	}


	/// <summary>
	/// cost and currentSlotToBuy are captured before the dialog opens, and the helper receives the
	/// new level, currentSlotToBuy + 1. The shop is shown again whether the dialog is confirmed or
	/// dismissed.
	/// </summary>
	public void BuyExtraSlot()
	{
        if (TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial &&
            TutorialSystem.Instance.OnButtonClick("uBubbleShop", "BuyExtraSlot")))
        {
            PlayerSaveDataModule saveData = PlayerProfile.GetInstance().GetPlayerSavedData();
            bool canBuyExtraSlot = (saveData.Data.extraPUBSlot < slotAddMax);

            // At the cap the click does nothing; UpdateDisplayedItems already shows the row as
            // maxed.
            if (!canBuyExtraSlot)
            {
                return;
            }

            int currentSlotToBuy = saveData.Data.extraPUBSlot;
            int cost = GameConstants.COST_PER_SLOT[currentSlotToBuy];
            if (PlayerProfile.GetInstance().GetGold() < cost)
            {
                ShowOverlayNotEnoughGold(cost - PlayerProfile.GetInstance().GetGold());
            }
            else
            {
                notifDialog = (NotificationDialog)DialogBuilder.Create(DialogBuilder.DialogType.NOTIFICATION);
                notifDialog.SetDismissable(true);
                notifDialog.SetMessage("Buy extra slot using gold?");

                notifDialog.UseCurrencyForConfirmation(InsufficientDialog.CurrencyType.GOLD, cost.ToString());

                notifDialog.SetOnConfirmListener(() =>
                {
                    // The buttons stay off until OnPUBSlotBought runs from the purchase callback,
                    // which keeps a second purchase from starting while this one is pending.
                    DisableBuyButtons();

                    DCPurchasingHelper.BuyExtraPUBSlotEvenIfICantUseThemAll(cost, currentSlotToBuy + 1, (success) =>
                    {
                        if (success)
                        {
                            // Gold spent is reported to the status layer only on success.
                            DCMapCanvas.GetInstance().StatusLayer.OnGoldSpent(cost);
                        }
						OnPUBSlotBought (success);
                    });

                    ViewHandler.Instance.Show("BubbleShop", false);
                });

                notifDialog.SetOnDismissListener(() =>
                {
                    ViewHandler.Instance.Show("BubbleShop", false);
                });
            }
        }
	}

	/// <summary>
	/// Re-reads the cost at the saved level before incrementing it, so at level 1 it reports
	/// COST_PER_SLOT[1] and saves level 2. The buttons are re-enabled on success and failure alike.
	/// </summary>
	void OnPUBSlotBought(bool success)
	{
		if(success)
		{
			//add slot
			Debug.Log("Purchase of extra PUB Slot success!");
			PlayerSaveDataModule currentSaveData = PlayerProfile.GetInstance().GetPlayerSavedData();
			int currentSlotToBuy = currentSaveData.Data.extraPUBSlot;
			int cost = GameConstants.COST_PER_SLOT[currentSlotToBuy];
			currentSaveData.Data.extraPUBSlot += 1;

			PlayerProfile.GetInstance().Save();

			DCAnalytics.GetAnalytics().DCPubSlotPurchaseEvent(PlayerProfile.GetInstance().GetNumberOfPubSlots(), cost);

			UpdatePlayerGold();
			UpdateDisplayedItems();
		}
		else
		{
			Debug.LogError("Purchase of PUB Slot failed!");
		}

		EnableBuyButtons ();
	}

	/// <summary>
	/// Mirrors BuyExtraSlot for maximum mana: the level is maxMana - 4, so maxMana 5 buys at
	/// COST_PER_MANA[1] and asks the helper for level 2.
	/// </summary>
	public void BuyMoreMana()
	{
        if (TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && 
            TutorialSystem.Instance.OnButtonClick("uBubbleShop", "BuyMoreMana")))
        {
            PlayerSaveDataModule saveData = PlayerProfile.GetInstance().GetPlayerSavedData();
            bool canBuyExtraMana = (saveData.Data.maxMana < 4 + manaAddMax);
            if (!canBuyExtraMana)
            {
                return;
            }
            int currentManaToBuy = saveData.Data.maxMana - 4;
            int cost = GameConstants.COST_PER_MANA[currentManaToBuy];
            if (PlayerProfile.GetInstance().GetGold() < cost)
            {
                ShowOverlayNotEnoughGold(cost - PlayerProfile.GetInstance().GetGold());
            }
            else
            {
                notifDialog = (NotificationDialog)DialogBuilder.Create(DialogBuilder.DialogType.NOTIFICATION);
                notifDialog.SetDismissable(true);
                notifDialog.SetMessage("Buy more bubbles using gold?");

                notifDialog.UseCurrencyForConfirmation(InsufficientDialog.CurrencyType.GOLD, cost.ToString());

                notifDialog.SetOnConfirmListener(() =>
                {
                    DisableBuyButtons();

                    DCPurchasingHelper.BuyMoreManaWhichIProbablyWontFillToMax(cost, currentManaToBuy + 1, (success) =>
                    {
                        if (success)
                        {
                            DCMapCanvas.GetInstance().StatusLayer.OnGoldSpent(cost);
                        }
						OnMoreManaBought(success);
                    });

                    ViewHandler.Instance.Show("BubbleShop", false);
                });

                notifDialog.SetOnDismissListener(() =>
                {
                    ViewHandler.Instance.Show("BubbleShop", false);
                });
            }
        }
	}

	/// <summary>
	/// Follows the same order as OnPUBSlotBought: it reads the cost at the current level, raises
	/// maxMana by one, saves, refreshes, and then reports the new maximum to analytics.
	/// </summary>
	void OnMoreManaBought(bool success)
	{
		if(success)
		{
			Debug.Log("Purchase of Additional Mana success!");
			PlayerSaveDataModule currentSaveData = PlayerProfile.GetInstance().GetPlayerSavedData();
			int currentManaToBuy = currentSaveData.Data.maxMana - 4;
			int cost = GameConstants.COST_PER_MANA[currentManaToBuy];
			currentSaveData.Data.maxMana += 1;

			PlayerProfile.GetInstance().Save();

			UpdatePlayerGold();
			UpdateDisplayedItems();

			DCAnalytics.GetAnalytics().DCBuyManaCapUpgradeEvent(PlayerProfile.GetInstance().GetMaxMana(), cost);
		}
		else
		{
			Debug.LogError("Purchase of Additional Mana failed!");
		}

		EnableBuyButtons ();
	}

	/// <summary>
	/// Unlike the other upgrades, the cost is the flat heartCapCost and the cap is
	/// PPLSDKConfig.inst.ExtraHeartSlot. The helper receives neither a cost nor a level.
	/// </summary>
	public void BuyMaxHeartCap()
	{
        if (TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial ||
            (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uBubbleShop", "BuyMaxHeartCap")))
        {
            bool canBuyExtraHeart = (PlayerProfile.GetInstance().GetMaxHearts() < PPLSDKConfig.inst.ExtraHeartSlot);
            if (!canBuyExtraHeart)
            {
                return;
            }

            int cost = heartCapCost;
            if (PlayerProfile.GetInstance().GetGold() < cost)
            {
                ShowOverlayNotEnoughGold(cost - PlayerProfile.GetInstance().GetGold());
            }
            else
            {
                notifDialog = (NotificationDialog)DialogBuilder.Create(DialogBuilder.DialogType.NOTIFICATION);
                notifDialog.SetDismissable(true);
                notifDialog.SetMessage("Buy additional heart slots using gold?");

                notifDialog.UseCurrencyForConfirmation(InsufficientDialog.CurrencyType.GOLD, cost.ToString());

                notifDialog.SetOnConfirmListener(() =>
                {
                    DisableBuyButtons();

                    DCPurchasingHelper.BuyBoostHeartMaxForMoreLovin(success =>
                    {
                        if (success)
                        {
                            DCMapCanvas.GetInstance().StatusLayer.OnGoldSpent(cost);
                        }

                        OnMaxHeartCapBought(success);
                    });

                    ViewHandler.Instance.Show("BubbleShop", false);
                });

                notifDialog.SetOnDismissListener(() =>
                {
                    ViewHandler.Instance.Show("BubbleShop", false);
                });
            }
        }
	}

	/// <summary>
	/// Adds one heart through AddHearts and refreshes the status layer's heart display. Analytics
	/// always receives the flat heartCapCost.
	/// </summary>
	private void OnMaxHeartCapBought(bool success)
	{
		if(success)
		{
			Debug.Log("Purchase of max heart cap success!");
			PlayerSaveDataModule currentSaveData = PlayerProfile.GetInstance().GetPlayerSavedData();
            
            PlayerProfile.GetInstance().AddHearts(1);

            DCMapCanvas.GetInstance().StatusLayer.UpdateHearts();

            UpdatePlayerGold();
			UpdateDisplayedItems();

            DCAnalytics.GetAnalytics().BuyMoreHeartSlots(heartCapCost);
        }
        else
		{
			Debug.LogError("Purchase of Max Heart Cap!");
		}

		EnableBuyButtons ();
	}

    /// <summary>
    /// Dismiss listener of the insufficient-gold dialog: closing without confirming does nothing.
    /// After a confirm, it clears the flag so the next dialog starts fresh, marks the trip as
    /// coming from this shop and opens the GetGold view.
    /// </summary>
    void SetToGoldFromItems()
    {
        if (!insufficientFundsConfirmed)
        {
            return;
        }
        EnableBuyButtons();
        fromItemsPanel = true;
        insufficientFundsConfirmed = false;
        ViewHandler.Instance.Show("GetGold", false);
    }
}
