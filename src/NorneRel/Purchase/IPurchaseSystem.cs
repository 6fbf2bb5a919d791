/*
 * Store-level purchase layer that works by IAP key rather than item key and can have a verifier
 * attached. Completion and failure arrive as events that carry a string.
 */
using System;
using System.Collections.Generic;

namespace NorneRel.Purchase
{
	public interface IPurchaseSystem
	{
		event Action InitComplete;

		event Action InitFailed;

		event Action<string> PurchaseComplete;

		event Action<string> PurchaseFailed;

		void Init(IEnumerable<IItemData> itemDataList);

		void PurchaseItem(string iapKey);

		void SetPurchaseVerifier(IPurchaseVerifier purchaseVerifier);

		string GetProductPrice(string iapKey);
	}
}
