/*
 * Shows one gold pack in a store list. Initialize writes the pack's currency amount and the price
 * string from the SDK's gold store, and the buy button can be made interactable or not.
 */
using UnityEngine;
using Soomla.Store;
using UnityEngine.UI;

public class uGoldStoreItem : MonoBehaviour 
{
	[SerializeField] Text goldValue;
	[SerializeField] Text goldCost;
	[SerializeField] Button buttonBuy;

	void Awake()
    {

    }

	void OnDestroy ()
	{
		goldValue = null;
		goldCost = null;
	}

	public void Initialize(VirtualCurrencyPack currencyPack)
	{
		// set the gold value
		PurchaseWithMarket purchaseWithMarket = currencyPack.PurchaseType as PurchaseWithMarket;
		// Concatenating with an empty string turns the amount into text, e.g. 500 becomes "500".
		goldValue.text = string.Empty + currencyPack.CurrencyAmount;

		// set the gold cost
		goldCost.text = PPLSDK.GoldStore.GetProductPrice(currencyPack);
	}

	// USE WITH CAUTION
	public void DisableButton()
	{
		buttonBuy.interactable = false;
	}

	public void EnableButton()
	{
		buttonBuy.interactable = true;
	}
}
