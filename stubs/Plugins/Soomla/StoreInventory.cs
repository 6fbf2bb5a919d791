// Stand-in for the Soomla Store SDK (Soomla.Store): the local inventory — balances kept on the device (PlayerPrefs), give, take, buy.
using UnityEngine;

namespace Soomla.Store
{
    public static class StoreInventory
    {
        private const string BalanceKeyPrefix = "Soomla.Store.Balance.";

        public static int GetItemBalance(string itemId)
        {
            StoreInfo.GetItemByItemId(itemId);
            return PlayerPrefs.GetInt(BalanceKeyPrefix + itemId, 0);
        }

        /// <summary>Adds amount of a currency or good; a currency pack gives its currency amount times amount.</summary>
        public static void GiveItem(string itemId, int amount)
        {
            VirtualItem item = StoreInfo.GetItemByItemId(itemId);
            var pack = item as VirtualCurrencyPack;
            if (pack != null)
            {
                GiveItem(pack.CurrencyItemId, pack.CurrencyAmount * amount);
                return;
            }
            ChangeBalance(item, amount);
        }

        /// <summary>Takes amount away; a balance never goes below 0.</summary>
        public static void TakeItem(string itemId, int amount)
        {
            VirtualItem item = StoreInfo.GetItemByItemId(itemId);
            var pack = item as VirtualCurrencyPack;
            if (pack != null)
            {
                TakeItem(pack.CurrencyItemId, pack.CurrencyAmount * amount);
                return;
            }
            ChangeBalance(item, -amount);
        }

        public static void BuyItem(string itemId)
        {
            BuyItem(itemId, "");
        }

        /// <summary>
        /// With virtual currency: takes the price from the balance (InsufficientFundsException when it is
        /// short) and gives the item. With real money: handed to billing, which answers unpaid.
        /// </summary>
        public static void BuyItem(string itemId, string payload)
        {
            var item = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
            if (item == null)
                throw new VirtualItemNotFoundException("itemId", itemId);

            var withMarket = item.PurchaseType as PurchaseWithMarket;
            if (withMarket != null)
            {
                SoomlaStore.BuyMarketItem(withMarket.MarketItem.ProductId, payload);
                return;
            }

            var withItem = item.PurchaseType as PurchaseWithVirtualItem;
            if (withItem != null)
            {
                if (GetItemBalance(withItem.TargetItemId) < withItem.Amount)
                    throw new InsufficientFundsException(withItem.TargetItemId);
                TakeItem(withItem.TargetItemId, withItem.Amount);
            }
            GiveItem(itemId, 1);
        }

        private static void ChangeBalance(VirtualItem item, int amount)
        {
            string key = BalanceKeyPrefix + item.ItemId;
            int balance = PlayerPrefs.GetInt(key, 0) + amount;
            if (balance < 0)
                balance = 0;
            if (item is LifetimeVG && balance > 1)
                balance = 1;
            PlayerPrefs.SetInt(key, balance);
            PlayerPrefs.Save();
        }
    }
}
