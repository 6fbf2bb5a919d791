/*
 * Runs a heart refill screen that slides in and prices a full refill at 2 gold per missing heart.
 * It refills through DCPurchasingHelper or, when gold is short, opens the GetGold screen set up to
 * return here. It also offers a rewarded video worth one heart when the player has no hearts and
 * an ad is ready, plus a friend request for hearts. The refill price lives in the heartRefillCost
 * label, which PurchaseFullHearts parses, so UpdateHeartRefillCost must run first, as Show
 * ensures. Closing or finishing a purchase opens screenToOpen, the map HUD or the pub equipment
 * screen.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Holoville.HOTween;

public class uGetHeartScreen : uGUIScreen {
	//flag if in map or in game
	private bool isInGame;
	[SerializeField] private ShowVideoUIHelper showVideoUiHelper;

	[SerializeField] private RectTransform getHeartsRect;
	[SerializeField] private GameObject facebookButton;
	[SerializeField] private GameObject unityAdVideoButton;
	[SerializeField] private DCStatusLayer statusLayer;
	[SerializeField] private uHeartTimer heartTimer;
	
	[SerializeField] private Text heartRefillCost;
	
	/// <summary>
	/// Setting the value also shows or hides the status layer to match.
	/// </summary>
	public bool IsInGame {
		get {
			return isInGame;
		}
		set {
			isInGame = value;
			statusLayer.gameObject.SetActive(isInGame);
		}
	}
	
	protected override void Awake() {
		base.Awake();
		rectTransform = GetComponent<RectTransform>();
	}

	#region Animation Operations
	public override void Show()
	{
		//if already animating
		if(isAnimating){
			return;
		}
		
		// Set before the tween so repeated calls are ignored until the show completes.
		isAnimating = true;

		JustShow();
		// Stretch over the whole parent before sliding.
		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchorMax = Vector2.one;
		rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
		rectTransform.pivot = new Vector2(0.5f, 0.5f);
		
		//slide it into view
		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", Vector2.zero);
		parms.Prop("offsetMin", Vector2.zero);
		parms.Ease(EaseType.EaseOutBack);
		parms.OnComplete(OnShowCompleted);
		
		HOTween.To(getHeartsRect, 0.5f, parms);
		
		// The timer calls OnHeartRefillComplete when a heart refills, which refreshes the map
		// status and the price.
		heartTimer.ActivateTimerUpdate(OnHeartRefillComplete);

		UpdateHeartRefillCost();
		// The friend request button is hidden each time the screen opens.
		facebookButton.SetActive(false);

		AnalyticsManager.GetInstance().GetAnalytics().DCSelectRefillHeart();

		// The video button appears only when an ad is allowed, the player has zero or fewer
		// hearts, and the outOfHearts placement is ready.
		if(PlayerProfile.GetInstance().IsVideoAdAvailable() && PlayerProfile.GetInstance().GetHearts() <= 0
			&& Advertisement.isReady("outOfHearts")){
			unityAdVideoButton.SetActive(true);
		}else{
			unityAdVideoButton.SetActive(false);
		}
	}
	
	public override void Hide()
	{
		//if already animating
		if(isAnimating){
			return;
		}
		
		isAnimating = true;
		
		//slide it out of view
		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", hideOffsetMax);
		parms.Prop("offsetMin", hideOffsetMin);
		parms.Ease(EaseType.EaseOutBack);
		parms.OnComplete(OnHideCompleted);
		
		HOTween.To(getHeartsRect, 0.5f, parms);
	}
	#endregion //Animation Operations
	
	private void UpdateHeartRefillCost() {
		int currentPlayerHearts = UserItemHandler.GetInstance().Controller.Hearts;
		int finalHearts = 0;

		// Two gold per missing heart: a maximum of 5 with 2 hearts costs 6, and a full bar costs
		// 0.
		if(!PlayerProfile.GetInstance().IsHeartsFull()) {
			finalHearts = (PlayerProfile.GetInstance().GetMaxHearts() - currentPlayerHearts) * 2;
		}
		heartRefillCost.text = finalHearts.ToString();
	}
	
	private void OnHeartRefillComplete() {
		if(DCMapCanvas.GetInstance() != null) {
			DCMapCanvas.GetInstance().StatusLayer.UpdateHearts();
		}else{
			Debug.LogWarning("OnHeartRefillComplete : Map HUD does not contain uMapHUDView.");
		}
		UpdateHeartRefillCost();
	}
	
	public void OnFullHeartClick() {
		if(!UserItemHandler.GetInstance().Controller.IsHeartFull())
		{
			PurchaseFullHearts();
		}
	}
	
	private void PurchaseFullHearts(){
		// The price is read back from the label written by UpdateHeartRefillCost.
		int ctr = int.Parse(heartRefillCost.text);
		int playerGold = PlayerProfile.GetInstance().GetGold();

		if(playerGold < ctr) {
			Debug.Log("Player does not have enough gold!");

			// Sets up the gold screen to return here on the gold panel, flagged in game when this
			// screen is.
			uGetGoldScreen getGoldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
			if(getGoldScreen != null) {
				getGoldScreen.SetScreenToOpen("GetMoreHearts");
				getGoldScreen.SetPanelToGold();
				if(IsInGame){
					getGoldScreen.FlagInGame();
				}
				uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
			}else{
				Debug.LogWarning("PurchaseFullHearts : Get Gold screen does not have uGetGoldScreen not component.");
			}
			return;
		}
		
		int numPUBCards = UserItemHandler.GetInstance().Controller.Hearts;
		// Buys exactly the hearts missing to reach the maximum.
		int numCardsToAdd = PlayerProfile.GetInstance().GetMaxHearts() - numPUBCards;

		DCPurchasingHelper.BuyHeart(ctr, numCardsToAdd, delegate (bool success) {
			if (success) {
				OnHeartPurchaseComplete();

				// When returning to the gold screen in game, it is preconfigured to come back
				// here.
				if(IsInGame && screenToOpen == "GetGold"){
					uGetGoldScreen getGoldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
					if(getGoldScreen != null){
						getGoldScreen.SetPanelToGold();
						getGoldScreen.FlagInGame();
						getGoldScreen.SetScreenToOpen("GetMoreHearts");
					}
				}

				//hide this screen then return to wherever this show was being called from
				SetScreenToOpen(IsInGame ? screenToOpen : "MapHUD");

				//return back to pubEquipment if buying from that
				if(DcPubEquipmentScreen.buyingFromPUBEquipment){
					DcPubEquipmentScreen.buyingFromPUBEquipment = false;
					screenToOpen = "PubEquipmentScreen";
				}

				uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
			} else {
				Debug.Log("Refill Heart Purchase failed!");
			}
		});
	}
	
	public void OnFBClick()
	{
		if(PPLSDK.IsLoggedIn) {
			// Only logged-in players can send the request; otherwise the click does nothing.
			PPLSDK.RequestCenter.AskFromFriend (Request.ItemType.Heart, delegate(bool success) {
				if (success) 
				{
					Debug.Log("Successfully Sent!");
					AnalyticsManager.GetInstance().GetAnalytics().DCViralAction(DCAnalytics.DCViralActionType.Action_304_RequestHeart);
				} 
				else 
				{
					Debug.Log("Cancelled!");
				}
			}, 0);
		}
	}
	
	private void OnHeartPurchaseComplete(){
		int numPUBCards = UserItemHandler.GetInstance().Controller.Hearts;
		// Recomputes the missing count after the purchase succeeds and adds that many hearts to
		// the controller.
		uint numCardsToAdd = (uint)(PlayerProfile.GetInstance().GetMaxHearts() - numPUBCards);
		UserItemHandler.GetInstance().Controller.AddHeart(numCardsToAdd);
		AnalyticsManager.GetInstance().GetAnalytics().DCGetRefillHeart((int)numCardsToAdd);

		//refresh UI
		UpdateHeartDisplay();
	}

	private void UpdateHeartDisplay() {
		UpdateHeartRefillCost();
		heartTimer.UpdateTimerTextToFull();
		// The map status layer and gold count are refreshed only when the map HUD screen is
		// loaded.
		uMapHUDView mapHud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD") as uMapHUDView;
		if(mapHud != null){
			DCMapCanvas.GetInstance().StatusLayer.UpdateHearts();
			mapHud.UpdateGoldCount();
		}
	}

	public void WatchAdVideo() {

		AnalyticsManager.GetInstance().GetAnalytics().VideoAd(UnityAdsVideoRewardTypes.heart);
		AnalyticsManager.GetInstance().GetAnalytics().AppsFlyerUnityAdsVideoEvent(UnityAdsZones.outOfHearts);

		// The one-heart reward and the finish event run in the callback passed to ShowAd.
		showVideoUiHelper.ShowAd(() => {
			PlayerProfile.GetInstance().AddHearts(1);
			UpdateHeartDisplay();
			
			AnalyticsManager.GetInstance().GetAnalytics().AppsFlyerUnityAdsVideoFinishedEvent(UnityAdsZones.outOfHearts);
		});
		
		// The cooldown starts when the ad is requested, not when it finishes, and the button is
		// hidden at once.
		System.DateTime newDatetime = System.DateTime.Now;
		newDatetime = newDatetime.AddSeconds(GameConstants.VIDEO_AD_COOLDOWN_SECONDS);
		PlayerProfile.GetInstance().SetVideoAdCooldownDate(newDatetime);
		
		unityAdVideoButton.SetActive(false);
	}
	
	protected override void OnBackButtonPressed()
	{
		OnCloseClicked();
	}

	public void OnCloseClicked()
	{
		// In game, screenToOpen stays as the opener set it; on the map it becomes the map HUD
		// unless the pub equipment flag redirects there and is cleared.
		if(!IsInGame)
		{
			screenToOpen = "MapHUD";

			//return back to pubEquipment if buying from that
			if(DcPubEquipmentScreen.buyingFromPUBEquipment){
				DcPubEquipmentScreen.buyingFromPUBEquipment = false;
				screenToOpen = "PubEquipmentScreen";
			}
		}

		uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
	}
}
