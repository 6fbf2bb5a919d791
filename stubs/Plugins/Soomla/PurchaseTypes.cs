// Stand-in for the Soomla Store SDK (Soomla.Store): how an item is paid for, and the market (app store) product behind a real-money item.
using System.Globalization;

namespace Soomla.Store
{
    public abstract class PurchaseType
    {
    }

    /// <summary>Paid with real money through the app store: always answered unpaid here.</summary>
    public class PurchaseWithMarket : PurchaseType
    {
        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(productId, price);
        }

        public MarketItem MarketItem { get; private set; }
    }

    /// <summary>Paid with Amount of the virtual item TargetItemId, taken from the local inventory.</summary>
    public class PurchaseWithVirtualItem : PurchaseType
    {
        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            TargetItemId = targetItemId;
            Amount = amount;
        }

        public string TargetItemId { get; private set; }
        public int Amount { get; private set; }
    }

    public class MarketItem
    {
        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
            // No app store answers here, so the shown price is the catalogue's own, in US dollars.
            MarketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public string ProductId { get; private set; }
        public double Price { get; set; }
        public string MarketPriceAndCurrency { get; set; }
    }
}
