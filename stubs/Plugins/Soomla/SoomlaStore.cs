// Stand-in for the Soomla Store SDK (Soomla.Store): the store itself. It reads the catalogue; billing with real money always answers unpaid.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        public static bool Initialized { get; private set; }

        public static bool Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.SetStoreAssets(storeAssets);
            Initialized = true;
            StoreEvents.OnSoomlaStoreInitialized();
            return true;
        }

        /// <summary>No app store answers: the market items keep the catalogue's prices.</summary>
        public static void RefreshMarketItemsDetails()
        {
            StoreEvents.OnMarketItemsRefreshFinished(StoreInfo.MarketItems().ToList());
        }

        /// <summary>A real-money purchase: the billing stand-in answers unpaid (cancelled), always.</summary>
        public static void BuyMarketItem(string productId, string payload)
        {
            PurchasableVirtualItem item = StoreInfo.CurrencyPacks.Cast<PurchasableVirtualItem>().Concat(StoreInfo.Goods)
                .FirstOrDefault(i => i.PurchaseType is PurchaseWithMarket && ((PurchaseWithMarket)i.PurchaseType).MarketItem.ProductId == productId);
            if (item == null)
                throw new VirtualItemNotFoundException("productId", productId);
            Debug.Log("[Soomla stand-in] billing is not available: purchase of " + productId + " answered unpaid");
            StoreEvents.OnMarketPurchaseCancelled(item);
        }
    }
}
