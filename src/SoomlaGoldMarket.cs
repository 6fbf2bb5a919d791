using System;
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityEngine;

/// <summary>
/// Gold shop on the device's store through Soomla: the gold packs come from the store assets, a
/// pack is bought with real money through the store, and a completed purchase is reported as a
/// success and then verified by the game's server. A cancelled purchase or a store error is
/// reported as such.
/// </summary>
public class SoomlaGoldMarket : IGoldMarket
{
	private event Action OnInitialized;

	public event Action OnVerifyFail;

	private event Action<IGoldItem> OnPurchaseVerified;

	private event Action<PurchaseResult> OnPurchase;

	private List<VirtualCurrencyPack> virtualCurrencyPacks = new List<VirtualCurrencyPack>();

	private Dictionary<string, MarketItem> marketItems = new Dictionary<string, MarketItem>();

	public static SoomlaGoldMarket Create(IStoreAssets storeAssets, GoldSyncController goldSyncController)
	{
		var market = new SoomlaGoldMarket();
		market.Initialize(storeAssets, goldSyncController);
		return market;
	}

	public void Initialize(IStoreAssets storeAssets, GoldSyncController goldSyncController)
	{
		virtualCurrencyPacks.Clear();
		marketItems.Clear();
		if (storeAssets == null)
		{
			Debug.LogError("SoomlaGoldMarket: no store assets.");
			return;
		}

		virtualCurrencyPacks.AddRange(storeAssets.GetCurrencyPacks());
		foreach (var pack in virtualCurrencyPacks)
		{
			var market = pack.PurchaseType as PurchaseWithMarket;
			if (market != null)
			{
				marketItems[market.MarketItem.ProductId] = market.MarketItem;
			}
		}

		StoreEvents.OnMarketPurchase += onMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
		StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
		StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
		StoreEvents.OnUnexpectedErrorInStore += onUnexpectedErrorInStore;

		SoomlaStore.Initialize(storeAssets);
	}

	public void BuyItem(string itemId)
	{
		var pack = virtualCurrencyPacks.Where(vc => vc.ItemId == itemId).FirstOrDefault();
		if (pack == null)
		{
			Debug.LogError("SoomlaGoldMarket: unknown item " + itemId);
			if (OnPurchase != null)
			{
				OnPurchase(PurchaseResultFactory.CreateError());
			}
			return;
		}

		StoreInventory.BuyItem(itemId);
	}

	private void onSoomlaStoreInitialized()
	{
		SoomlaStore.RefreshMarketItemsDetails();
		if (OnInitialized != null)
		{
			OnInitialized();
		}
	}

	private void onMarketItemsRefreshFinished(List<MarketItem> itemList)
	{
		foreach (MarketItem item in itemList)
		{
			marketItems[item.ProductId] = item;
		}
	}

	private void onMarketPurchase(PurchasableVirtualItem virtualItem, string payload, Dictionary<string, string> extra)
	{
		var pack = virtualItem as VirtualCurrencyPack;
		var market = virtualItem.PurchaseType as PurchaseWithMarket;
		if (pack == null || market == null)
		{
			return;
		}

		string orderId = (extra != null && extra.ContainsKey("orderId")) ? extra["orderId"] : string.Empty;
		string purchaseToken = (extra != null && extra.ContainsKey("purchaseToken")) ? extra["purchaseToken"] : string.Empty;
		var goldItem = new GalbeToGoldItem(pack.CurrencyAmount, market.MarketItem.ProductId, orderId, purchaseToken, market.MarketItem.Price);

		if (OnPurchase != null)
		{
			OnPurchase(PurchaseResultFactory.CreateSuccess(goldItem));
		}

		verify(goldItem);
	}

	private void verify(GalbeToGoldItem goldItem)
	{
		IBackendHandler backendHandler = PPLSDK.BackendHandler;
		if (backendHandler == null)
		{
			if (OnVerifyFail != null)
			{
				OnVerifyFail();
			}
			return;
		}

		var purchaseData = new GooglePurchaseData("-1", goldItem.ProductId, goldItem.OrderId, goldItem.PurchaseToken, PPLSDK.GameId);
		new PurchaseTransactionSaver(backendHandler, purchaseData.ToJson(), (success, valid) =>
		{
			if (success && valid)
			{
				if (OnPurchaseVerified != null)
				{
					OnPurchaseVerified(goldItem);
				}
			}
			else if (OnVerifyFail != null)
			{
				OnVerifyFail();
			}
		}, IWWW2_HttpMethod.POST).saveToServer();
	}

	private void onMarketPurchaseCancelled(PurchasableVirtualItem virtualItem)
	{
		if (OnPurchase != null)
		{
			OnPurchase(PurchaseResultFactory.CreateCanceled());
		}
	}

	private void onUnexpectedErrorInStore(string message)
	{
		Debug.LogError("SoomlaGoldMarket: " + message);
		if (OnPurchase != null)
		{
			OnPurchase(PurchaseResultFactory.CreateError());
		}
	}

	public void AddOnInitialized(Action func)
	{
		this.OnInitialized += func;
	}

	public void RemoveOnInitialized(Action func)
	{
		this.OnInitialized -= func;
	}

	public void AddOnPurchase(Action<PurchaseResult> func)
	{
		this.OnPurchase += func;
	}

	public void RemoveOnPurchase(Action<PurchaseResult> func)
	{
		this.OnPurchase -= func;
	}

	public void AddOnPurchaseVerified(Action<IGoldItem> func)
	{
		this.OnPurchaseVerified += func;
	}

	public void RemoveOnPurchaseVerified(Action<IGoldItem> func)
	{
		this.OnPurchaseVerified -= func;
	}

	public MarketItem GetMarketItemForProductId(string productId)
	{
		if (this.marketItems.ContainsKey(productId))
		{
			return this.marketItems[productId];
		}
		return null;
	}

	public List<VirtualCurrencyPack> GetVirtualCurrencyPacks()
	{
		return this.virtualCurrencyPacks;
	}

	public void Destroy()
	{
		StoreEvents.OnMarketPurchase -= onMarketPurchase;
		StoreEvents.OnMarketPurchaseCancelled -= onMarketPurchaseCancelled;
		StoreEvents.OnMarketItemsRefreshFinished -= onMarketItemsRefreshFinished;
		StoreEvents.OnSoomlaStoreInitialized -= onSoomlaStoreInitialized;
		StoreEvents.OnUnexpectedErrorInStore -= onUnexpectedErrorInStore;
		this.OnPurchase = null;
		this.OnInitialized = null;
	}
}
