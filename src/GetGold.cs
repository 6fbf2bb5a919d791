/*
 * Shows the gold shop popup. Each show resets the panels, refreshes the gold label and fills one
 * GoldStoreItemUI per currency pack from GoldStore.StoreAssets, then plays the SHOW tween. A buy
 * button's index in goldButtonList picks the currency pack at the same index, so that list must
 * stay in pack order. After a successful purchase the gold display is refreshed and the popup
 * closes. On close, returningUi names the next screen; without a DCUIManager that screen is found
 * by scene tag instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetGold : DCUIComponent {

	[SerializeField]private UILabel	playerGold;
	[SerializeField]private GameObject bonusPanel;
	[SerializeField]private GameObject normalPanel;
	
	[SerializeField]private TweenCreatorBundle tweenBundle;
	
	[SerializeField]private List<UIButton>	goldButtonList;
	[SerializeField]private List<GoldStoreItemUI> storeItems;
	[SerializeField]private bool isInGameScene;
	
	public string returningUi = string.Empty;
	/// <summary>
	/// Makes Show ignore a second call while the popup is open; it is cleared only when the HIDE
	/// tween finishes.
	/// </summary>
	private bool isDisplayed = false;
	
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	public bool IsInGameScene
	{
		get
		{
			return isInGameScene;
		}
	}
	
	public bool IsDisplayed
	{
		get
		{
			return isDisplayed;
		}
	}
	
	void OnDestroy()
	{
		this.playerGold = null;
		
		this.goldButtonList.Clear();
		this.goldButtonList = null;
		
		this.tweenBundle.StopAllSequences();
		this.tweenBundle = null;
	}
	
	public override void Show()
	{
		if(this.isDisplayed)
		{
			return;
		}
		
		base.Show ();

		AnalyticsManager.GetInstance().GetAnalytics().DCViewScreen(Analytics.ScreenType.GoldScreen, AnalyticsManager.GetInstance().GetAnalytics().lastScreenType);
		this.Initialize();
		
		this.tweenBundle.GetSequence("SHOW").BeginSequence(null);
        this.isDisplayed = true;
	}
	
	public void OnCloseClick()
	{		
		this.tweenBundle.GetSequence("HIDE").BeginSequence(delegate
		{
			// With a manager, only a non-empty returningUi opens another screen; an empty one just
			// hides this popup.
			if(returningUi != string.Empty && DCUIManager.Instance != null)
			{
				DCUIManager.Instance.Show(this.returningUi);
				returningUi = string.Empty;
			}
			else if(DCUIManager.Instance == null)
			{
				// Without a manager, LoadNextUIFromTags reads returningUi, which this branch
				// leaves unchanged.
				this.LoadNextUIFromTags();
			}
			
			isDisplayed = false;
		});
	}
	
	public void OnBuyClick()
	{
		// UIButton.current is the button NGUI is dispatching. A button missing from goldButtonList
		// gives -1 and is ignored.
		int clickedIdx = this.goldButtonList.IndexOf(UIButton.current);
		if(clickedIdx >= 0)
		{
			this.PurchaseGold(clickedIdx);
		}
	}
	
	private void Initialize()
	{
		this.bonusPanel.SetActive(false);
		this.normalPanel.SetActive(true);
		
		this.UpdatePlayerGold();
		this.UpdateDisplayedItems();
	}
	
	private void UpdateDisplayedItems()
	{
		Soomla.Store.VirtualCurrencyPack[] currencyPacks = GoldStore.StoreAssets.GetCurrencyPacks();
		int storeItemCount = this.storeItems.Count;
		
		for(int i = 0; i < storeItemCount; i++)
		{
			// Slots beyond the pack count are hidden. For example, 6 slots and 4 packs leave slots
			// 4 and 5 inactive.
			if(i <= currencyPacks.Length - 1)
			{
				this.storeItems[i].gameObject.SetActive(true);
				this.storeItems[i].Initialize(currencyPacks[i]);
			}
			else
			{
				this.storeItems[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void UpdatePlayerGold()
	{
		this.playerGold.text = "" + PlayerProfile.GetInstance().GetGold();
		UIDataManager.Instance.ChangeValue("gold",PlayerProfile.GetInstance().GetGold().ToString());
		
		// The map HUD gold counter is refreshed only when an AdventureMapController instance
		// exists.
		if(AdventureMapController.GetInstance() != null)
		{
			MapHud mapHudUI = DCUIManager.Instance.GetUIComponent("MapHUD") as MapHud;
			mapHudUI.UpdateGoldCount();
		}
	}
	
	private void PurchaseGold(int itemIdx)
	{
		Soomla.Store.VirtualCurrencyPack[] currencyPacks = GoldStore.StoreAssets.GetCurrencyPacks ();
		Soomla.Store.VirtualCurrencyPack currencyPack = currencyPacks[itemIdx];
		
		Soomla.Store.PurchaseWithMarket purchaseWithMarket = currencyPack.PurchaseType as Soomla.Store.PurchaseWithMarket;
		string productItemId = currencyPack.ItemId;
		
		PPLSDK.GoldStore.BuyItem(productItemId, delegate(PurchaseResult purchaseResult) {
			if(purchaseResult.status == PurchaseStatus.SUCCESS)
			{
				this.UpdatePlayerGold();
				AnalyticsManager.GetInstance().GetAnalytics().AppsFlyerGoldPurchaseEvent(purchaseResult.goldItem.OrderId, purchaseResult.goldItem.ProductId, purchaseResult.goldItem.Price);
				
				this.OnCloseClick();
			}
			else
			{
				Debug.LogError("Error during PPLSDK.GoldStore.BuyItem()");
			}
			
		}, null);
	}
	
	private void LoadNextUIFromTags()
	{
		if(returningUi == "GetMoreHearts")
		{
			GameObject getMoreHeartsTaggedScreen = GameObject.FindGameObjectWithTag("GetMoreHeartsTagUI");
			if(getMoreHeartsTaggedScreen != null)
			{
				GetMoreHearts getMoreHeartsUI = getMoreHeartsTaggedScreen.GetComponent<GetMoreHearts>();
				if(getMoreHeartsUI != null)
				{
					getMoreHeartsUI.ShowFromScreen(string.Empty);
				}
			}
		}
	}
}
