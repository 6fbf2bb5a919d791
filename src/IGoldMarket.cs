/*
 * Gold shop built on Soomla Store. Initialize takes the store assets and a GoldSyncController.
 * Purchase listeners receive a PurchaseResult, verified-purchase listeners receive an IGoldItem,
 * and OnVerifyFail is raised when verification fails. Each listener type has its own add and
 * remove calls.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;

public interface IGoldMarket
{
	event Action OnVerifyFail;
	void Initialize(IStoreAssets storeAssets, GoldSyncController goldSyncController);
	void BuyItem(string itemId);
	void AddOnInitialized(Action func);
	void RemoveOnInitialized(Action func);
	void AddOnPurchase(Action<PurchaseResult> func);
	void RemoveOnPurchase(Action<PurchaseResult> func);
	void AddOnPurchaseVerified(Action<IGoldItem> func);
	void RemoveOnPurchaseVerified(Action<IGoldItem> func);
	MarketItem GetMarketItemForProductId(string productId);
	List<VirtualCurrencyPack> GetVirtualCurrencyPacks();
	void Destroy();
}
