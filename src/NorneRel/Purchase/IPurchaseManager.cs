/*
 * Game-side purchase layer that takes an IPurchaseSystem and an item list in Init, buys and prices
 * items by item key, and reports through events that carry a string.
 */
using System;
using System.Collections.Generic;

namespace NorneRel.Purchase
{
	public interface IPurchaseManager
	{
		event Action InitComplete;

		event Action InitFailed;

		event Action<string> PurchaseComplete;

		event Action<string> PurchaseFailed;

		void Init(IPurchaseSystem purchaseSystem, IEnumerable<IItemData> itemDataList);

		void PurchaseItem(string itemKey);

		string GetProductPrice(string itemKey);
	}
}
