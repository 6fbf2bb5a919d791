/*
 * Runs a shop screen with two panels. The gold panel lists store currency packs sorted by amount.
 * The item panel sells extra power-up slots, a higher mana cap and a higher heart cap for gold.
 * Show picks the panel from panelToActivate, slides getGoldRect in and refreshes the gold and item
 * displays. Buying an item without enough gold flashes a shortfall overlay and switches to the
 * gold panel with fromItemsPanel set, so a finished gold purchase returns to the item panel
 * instead of closing. Item purchases go through DCPurchasingHelper, whose callbacks bump saved
 * data, save and refresh the UI.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Soomla.Store;
using System.Collections.Generic;

/// <summary>
/// ### README PLEASE ###
/// uGetGoldScreen is used for both GoldMode, which you can access from the item shop on the map, 
/// and the inGame screen, which you can access from the HUD. 
/// It was originally meant to be two separate screens but they were merged together for ease of use.
/// </summary>
public class uGetGoldScreen: uGUIScreen {

	//set if this is called in game or from map
	private bool isInGame;
	/// <summary>
	/// Set by SetIsInBubblepedia; when true, CloseWindow only hides this screen and refreshes
	/// bubblepediaRef instead of opening another screen.
	/// </summary>
	private bool isInBubblepedia;
	private uInventoryScreen bubblepediaRef;

	/// <summary>
	/// Shown only when the screen is flagged in game; in that mode it is also the target the gold
	/// reward coins fly to.
	/// </summary>
	[SerializeField] private DCStatusLayer statusLayer;

	/// <summary>
	/// The panel that slides: Show, Hide and the purchase flow tween it between the hidden offsets
	/// and zero offsets.
	/// </summary>
	[SerializeField] private RectTransform getGoldRect;
	/// <summary>
	/// Inset on both the top and bottom offsets that the not-enough-gold overlay slides to when it
	/// appears.
	/// </summary>
	[SerializeField] private float overlayYOffset = 300;

	/// <summary>
	/// Each fader dims its upgrade section to half opacity once that upgrade is maxed, and sets
	/// full opacity otherwise.
	/// </summary>
	[SerializeField] private GraphicsFader slotFader;
	[SerializeField] private GraphicsFader manaFader;
	[SerializeField] private GraphicsFader heartsFader;

	/// <summary>
	/// Markers activated when the matching upgrade has reached its cap.
	/// </summary>
	[SerializeField] private GameObject maxedSlot;
	[SerializeField] private GameObject maxedMana;
	[SerializeField] private GameObject maxedHeart;

	/// <summary>
	/// Coin animation played after a successful gold purchase; it is hidden again in Show and when
	/// the animation ends.
	/// </summary>
	[SerializeField] private DCGoldPurchaseAnimation goldRewardAnimation;

	[SerializeField] private RectTransform mainWindow;
	[SerializeField] private GameObject goldShop;
	[SerializeField] private GameObject itemShop;
	[SerializeField] private GameObject noConnection;

	[SerializeField] private ScrollRect scrollRect;

	/// <summary>
	/// Captured in Awake so that Show can restore mainWindow to its authored layout each time the
	/// screen opens.
	/// </summary>
	private Vector2 originalMainWindowOffsetMin;
	private Vector2 originalMainWindowOffsetMax;

	//whether to show the item panel or the gold panel
	//if fromItemsPanel is set to true, switches from gold panel to item panel after buying gold
	private int panelToActivate;
	private bool fromItemsPanel;

	#region Gold Purchase UI Variables
	//displays the total gold of the player
	[SerializeField] private Text playerGold;
	[SerializeField] private GameObject bonusPanel;
	[SerializeField] private GameObject normalPanel;

	/// <summary>
	/// Buttons for currency packs; button i shows the i-th smallest pack, the same order
	/// PurchaseGold uses to resolve a clicked index.
	/// </summary>
	[SerializeField] private uGoldStoreItem[] storeItems;
	#endregion //Gold Purchase UI Variables

	#region Additional Sections UI Variables
	/// <summary>
	/// Indicator images: the first n in each array are active, where n is the current count of that
	/// upgrade.
	/// </summary>
	[SerializeField] private GameObject[] currentSlot;
	[SerializeField] private GameObject[] currentMana;
	[SerializeField] private GameObject[] currentHearts;

	[SerializeField] private Text costForSlot;
	[SerializeField] private Text costForMana;
	[SerializeField] private Text costForHearts;

	[SerializeField] private Text slotCount;
	[SerializeField] private Text manaCount;
	[SerializeField] private Text heartCount;

	/// <summary>
	/// Slides in to show how much gold is missing, then slides back out after a delay.
	/// </summary>
	[SerializeField] private RectTransform overlayNotEnoughGold;
	[SerializeField] private Text goldNeeded;
	/// <summary>
	/// Offsets the overlay returns to when it hides; hideTop is negated because it is applied to
	/// offsetMax.
	/// </summary>
	[SerializeField] private float hideTop;
	[SerializeField] private float hideBottom;
	#endregion //Additional Sections UI Variables

	public bool IsInGame {
		get {
			return isInGame;
		}
	}

	public bool IsInBubblepedia {
		get {
			return isInBubblepedia;
		}
	}

	/// <summary>
	/// Called before showing from the bubblepedia so that closing hands control back to it; nothing
	/// here clears the flag.
	/// </summary>
	public void SetIsInBubblepedia(uInventoryScreen pBubblepediaInstance) {
		isInBubblepedia = true;
		bubblepediaRef = pBubblepediaInstance;
	}

	/// <summary>
	/// Also enables the status layer immediately, so a screen flagged after Awake still shows it.
	/// </summary>
	public void FlagInGame() {
		isInGame = true;
		statusLayer.gameObject.SetActive(true);
	}

	protected override void Awake() {
		base.Awake();

		originalMainWindowOffsetMin = mainWindow.offsetMin;
		originalMainWindowOffsetMax = mainWindow.offsetMax;

		// A live game scene instance means the screen was created in game rather than on the map.
		if (DiggyCubesGameScene.Instance != null) {
			FlagInGame();
		}

		//switch the status layer depending if its in the game or not
		if (isInGame) {
			statusLayer.gameObject.SetActive(true);
		} else {
			statusLayer.gameObject.SetActive(false);
		}
	}

	#region Animation Operations
	/// <summary>
	/// Set the panel to the Gold panel in the next *Show* command called
	/// </summary>
	public void SetPanelToGold () {
		// Value 0 selects the gold panel and 1 the item panel; Show reads it.
		panelToActivate = 0;
	}

	/// <summary>
	/// Set the panel to the Item panel in the next *Show* command called
	/// </summary>
	public void SetPanelToItems () {
		panelToActivate = 1;
	}

	/// <summary>
	/// animate it to show
	/// </summary>
	public override void Show () {
		// Ignored while a show or hide tween is running, so overlapping calls cannot stack tweens.
		if (isAnimating) {
			return;
		}
		
		JustShow();
		goldRewardAnimation.gameObject.SetActive(false);

		// Undo any layout change made to mainWindow while the screen was last open.
		mainWindow.offsetMax = originalMainWindowOffsetMax;
		mainWindow.offsetMin = originalMainWindowOffsetMin;

		// The gold panel needs a connection; with none, the no-connection panel takes its place,
		// while the item panel shows regardless.
		bool isConnected = uMapCentralFB.HasAvailableInternetConnection();
		goldShop.SetActive(panelToActivate == 0 && isConnected);
		itemShop.SetActive(panelToActivate == 1);
		noConnection.SetActive(panelToActivate == 0 && !isConnected);

		isAnimating = true;
		// Stretch the screen root over its whole parent so the slide is measured against the full
		// screen.
		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchorMax = Vector2.one;
		rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
		rectTransform.pivot = new Vector2(0.5f, 0.5f);

		// Start from the hidden position so the tween always slides in from the same place.
		getGoldRect.offsetMax = hideOffsetMax;
		getGoldRect.offsetMin = hideOffsetMin;

		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", Vector2.zero);
		parms.Prop("offsetMin", Vector2.zero);
		parms.Ease(EaseType.EaseOutBack);
		parms.OnComplete(OnShowCompleted);

		// OnShowCompleted runs after the 0.5 second slide ends.
		HOTween.To(getGoldRect, 0.5f, parms);

		// Reset to the normal gold panel each time the screen opens.
		bonusPanel.SetActive(false);
		normalPanel.SetActive(true);
		UpdatePlayerGold();
		UpdateDisplayedItems();

		// Scrolling is locked while a tutorial is active.
		scrollRect.enabled = !TutorialSystem.Instance.HasActiveTutorial;
	}

	public override void Hide () {
		if (isAnimating) {
			return;
		}
		
		// Slides out with EaseInBack; OnHideCompleted runs when the slide is done.
		isAnimating = true;
		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", hideOffsetMax);
		parms.Prop("offsetMin", hideOffsetMin);
		parms.Ease(EaseType.EaseInBack);
		parms.OnComplete(OnHideCompleted);

		HOTween.To(getGoldRect, 0.5f, parms);
	}

	/// <summary>
	/// animate closing the window
	/// </summary>
	public void CloseWindow () {
		// The action runs when no tutorial system exists, when no tutorial is running, or when the
		// running tutorial accepts this named button click; otherwise the click is swallowed.
		if (TutorialSystem.Instance == null
			|| !TutorialSystem.Instance.IsInTutorial
			|| (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uGetGoldScreen", "CloseWindow"))) {
			// Leaving the screen cancels any pending return to the item panel.
			fromItemsPanel = false;
			if (isInBubblepedia) {
				// Close the get gold window.
				Hide();
				bubblepediaRef.UpdateUpgradeButtons();
			} else {
				//return back to build screen if its being pushed from there
				if (DCBuildScreen.buyingFromBuildScreen) {
					// The static build screen flag overrides screenToOpen once and is then
					// cleared, so later closes use the normal target.
					screenToOpen = "BuildScreen";
					DCBuildScreen.buyingFromBuildScreen = false;
				}
				uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
			}
		}
	}
	#endregion //Animation Operations

	#region Common Update Operations
	/// <summary>
	/// Updates the player's gold display
	/// </summary>
	public void UpdatePlayerGold() {
		// Also publishes the value under the gold key for other UI that reads from UIDataManager.
		playerGold.text = "" + PlayerProfile.GetInstance().GetGold();
		UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString());
	}

	/// <summary>
	/// Configures the UI to display the prices per item for both gold and money
	/// ie. sorts by value if it shows multiple items :)
	/// also set the Additional Section
	/// </summary>
	private void UpdateDisplayedItems() {
		//## Gold Panel ##
		List<VirtualCurrencyPack> sorted = new List<VirtualCurrencyPack>(GoldStore.StoreAssets.GetCurrencyPacks());
		// Sorted ascending by CurrencyAmount: packs of 500, 50 and 100 become 50, 100, 500, so
		// storeItems[0] shows the 50 pack.
		sorted.Sort(delegate(VirtualCurrencyPack dat1, VirtualCurrencyPack dat2) 
		            { return dat1.CurrencyAmount.CompareTo(dat2.CurrencyAmount); });
		int sortedLength = sorted.Count;

		// Fills only as many buttons as both counts allow; buttons beyond the pack count keep
		// whatever active state they had.
		for(int i = 0; i < storeItems.Length && i < sortedLength; ++i) {
			storeItems[i].gameObject.SetActive(true);
			storeItems[i].Initialize(sorted[i]);
		}
		
		//## Additional Sections Panel ##
		PlayerSaveDataModule savedData = PlayerProfile.GetInstance().GetPlayerSavedData();

		// Caps are three extra slots, eight mana and the configured heart slot count.
		bool showSlotUpgradeButton = savedData.Data.extraPUBSlot < 3;
		bool showManaUpgradeButton = savedData.Data.maxMana < 8;
		bool showHeartUpgradeButton = PlayerProfile.GetInstance().GetMaxHearts() < (PPLSDKConfig.inst.ExtraHeartSlot);

		//update image counts
		int extraPUBSlotInt = 2 + savedData.Data.extraPUBSlot;
		for (int i = 0; i < currentSlot.Length; ++i) {
			currentSlot[i].SetActive(i < extraPUBSlotInt);
		}
		for (int i = 0; i < currentMana.Length; ++i) {
			currentMana[i].SetActive(i < savedData.Data.maxMana);
		}
		for (int i = 0; i < currentHearts.Length; ++i) {
			currentHearts[i].SetActive(i < PlayerProfile.GetInstance().GetMaxHearts());
		}

		//get costs
		int costForSlotInt = savedData.Data.extraPUBSlot;
		if (!showSlotUpgradeButton) {
			costForSlotInt = GameConstants.COST_PER_SLOT.Length - 1;
		}
		costForSlot.text = GameConstants.COST_PER_SLOT[costForSlotInt].ToString();

		// Mana is counted from 4, so maxMana 6 reads COST_PER_MANA[2]; at the cap the last entry
		// is shown.
		int costForManaInt = savedData.Data.maxMana - 4;
		if (!showManaUpgradeButton) {
			costForManaInt = GameConstants.COST_PER_MANA.Length - 1;
		}
		costForMana.text = GameConstants.COST_PER_MANA[costForManaInt].ToString();

		//String display for costForHeart
		costForHearts.text = 25.ToString();

		//other dependents
		maxedSlot.SetActive(!showSlotUpgradeButton);
		slotFader.FadeGraphics(showSlotUpgradeButton ? 1f : 0.5f);
		maxedMana.SetActive(!showManaUpgradeButton);
		manaFader.FadeGraphics(showManaUpgradeButton ? 1f : 0.5f);
		maxedHeart.SetActive(!showHeartUpgradeButton);
		heartsFader.FadeGraphics(showHeartUpgradeButton ? 1f : 0.5f);

		//## Additional Sections Other Counts ##
		slotCount.text = "(" + (2 + savedData.Data.extraPUBSlot)
		                   + " / " + GameConstants.TotalMaximumSlotCount + ")";
		manaCount.text = "(" + savedData.Data.maxMana + " / " + 8 + ")";
		heartCount.text = "(" + PlayerProfile.GetInstance().GetMaxHearts()+ " / " + PPLSDKConfig.inst.ExtraHeartSlot + ")";
	}
	#endregion //Common Update Operations

	#region Item Purchases
	/// <summary>
	/// triggers the purchase of the gold with the amount for the specified button
	/// </summary>
	/// <param name="index">Index.</param>
	public void OnBuyClicked(int index) {
		// Same tutorial gate as CloseWindow; negative indices are ignored.
		if (TutorialSystem.Instance == null
			|| !TutorialSystem.Instance.IsInTutorial
			|| (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uGetGoldScreen", "OnBuyClicked"))) {
			if (index >= 0) {
				PurchaseGold(index);
			}
		}
	}

	private void PurchaseGold(int itemIdx) {
		// Re-sorts the packs exactly as UpdateDisplayedItems does, so itemIdx resolves to the pack
		// shown on that button.
		List<VirtualCurrencyPack> sorted = new List<VirtualCurrencyPack>(GoldStore.StoreAssets.GetCurrencyPacks());
		sorted.Sort(delegate(VirtualCurrencyPack dat1, VirtualCurrencyPack dat2) 
		            { return dat1.CurrencyAmount.CompareTo(dat2.CurrencyAmount); });
		VirtualCurrencyPack currPack = sorted[itemIdx];
		PurchaseWithMarket marketItem = currPack.PurchaseType as PurchaseWithMarket;
		// Every pack button stays disabled until the store callback reports a result, which blocks
		// a second purchase in the meantime.
		DisableBuyButtons();
		
		string productId = currPack.ItemId;
		
		PPLSDK.GoldStore.BuyItem(productId, 
		delegate(PurchaseResult pResult) {
		// A status of 0 means success; any other status only re-enables the buttons.
		if(pResult.status == 0){
			//purchase success
			UpdatePlayerGold();
			EnableBuyButtons();
			
			int analytic_goldCount = pResult.goldItem.CurrencyAmount;
			string analytic_orderId = pResult.goldItem.OrderId;
			string analytic_productId = pResult.goldItem.ProductId;
			double analytic_price = pResult.goldItem.Price;
			
			AnalyticsManager.GetInstance().GetAnalytics().GetGold(analytic_goldCount, 
			                                                      AnalyticsManager.GetInstance().GetAnalytics().lastScreenType);
			// The last argument is the gold held before the purchase, taken as current gold minus
			// the amount granted: 150 now after buying 100 reports 50.
			AnalyticsManager.GetInstance().GetAnalytics().GoldGain(analytic_goldCount, DCAnalytics.GoldSource.GoldStore, 
			                                                       PlayerProfile.GetInstance().GetGold() - analytic_goldCount);
			AnalyticsManager.GetInstance().GetAnalytics().AppsFlyerGoldPurchaseEvent(analytic_orderId, analytic_productId, analytic_price);
			AnalyticsManager.GetInstance().GetAnalytics().DCSelectGold(currPack.CurrencyAmount, marketItem.MarketItem.ProductId);

			DCStatusLayer statusToAnimateTo = null;
			//Get the Status Layer to animate towards
			//if in game, use game's status
			//else, use map's status
			if(isInGame){
				statusToAnimateTo = statusLayer;
			}else {
				statusToAnimateTo = DCMapCanvas.GetInstance().StatusLayer;
			}
			
			//hide the get gold screen
			TweenParms parms = new TweenParms();
			parms.Prop("offsetMax", hideOffsetMax);
			parms.Prop("offsetMin", hideOffsetMin);
			parms.Ease(EaseType.EaseInBack);
			HOTween.To(getGoldRect, 0.5f, parms);
			DCSoundManager.GetInstance().PlaySfx("GoldBought", true, 0f);

			Transform targetTransform = statusToAnimateTo.CoinImage.transform;
			goldRewardAnimation.gameObject.SetActive(true);
			goldRewardAnimation.PlayAnimation(analytic_goldCount,
			                                  targetTransform,
			                                  delegate(){ //End Callback
				goldRewardAnimation.gameObject.SetActive(false);
				//after the gold is set, check if it should switch back to the item panel

				if(fromItemsPanel) {
					SetToItemsFromGold();
					//show the get gold screen
					TweenParms parms1 = new TweenParms();
					parms1.Prop("offsetMax", Vector2.zero);
					parms1.Prop("offsetMin", Vector2.zero);
					parms1.Ease(EaseType.EaseOutBack);
					HOTween.To(getGoldRect, 0.5f, parms1);
					UpdatePlayerGold();
				}else {
					// Otherwise leave through CloseWindow, which still applies the tutorial gate.
					CloseWindow();
				}
			});
		}else{
		//failed
			EnableBuyButtons();
		}
	}, null);

	}

	private void DisableBuyButtons(){
		for(int ctr = storeItems.Length, i = 0; i < ctr; ++i){
			storeItems[i].DisableButton();
		}
	}

	private void EnableBuyButtons(){
		for(int ctr = storeItems.Length, i = 0; i < ctr; ++i){
			storeItems[i].EnableButton();
		}
	}
	#endregion //Item Purchases

	#region Additional Sections
	public void BuyExtraSlot(){
		if (TutorialSystem.Instance == null
			|| !TutorialSystem.Instance.IsInTutorial
			|| (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uGetGoldScreen", "BuyExtraSlot"))) {
			PlayerSaveDataModule savedData = PlayerProfile.GetInstance().GetPlayerSavedData();
			// Nothing happens once three extra slots are owned.
			bool show = savedData.Data.extraPUBSlot < 3;
			if (!show) {
				return;
			}

			int currExtraSlot = savedData.Data.extraPUBSlot;
			// The next slot's price is indexed by the slots already bought: with one extra slot
			// the price is COST_PER_SLOT[1].
			int cost = GameConstants.COST_PER_SLOT[currExtraSlot];
			if (PlayerProfile.GetInstance().GetGold() >= cost) {
				// Passes the slot count after purchase; OnPUBSlotBought applies the increment to
				// saved data.
				DCPurchasingHelper.BuyExtraPUBSlotEvenIfICantUseThemAll(cost, currExtraSlot + 1, OnPUBSlotBought);
			} else {
				// Shows the shortfall (cost 40 with 25 gold shows 15) and moves to the gold panel
				// with a pending return to the items.
				ShowOverlayNotEnoughGold((cost - PlayerProfile.GetInstance().GetGold()).ToString());
				SetToGoldFromItems();
			}
		}
	}

	private void OnPUBSlotBought(bool success){
		if(success) {
			Debug.Log("Purchase of extra PUB Slot success!");
			//### Update UI ###
			PlayerSaveDataModule savedData = PlayerProfile.GetInstance().GetPlayerSavedData();
			// The cost is read before the increment so analytics receives the price actually paid.
			int  currExtraSlot = savedData.Data.extraPUBSlot;
			int cost = GameConstants.COST_PER_SLOT[currExtraSlot];

			savedData.Data.extraPUBSlot++;
			// Persist the new count before the displays are refreshed from saved data.
			PlayerProfile.GetInstance().Save();
			AnalyticsManager.GetInstance().GetAnalytics().DCPubSlotPurchaseEvent(PlayerProfile.GetInstance().GetNumberOfPubSlots(), cost);
			UpdatePlayerGold();
			UpdateDisplayedItems();
		} else {
			Debug.LogError("Purchase of PUB Slot failed!");
		}
	}

	public void BuyMoreMana(){
		if (TutorialSystem.Instance == null
			|| !TutorialSystem.Instance.IsInTutorial
			|| (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uGetGoldScreen", "BuyMoreMana"))) {
			PlayerSaveDataModule savedData = PlayerProfile.GetInstance().GetPlayerSavedData();
			bool show = savedData.Data.maxMana < 8;
			if (!show) {
				return;
			}
			// Offset by 4 as in UpdateDisplayedItems; with maxMana 5 the price is
			// COST_PER_MANA[1].
			int currGoldMana = savedData.Data.maxMana - 4;
			int cost = GameConstants.COST_PER_MANA[currGoldMana];
			if (PlayerProfile.GetInstance().GetGold() >= cost) {
				DCPurchasingHelper.BuyMoreManaWhichIProbablyWontFillToMax(cost, currGoldMana + 1, OnMoreManaBought);
			} else {
				ShowOverlayNotEnoughGold((cost - PlayerProfile.GetInstance().GetGold()).ToString());
				SetToGoldFromItems();
			}
		}
	}
	
	private void OnMoreManaBought(bool success){
		if(success) {
			Debug.Log("Purchase of Additional Mana success!");
			PlayerSaveDataModule savedData = PlayerProfile.GetInstance().GetPlayerSavedData();
			// Read with the pre-increment value so analytics gets the price that was charged.
			int  currGoldMana = savedData.Data.maxMana - 4;
			int cost = GameConstants.COST_PER_MANA[currGoldMana];
			savedData.Data.maxMana++;

			PlayerProfile.GetInstance().Save();
			UpdatePlayerGold();
			UpdateDisplayedItems();
			AnalyticsManager.GetInstance().GetAnalytics().DCBuyManaCapUpgradeEvent(PlayerProfile.GetInstance().GetMaxMana(), cost);
		} else {
			Debug.LogError("Purchase of Additional Mana failed!");
		}
	}

	/// <summary>
	/// Both tweens start together, but the second waits 2 seconds: the overlay slides in over 0.5
	/// seconds, holds, then slides out to hideTop and hideBottom.
	/// </summary>
	public void ShowOverlayNotEnoughGold(string goldMissing){
		goldNeeded.text = goldMissing;
		Vector2 newMax = overlayNotEnoughGold.offsetMax;
		newMax.y = -overlayYOffset;
		Vector2 newMin = overlayNotEnoughGold.offsetMin;
		newMin.y = overlayYOffset;
		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", newMax);
		parms.Prop("offsetMin", newMin);
		parms.Ease(EaseType.EaseOutCubic);
		HOTween.To(overlayNotEnoughGold, 0.5f, parms);

		// Only the y values change; the x offsets stay as captured from the overlay.
		newMax.y = -hideTop;
		newMin.y = hideBottom;
		parms = new TweenParms();
		parms.Prop("offsetMax", newMax);
		parms.Prop("offsetMin", newMin);
		parms.Ease(EaseType.EaseInCubic);
		parms.Delay(2f);
		HOTween.To(overlayNotEnoughGold, 0.5f, parms);
	}

	public void BuyMaxHeartCap() {
		if (TutorialSystem.Instance == null
			|| !TutorialSystem.Instance.IsInTutorial
			|| (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uGetGoldScreen", "BuyMaxHeartCap"))) {
			// Compares the current heart maximum against the configured heart slot count.
			bool show = PlayerProfile.GetInstance().GetMaxHearts() < PPLSDKConfig.inst.ExtraHeartSlot;
			if (!show) {
				return;
			}

			int cost = 25;
			if (PlayerProfile.GetInstance().GetGold() >= cost) {
				DCPurchasingHelper.BuyBoostHeartMaxForMoreLovin(OnMaxHeartCapBought);
			} else {
				ShowOverlayNotEnoughGold((cost - PlayerProfile.GetInstance().GetGold()).ToString());
				SetToGoldFromItems();
			}
		}
	}

	private void OnMaxHeartCapBought(bool success){
		if(success) {
			Debug.Log("Purchase of max heart cap success!");
			PlayerSaveDataModule savedData = PlayerProfile.GetInstance().GetPlayerSavedData();
			// On success adds one heart, then refreshes whichever status layer is visible: the
			// in-game one or the map's.
			PlayerProfile.GetInstance().AddHearts(1);
			(isInGame ? statusLayer : DCMapCanvas.GetInstance().StatusLayer).UpdateHearts();
			UpdatePlayerGold();
			UpdateDisplayedItems();
			AnalyticsManager.GetInstance().GetAnalytics().BuyMoreHeartSlots(25);
		} else {
			Debug.LogError("Purchase of Max Heart Cap!");
		}
	}

	#endregion //Additional Sections

	#region Gold From Items Panel Reunification
	/// <summary>
	/// fromItemsPanel tells the gold purchase callback to come back to the item panel afterward.
	/// </summary>
	private void SetToGoldFromItems(){
		fromItemsPanel = true;
		goldShop.SetActive(true);
		itemShop.SetActive(false);
	}

	private void SetToItemsFromGold(){
		fromItemsPanel = false;
		goldShop.SetActive(false);
		itemShop.SetActive(true);
	}
	#endregion

	/// <summary>
	/// The device back button follows the same tutorial-gated close path.
	/// </summary>
	protected override void OnBackButtonPressed()
	{
		CloseWindow();
	}
}
