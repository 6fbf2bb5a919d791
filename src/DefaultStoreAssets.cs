/*
 * Defines the in-game store's catalogue for the Soomla store. It has one virtual currency, gold,
 * and five packs that sell it for real money. The get methods hand the store these static objects.
 * Each pack credits the gold currency by its item ID. There are no goods or categories.
 */
using UnityEngine;
using Soomla.Store;

public class DefaultStoreAssets : IStoreAssets
{
    public const string GOLD_CURRENCY_ITEM_ID = "currency_gold";
    /// <summary>
    /// These hard.currency.* strings are the market product IDs passed to PurchaseWithMarket. They
    /// are separate from the pack item IDs such as "gold_15".
    /// </summary>
    public const string GOLD_PACK_15_ID = "hard.currency.15";
    public const string GOLD_PACK_50_ID = "hard.currency.50";
    public const string GOLD_PACK_210_ID = "hard.currency.210";
    public const string GOLD_PACK_560_ID = "hard.currency.560";
    public const string GOLD_PACK_1200_ID = "hard.currency.1200";

    /// <summary>
    /// Every pack names this currency's item ID as what it credits. If the ID changes, all five
    /// packs must still point at it.
    /// </summary>
    public static VirtualCurrency GOLD_CURRENCY = new VirtualCurrency(
      "Gold", 
      "",
      GOLD_CURRENCY_ITEM_ID
    );

    //packs
    public static VirtualCurrencyPack GOLD_PACK_15 = new VirtualCurrencyPack(
      "15 Gold Pieces",
      string.Empty,
      "gold_15",
      15,
      GOLD_CURRENCY_ITEM_ID,
      new PurchaseWithMarket(GOLD_PACK_15_ID, 1.99)
    );

    /// <summary>
    /// The fourth argument is the gold credited per purchase. The PurchaseWithMarket value is its
    /// market price.
    /// </summary>
    public static VirtualCurrencyPack GOLD_PACK_50 = new VirtualCurrencyPack(
      "50 Gold Pieces",
      string.Empty,
      "gold_50",
      50,
      GOLD_CURRENCY_ITEM_ID,
      new PurchaseWithMarket(GOLD_PACK_50_ID, 9.99)
    );

    public static VirtualCurrencyPack GOLD_PACK_210 = new VirtualCurrencyPack(
      "210 Gold Pieces",
      string.Empty,
      "gold_210",
      210,
      GOLD_CURRENCY_ITEM_ID,
      new PurchaseWithMarket(GOLD_PACK_210_ID, 29.99)
    );

    public static VirtualCurrencyPack GOLD_PACK_560 = new VirtualCurrencyPack(
      "560 Gold Pieces",
      string.Empty,
      "gold_560",
      560,
      GOLD_CURRENCY_ITEM_ID,
      new PurchaseWithMarket(GOLD_PACK_560_ID, 59.99)
    );

    public static VirtualCurrencyPack GOLD_PACK_1200 = new VirtualCurrencyPack(
      "1200 Gold Pieces",
      string.Empty,
      "gold_1200",
      1200,
      GOLD_CURRENCY_ITEM_ID,
      new PurchaseWithMarket(GOLD_PACK_1200_ID, 99.99)
    );

    public int GetVersion()
    {
        return 0;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] { GOLD_CURRENCY };
    }

    public VirtualGood[] GetGoods()
    {
        // An empty array is returned, not null.
        return new VirtualGood[] {};
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        // Each call builds a new array, but the packs in it are the same shared static instances.
        return new VirtualCurrencyPack[] { GOLD_PACK_15, GOLD_PACK_50, GOLD_PACK_210, GOLD_PACK_560, GOLD_PACK_1200 };
    }

    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[] { };
    }
}
