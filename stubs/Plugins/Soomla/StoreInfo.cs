// Stand-in for the Soomla Store SDK (Soomla.Store): the catalogue given to SoomlaStore.Initialize.
using System.Collections.Generic;
using System.Linq;

namespace Soomla.Store
{
    public static class StoreInfo
    {
        public static List<VirtualCurrency> Currencies = new List<VirtualCurrency>();
        public static List<VirtualCurrencyPack> CurrencyPacks = new List<VirtualCurrencyPack>();
        public static List<VirtualGood> Goods = new List<VirtualGood>();

        internal static void SetStoreAssets(IStoreAssets storeAssets)
        {
            Currencies = new List<VirtualCurrency>(storeAssets.GetCurrencies() ?? new VirtualCurrency[0]);
            CurrencyPacks = new List<VirtualCurrencyPack>(storeAssets.GetCurrencyPacks() ?? new VirtualCurrencyPack[0]);
            Goods = new List<VirtualGood>(storeAssets.GetGoods() ?? new VirtualGood[0]);
        }

        /// <summary>The currency, pack or good with that id; throws VirtualItemNotFoundException if none.</summary>
        public static VirtualItem GetItemByItemId(string itemId)
        {
            VirtualItem item = Currencies.Cast<VirtualItem>().Concat(CurrencyPacks).Concat(Goods).FirstOrDefault(i => i.ItemId == itemId);
            if (item == null)
                throw new VirtualItemNotFoundException("itemId", itemId);
            return item;
        }

        internal static IEnumerable<MarketItem> MarketItems()
        {
            return CurrencyPacks.Cast<PurchasableVirtualItem>().Concat(Goods)
                .Select(i => i.PurchaseType as PurchaseWithMarket)
                .Where(p => p != null)
                .Select(p => p.MarketItem);
        }
    }
}
