/*
 * Lets the game buy and price items by its own item keys while the underlying purchase system
 * works with store IAP keys. Init stores the system, routes its four events through private
 * handlers, starts it, and keeps a copy of the item list for key translation in both directions.
 * Outgoing calls map item key to IAP key. Incoming completion and failure events map the IAP key
 * back to an item key before being raised again.
 */
using System;
using System.Collections.Generic;

namespace NorneRel.Purchase
{
    public class PurchaseManager : IPurchaseManager
    {
        public event Action InitComplete;
        public event Action InitFailed;
        public event Action<string> PurchaseComplete;
        public event Action<string> PurchaseFailed;

        IPurchaseSystem purchaseSystem;
        List<IItemData> itemDataList;

		public PurchaseManager()
		{
        }

        /// <summary>
        /// Linear search for the first item whose ItemKey equals itemKey; an unknown key yields
        /// string.Empty, which is passed on to the purchase system unchanged.
        /// </summary>
        private string GetIAPKeyViaItemKey(string itemKey)
        {
            IItemData currentItem = itemDataList.Find((item) => { return item.ItemKey.Equals(itemKey); });

            if(currentItem != null)
            {
                return currentItem.IAPKey;
            }

            return string.Empty;
        }

        /// <summary>
        /// Reverse of GetIAPKeyViaItemKey, e.g. an item with ItemKey "gems_small" and IAPKey
        /// "iap_gems_1" maps "iap_gems_1" back to "gems_small"; no match gives string.Empty.
        /// </summary>
        private string GetItemKeyViaIAPKey(string iapKey)
        {
            IItemData currentItem = itemDataList.Find((item) => { return item.IAPKey.Equals(iapKey); });

            if (currentItem != null)
            {
                return currentItem.ItemKey;
            }

            return string.Empty;
        }

        private void HandlePurchaseFailed(string iapKey)
        {
            if (PurchaseFailed != null)
            {
                PurchaseFailed(GetItemKeyViaIAPKey(iapKey));
            }
        }

        private void HandlePurchaseComplete(string iapKey)
        {
            if (PurchaseComplete != null)
            {
                PurchaseComplete(GetItemKeyViaIAPKey(iapKey));
            }
        }

        private void HandleInitFailed()
        {
            if (InitFailed != null)
            {
                InitFailed();
            }
        }

        private void HandleInitComplete()
        {
            if (InitComplete != null)
            {
                InitComplete();
            }
        }

        public void Init(IPurchaseSystem purchaseSystem, IEnumerable<IItemData> itemDataList)
        {
            this.purchaseSystem = purchaseSystem;
            purchaseSystem.InitComplete += HandleInitComplete;
            purchaseSystem.InitFailed += HandleInitFailed;
            purchaseSystem.PurchaseComplete += HandlePurchaseComplete;
            purchaseSystem.PurchaseFailed += HandlePurchaseFailed;
            purchaseSystem.Init(itemDataList);
            // The list is copied, so later changes to the caller's collection do not affect key
            // lookups.
            this.itemDataList = new List<IItemData>(itemDataList);
        }

        public void PurchaseItem(string itemKey)
        {
            purchaseSystem.PurchaseItem(GetIAPKeyViaItemKey(itemKey));
        }

        public string GetProductPrice(string itemKey)
        {
            return purchaseSystem.GetProductPrice(GetIAPKeyViaItemKey(itemKey));
        }
    }
}
