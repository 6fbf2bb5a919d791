/*
 * Adapts the Soomla store plugin to IPurchaseSystem. Init converts the item list into store
 * assets, subscribes to the static StoreEvents and starts SoomlaStore. When the store reports
 * initialization, the currency packs are cached and market details are refreshed; the refresh
 * fills a product-ID map used for prices. Purchases find a currency pack by product ID and buy it
 * through StoreInventory, and a completed market purchase goes to the optional verifier and is
 * reported as complete. virtualCurrencyPacks stays null until initialization, which separates
 * startup errors from later purchase errors.
 */
using System;
using System.Collections.Generic;
using Soomla;
using Soomla.Store;

namespace NorneRel.Purchase.Soomla
{
    public class SoomlaPurchaseSystem : IPurchaseSystem
    {
        public event Action InitComplete;
        public event Action InitFailed;
        public event Action<string> PurchaseComplete;
        public event Action<string> PurchaseFailed;

        private List<VirtualCurrencyPack> virtualCurrencyPacks;
        private Dictionary<string, MarketItem> marketItemDict;
        private IPurchaseVerifier purchaseVerifier;

        private void OnMarketPurchase(PurchasableVirtualItem virtualItem, string payload, Dictionary<string, string> extra)
        {
            // Verification is optional and queued asynchronously, so PurchaseComplete is raised
            // straight away whatever the verification outcome.
            if(purchaseVerifier != null)
            {
                // Arguments are packed in the order AbstractSoomlaVerification.VerifyPurchase
                // unpacks them: item, payload, extra data.
                purchaseVerifier.VerifyPurchase((virtualItem.PurchaseType as PurchaseWithMarket).MarketItem.ProductId, new object[] { virtualItem, payload, extra });
            }
            
            if (PurchaseComplete != null)
            {
                PurchaseComplete((virtualItem.PurchaseType as PurchaseWithMarket).MarketItem.ProductId);
            }
        }

        private void OnMarketPurchaseCanceled(PurchasableVirtualItem virtualItem)
        {
            if (PurchaseFailed != null)
            {
                PurchaseFailed((virtualItem.PurchaseType as PurchaseWithMarket).MarketItem.ProductId);
            }
        }

        private void OnMarketItemsRefreshFinished(List<MarketItem> itemList)
        {
            // The map is rebuilt on each refresh; a duplicate ProductId in itemList makes Add
            // throw ArgumentException.
            marketItemDict.Clear();

            foreach (MarketItem item in itemList)
            {
                marketItemDict.Add(item.ProductId, item);
            }

            virtualCurrencyPacks = StoreInfo.CurrencyPacks;
        }

        private void OnSoomlaStoreInitialized()
        {
            virtualCurrencyPacks = StoreInfo.CurrencyPacks;
            SoomlaStore.RefreshMarketItemsDetails();

            if(InitComplete != null)
            {
                InitComplete();
            }
        }

        private void OnUnexpectedErrorInStore(string message)
        {
            // A null pack list means the store has not initialized, so the error is reported as
            // InitFailed; afterwards it becomes PurchaseFailed carrying the error message, not a
            // product ID.
            if(virtualCurrencyPacks == null)
            {
                if (InitFailed != null)
                {
                    InitFailed();
                }
            }
            else
            {
                if (PurchaseFailed != null)
                {
                    PurchaseFailed(message);
                }
            }
        }

        public void Init(IEnumerable<IItemData> itemDataList)
        {
            DummyStoreAssets dummyStoreAssets = new DummyStoreAssets(itemDataList);

            marketItemDict = new Dictionary<string, MarketItem>();
            virtualCurrencyPacks = null;

            // These are static events, so calling Init again adds each handler a second time.
            StoreEvents.OnMarketPurchase += OnMarketPurchase;
            StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCanceled;
            StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
            StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
            StoreEvents.OnUnexpectedErrorInStore += OnUnexpectedErrorInStore;

            SoomlaStore.Initialize(dummyStoreAssets);
        }

        public void PurchaseItem(string iapKey)
        {
            // iapKey must match the product ID of a cached currency pack; calling before
            // initialization, or with an unknown key, dereferences null and throws.
            VirtualCurrencyPack currentPack = virtualCurrencyPacks.Find((item) => { return (item.PurchaseType as PurchaseWithMarket).MarketItem.ProductId.Equals(iapKey); });

            StoreInventory.BuyItem(currentPack.ItemId);
        }

        public void SetPurchaseVerifier(IPurchaseVerifier purchaseVerifier)
        {
            this.purchaseVerifier = purchaseVerifier;
        }

        public string GetProductPrice(string iapKey)
        {
            // Prices exist only after the market refresh; before that, or for an unknown key, the
            // indexer throws KeyNotFoundException.
            return marketItemDict[iapKey].MarketPriceAndCurrency;
        }

        /// <summary>
        /// Store assets generated from item data: consumable items become currency packs granting
        /// Quantity of the single IAP currency, and the rest become lifetime goods, each bought
        /// through the market with its IAP key and default price.
        /// </summary>
        private class DummyStoreAssets : IStoreAssets
        {
            private int currentVersion;

            private VirtualCurrency[] virtualCurrency;
            private List<VirtualCurrencyPack> virtualCurrencyPacks;
            private List<VirtualGood> virtualGoods;

            public DummyStoreAssets(IEnumerable<IItemData> itemDataList)
            {
                IncrementVersionHack();

                virtualCurrency = new VirtualCurrency[]
                {
                    new VirtualCurrency("IAPCurrency", string.Empty, "currency_iap")
                };

                virtualCurrencyPacks = new List<VirtualCurrencyPack>();
                virtualGoods = new List<VirtualGood>();

                foreach (IItemData item in itemDataList)
                {
                    if (item.IsConsumable)
                    {
                        VirtualCurrencyPack virtualCurrencyPack = new VirtualCurrencyPack(item.Name, string.Empty, item.ItemKey, item.Quantity, virtualCurrency[0].ID, new PurchaseWithMarket(item.IAPKey, item.DefaultPrice));
                        virtualCurrencyPacks.Add(virtualCurrencyPack);
                    }
                    else
                    {
                        LifetimeVG lifetimeVG = new LifetimeVG(item.Name, string.Empty, item.ItemKey, new PurchaseWithMarket(item.IAPKey, item.DefaultPrice));
                        virtualGoods.Add(lifetimeVG);
                    }
                }
            }

            /// <summary>
            /// Reads the stored version and saves it plus one, e.g. a stored 3 gives GetVersion()
            /// == 3 and leaves 4 for the next construction; missing data starts at 0.
            /// </summary>
            private void IncrementVersionHack()
            {
                currentVersion = UnityEngine.PlayerPrefs.GetInt("Soomla/Version", 0);
                UnityEngine.PlayerPrefs.SetInt("Soomla/Version", currentVersion + 1);
                UnityEngine.PlayerPrefs.Save();
            }

            public int GetVersion()
            {
                return currentVersion;
            }

            public VirtualCurrency[] GetCurrencies()
            {
                return virtualCurrency;
            }

            public VirtualGood[] GetGoods()
            {
                return new VirtualGood[] { };
            }

            public VirtualCurrencyPack[] GetCurrencyPacks()
            {
                // ToArray returns a copy, so callers cannot change the internal list.
                return virtualCurrencyPacks.ToArray();
            }

            public VirtualCategory[] GetCategories()
            {
                return new VirtualCategory[] { };
            }
        }
    }
}
