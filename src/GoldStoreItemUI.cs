/*
 * Fills one gold shop row from a Soomla currency pack: one label shows the pack's currency amount,
 * and the price text comes from the store's product price lookup.
 */
using UnityEngine;

public class GoldStoreItemUI : MonoBehaviour {

	[SerializeField]private UILabel goldValue;
	[SerializeField]private UILabel goldCost;
	
	[SerializeField]private UIButton buttonBuy;
	
	void Awake()
	{
		
	}
	
	void OnDestroy()
	{
		this.goldValue = null;
		this.goldCost = null;
		this.buttonBuy = null;
	}
	
	public void Initialize(Soomla.Store.VirtualCurrencyPack currencyPack)
	{
		Soomla.Store.PurchaseWithMarket purchaseWithMarket = currencyPack.PurchaseType as Soomla.Store.PurchaseWithMarket;
		
		this.goldValue.text = "" + currencyPack.CurrencyAmount;
		this.goldCost.text = PPLSDK.GoldStore.GetProductPrice(currencyPack);
	}
}
