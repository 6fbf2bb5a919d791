// Stand-in for the Soomla Store SDK (Soomla.Store): the store's events.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized = delegate { };
        public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
        public static Action<string> OnUnexpectedErrorInStore = delegate { };

        /// <summary>A real-money purchase went through. Never raised: billing always answers unpaid.</summary>
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
    }
}
