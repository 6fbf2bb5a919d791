/*
 * Shows one time-limited promotional bundle picked by a string key, with its store price and a
 * live countdown, and hides the view when time runs out. Setting PromoShown shows the matching
 * panel, reloads the remaining seconds and looks up the price by matching a currency pack ID to
 * the key. Update lowers the time every frame, while OnEnable and regaining focus reload it from
 * DCPromoRedeemer. Buying finds the same pack, locks the buy buttons until the store answers, and
 * on success plays a sound, refreshes gold, redeems the promo and hides; a second callback records
 * analytics.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Soomla.Store;

public class uPromoPacksScreen : View {
	#region Inspector Variables
	[SerializeField]
	private string promoShown;
	#endregion
	#region Scene Object References
	[SerializeField]
	private GameObject starterPackDisplay;
	[SerializeField]
	private GameObject guardianBundleDisplay;
	[SerializeField]
	private GameObject moreHeartBundleDisplay;
	[SerializeField]
	private GameObject pearlPromoDisplay;
	[SerializeField]
	private GameObject bubblePowerPromoDisplay;
	[SerializeField]
	private GameObject awesomeBundleDisplay;
	[SerializeField]
	private GameObject weekendSaleDisplay;
    [SerializeField]
    private GameObject holidaySaleDisplay;
	[SerializeField]
	private Text promoTimer;
	[SerializeField]
	private Text promoPrice;
	private float remainingTime;
	[SerializeField]
	private List<Button> buyButtons;
	#endregion

	public string PromoShown {get {return promoShown;} set { promoShown = value; UpdateDisplay();}}
	/// <summary>
	/// Each set rewrites the timer text, so Update refreshes the label every frame. Hide is called
	/// only while the "PromoPacks" view is active, so a countdown that reaches zero elsewhere
	/// leaves the view alone.
	/// </summary>
	private float RemainingTime { get { return remainingTime; } set { remainingTime = value; promoTimer.text = "Promo Time Left: " + DCConvertFloatToTimeText.Convert(remainingTime); if(remainingTime <= 0.0f && ViewHandler.Instance.IsViewActive("PromoPacks"))Hide();}}

	public void OnCloseClick()
	{
		Hide();
	}

    private void LoadRemainingTime()
    {
        RemainingTime = DCPromoRedeemer.GetRemainingSecondsForPromo();
    }

	void UpdateDisplay ()
	{
		// Every panel is switched off first so at most one shows; a key matching no case leaves
		// all of them hidden.
		starterPackDisplay.SetActive(false);
		guardianBundleDisplay.SetActive(false);
		moreHeartBundleDisplay.SetActive(false);
		pearlPromoDisplay.SetActive(false);
		bubblePowerPromoDisplay.SetActive(false);
		awesomeBundleDisplay.SetActive(false);
		weekendSaleDisplay.SetActive(false);
        holidaySaleDisplay.SetActive(false);
		switch(promoShown)
		{
			case "starterpack":
			{
				starterPackDisplay.SetActive(true);
				break;
			}
			case "guardianbundle":
			{
				guardianBundleDisplay.SetActive(true);
				break;
			}
			case "moreheartbundle":
			{
				moreHeartBundleDisplay.SetActive(true);
				break;
			}
			case "pearlpromo":
			{
				pearlPromoDisplay.SetActive(true);
				break;
			}
			// Both keys share a single panel.
			case "bubblepowerpromo":
			case "bubblepowerpromo2":
			{
				bubblePowerPromoDisplay.SetActive(true);
				break;
			}
			case "awesomebundle":
			{
				awesomeBundleDisplay.SetActive(true);
				break;
			}
			case "weekendsale":
			{
				weekendSaleDisplay.SetActive(true);
				break;
			}
            case "holidaysale":
            {
                holidaySaleDisplay.SetActive(true);
                break;
            }
		}

        RemainingTime = DCPromoRedeemer.GetRemainingSecondsForPromo();

		try {
			List<VirtualCurrencyPack> goldpacks = new List<VirtualCurrencyPack>(GoldStore.StoreAssets.GetCurrencyPacks());
            VirtualCurrencyPack currPack = null;
            // The loop never breaks, so if several packs share the ID, the last one in store order
            // is used.
            for(int i =0;i<goldpacks.Count;i++)
            {
                VirtualCurrencyPack cur = goldpacks[i];
                Debug.Log(cur.Name+": "+cur.ID);
                if(cur.ID == promoShown)
                    currPack = cur;
            }
            promoPrice.text = PPLSDK.GoldStore.GetProductPrice(currPack);
		}
        catch(Exception)
        {
            Debug.LogError("Error setting up promo. The promo \"" + promoShown + "\" virtual currency pack could not be found.");
            // A fixed price text is shown whenever building the pack list or the price lookup
            // throws.
            promoPrice.text = "$99.99";
        }
	}

	public void PurchaseCurrentPromo()
	{
		List<VirtualCurrencyPack> goldpacks = new List<VirtualCurrencyPack>(GoldStore.StoreAssets.GetCurrencyPacks());
        // Sorting by currency amount only changes iteration order, so with duplicate IDs the pack
        // with the largest amount wins.
        goldpacks.Sort((VirtualCurrencyPack dat1, VirtualCurrencyPack dat2) => { return dat1.CurrencyAmount.CompareTo(dat2.CurrencyAmount);});
		VirtualCurrencyPack currPack = null;
		for(int i =0;i<goldpacks.Count;i++)
		{
			VirtualCurrencyPack cur = goldpacks[i];
			Debug.Log(cur.Name+": "+cur.ID);
			if(cur.ID == promoShown)
            currPack = cur;
		}
        if (currPack == null)
        {
            Debug.LogError("Error purchasing promo. The promo \"" + promoShown + "\" virtual currency pack could not be found.");
            return;
        }
		// Captured here so the analytics callback can report the market product ID.
		PurchaseWithMarket marketItem = currPack.PurchaseType as PurchaseWithMarket;

		// Buttons stay locked while the purchase is pending; both result branches unlock them
		// again.
		SetEnableBuyButtons(false);
		string prodid = currPack.ItemId;
		PPLSDK.GoldStore.BuyItem(prodid
		, delegate (PurchaseResult pResult)
		{
			if (pResult.status == PurchaseStatus.SUCCESS)
			{
				SetEnableBuyButtons(true);
				int purchaseAmount = pResult.goldItem.CurrencyAmount;

				DCSoundManager.GetInstance().PlaySfx ("GoldBought", true);
				UpdatePlayerGold();

				DCPromoRedeemer.RedeemPromo(promoShown);

                Hide();
			}
			else
			{
				SetEnableBuyButtons(true);
			}
		},
		delegate(int amount, String transactionId, String productId, double price)
		{
			DCAnalytics.GetAnalytics ().GetGold (amount, DCAnalytics.GetAnalytics ().lastScreenType);
			// The last argument is the current gold minus the granted amount. For example, a
			// balance of 1500 after a 500 grant reports 1000.
			DCAnalytics.GetAnalytics ().GoldGain (amount, DCAnalytics.GoldSource.GoldStore, PlayerProfile.GetInstance ().GetGold() - amount);
			DCAnalytics.GetAnalytics ().AppsFlyerGoldPurchaseEvent (transactionId, productId, price);
			DCAnalytics.GetAnalytics().DCSelectGold(currPack.CurrencyAmount, marketItem.MarketItem.ProductId);
        }
		);
	}

	public void UpdatePlayerGold()
	{
		// Pushes the profile's gold, as text, to the UI under the "gold" key.
		UIDataManager.Instance.ChangeValue ("gold", PlayerProfile.GetInstance ().GetGold ().ToString ());
	}

	void SetEnableBuyButtons(bool isEnabled)
	{
		for(int i = 0;i<buyButtons.Count;i++)
		{
			// Toggles the Button component itself for every listed button.
			buyButtons[i].enabled = isEnabled;
		}
	}
    private void Update()
    {
        // At 60 frames per second, 120 seconds drops by about 0.0167 per frame. Drift is corrected
        // when the time is reloaded.
        RemainingTime -= Time.deltaTime;
    }

    private void OnEnable()
    {
        LoadRemainingTime();
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        // Time passes in the background unseen by Update, so the remaining seconds are reloaded
        // only when focus returns.
        if (focusStatus)
        {
            LoadRemainingTime();
        }
    }
}
