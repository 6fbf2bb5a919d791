/*
 * Store catalog asset for the Soomla store: one gold currency plus gold packs whose quantity,
 * price and product id depend on a scheduled pricing category. In play mode, enabling it builds
 * the pack list for store index 1, loads the one-time offers already bought from PlayerPrefs, and
 * records the active scheduled category. Category 0 is the default; a later category applies when
 * enabled for the pack and the synced server date falls in its day and month range.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Soomla.Store;

public class StoreAssetsData : ScriptableObject, IStoreAssets
{

  public const string GOLD_CURRENCY_ITEM_ID = "currency_gold";
  private List<string> boughtItems;

  #region Initialization

  public enum StoreType { AppleStore, GooglePlay, AmazonStore };

  private static StoreAssetsData inst = null;

  /// <summary>
  /// Loads the asset named StoreAssetsData from a Resources folder and caches it; while nothing is
  /// found the result stays null and later calls try again.
  /// </summary>
  public static StoreAssetsData GetInstance()
  {
    if (inst == null)
    {
      inst = Resources.Load<StoreAssetsData>("StoreAssetsData");
    }

    return inst;
  }
  #endregion

  #region Update Price

  /// <summary>
  /// Each call increments the stored counter and saves it, so successive calls return 1, 2, 3 and
  /// so on across sessions.
  /// </summary>
  public int GetVersion()
  {
    int retVal = PlayerPrefs.GetInt("StoreAssetVersion", 0);
    retVal++;
    PlayerPrefs.SetInt("StoreAssetVersion", retVal);
    PlayerPrefs.Save();
    return retVal;
  }

  public VirtualCurrency[] GetCurrencies()
  {
    return virtualCurrencies;
  }

  public VirtualGood[] GetGoods()
  {
    return virtualGoods;
  }

  public VirtualCurrencyPack[] GetCurrencyPacks()
  {
    return virtualCurrencyPacks;
  }

  public VirtualCategory[] GetCategories()
  {
    return virtualCategories;
  }
  #endregion

  #region Currency Declaration

  public static VirtualCurrency GOLD_CURRENCY = new VirtualCurrency("Gold", "", StoreAssetsData.GOLD_CURRENCY_ITEM_ID);

  private VirtualCurrency[] virtualCurrencies =
  {
    GOLD_CURRENCY
  };
  #endregion

  #region Scheduled Pricing

  [Serializable]
  public class PriceCategoryData
  {
    public string name;
    public bool enabled = true;
    /// <summary>
    /// Months and days are zero-based; IsScheduled adds one to each.
    /// </summary>
    public int fromDay;
    public int fromMonth;
    public int toDay;
    public int toMonth;

    //returns true if scheduled today
    public bool IsScheduled()
    {
      // The day is clamped to the month's length, e.g. fromMonth 1 and fromDay 30 give February 28
      // in a non-leap year.
      DateTime fromDateTime = new DateTime(DateTime.Now.Year, this.fromMonth + 1, Mathf.Min(this.fromDay + 1, DateTime.DaysInMonth(DateTime.Now.Year, this.fromMonth + 1)));
      // A range ending before it starts ends next year, e.g. December 20 to January 5 ends in
      // January of the following year.
      int toYear = this.fromMonth > this.toMonth || (this.fromMonth == this.toMonth && this.fromDay > this.toDay)
        ? DateTime.Now.Year + 1 : DateTime.Now.Year;
      DateTime toDateTime = new DateTime(toYear, this.toMonth + 1, Mathf.Min(this.toDay + 1, DateTime.DaysInMonth(toYear, this.toMonth + 1)));

      DateTime now = DateTimeUtil.Inst.ServerDate;
      // False until the server time has been synced.
      return DateTimeUtil.Inst.Synced && now >= fromDateTime && now <= toDateTime;
    }
  }

  /// <summary>
  /// Entry 0 must stay the default category; the loops below skip it when looking for a schedule.
  /// </summary>
  [HideInInspector]
  [SerializeField]
  private PriceCategoryData[] priceCategories = new PriceCategoryData[] { new PriceCategoryData() { name = "default", enabled = true } };

  public string CurrentScheduledPricingCategory { get; private set; }

  #endregion

  VirtualGood[] virtualGoods = new VirtualGood[] { };
  VirtualCurrencyPack[] virtualCurrencyPacks = new VirtualCurrencyPack[] { };
  [SerializeField]
  [HideInInspector]
  private CurrencyPackData[] currencyPackData = new CurrencyPackData[] { };

  /// <summary>
  /// enabled, quantity and price are indexed by category, and iapId by store then category.
  /// </summary>
  [Serializable]
  public class CurrencyPackData
  {
    public string name;
    public string description;
    public string itemId;
    public bool oneTimeOffer;
    public bool[] enabled;
    public int[] quantity;
    public StoreIAPIds[] iapId;
    public float[] price;

    [Serializable]
    public class StoreIAPIds
    {
      public string[] ids;
    }
  }


  VirtualCategory[] virtualCategories = new VirtualCategory[] { };


  /// <summary>
  /// Skipped outside play mode, so editing the asset neither builds packs nor reads PlayerPrefs.
  /// </summary>
  void OnEnable()
  {
    if (!Application.isPlaying) return;

    InitCurrencyPacks(1);

    LoadOneTimeOfferList();

    GetScheduledPack();
  }

  /// <summary>
  /// Each pack takes the first enabled, scheduled category from index 1 up, else category 0 if
  /// enabled, else is left out; e.g. with categories 1 and 2 both active a pack uses 1.
  /// </summary>
  private void InitCurrencyPacks(int storeIndex)
  {
    // Init all currency packs
    List<VirtualCurrencyPack> packs = new List<VirtualCurrencyPack>();
    for (int i = 0; i < currencyPackData.Length; i++)
    {
      // first, scan whether scheduled category should be used
      bool canUseScheduledCategory = false;
      for (int j = 1; j < priceCategories.Length; j++) //start from 1, since 0 is default category
      {
        if (currencyPackData[i].enabled[j] && priceCategories[j].enabled && priceCategories[j].IsScheduled())
        {
          packs.Add(new VirtualCurrencyPack(currencyPackData[i].name, currencyPackData[i].description, currencyPackData[i].itemId, currencyPackData[i].quantity[j], GOLD_CURRENCY_ITEM_ID,
                                            new PurchaseWithMarket(currencyPackData[i].iapId[storeIndex].ids[j], (double)currencyPackData[i].price[j])));
          canUseScheduledCategory = true;
          break;
        }
      }

      // if no scheduled category can be used, fall back to default
      if (!canUseScheduledCategory && currencyPackData[i].enabled[0])
      {
        packs.Add(new VirtualCurrencyPack(currencyPackData[i].name, currencyPackData[i].description, currencyPackData[i].itemId, currencyPackData[i].quantity[0], GOLD_CURRENCY_ITEM_ID,
                                          new PurchaseWithMarket(currencyPackData[i].iapId[storeIndex].ids[0], (double)currencyPackData[i].price[0])));
      }
    }
    virtualCurrencyPacks = packs.ToArray();
  }

  /// <summary>
  /// Picks the first category scheduled by date alone, without its enabled flag, unlike
  /// InitCurrencyPacks.
  /// </summary>
  private void GetScheduledPack()
  {
    CurrentScheduledPricingCategory = "default";

    for (int i = 1; i < priceCategories.Length; i++) //start from 1, since 0 is "default" category
    {
      if (priceCategories[i].IsScheduled())
      {
        CurrentScheduledPricingCategory = priceCategories[i].name;
        break;
      }
    }
  }

  /// <summary>
  /// The first pack with this item id decides; unknown ids are not one-time offers.
  /// </summary>
  public bool IsOneTimeOffer(string itemId)
  {
    for (int i = 0; i < currencyPackData.Length; i++)
    {
      if (currencyPackData[i].itemId.Equals(itemId))
      {
        return currencyPackData[i].oneTimeOffer;
      }
    }
    return false;
  }

  public bool IsOneTimeAlreadyBought(string itemId)
  {
    // Needs LoadOneTimeOfferList to have run, which OnEnable does in play mode.
    return (boughtItems.LastIndexOf(itemId) >= 0);
  }

  private void LoadOneTimeOfferList()
  {
    string boughtDataString = PlayerPrefs.GetString("OneTimeOfferData", string.Empty);
    // Stored as item ids joined by semicolons, the format SaveOneTimeOffer writes.
    boughtItems = new List<string>(boughtDataString.Split(";".ToCharArray()));
  }

  /// <summary>
  /// Adds and saves only unseen ids, so buying twice stores one entry.
  /// </summary>
  public void SaveOneTimeOffer(string itemId)
  {
    if (!IsOneTimeAlreadyBought(itemId))
    {
      boughtItems.Add(itemId);
      PlayerPrefs.SetString("OneTimeOfferData", string.Join(";", boughtItems.ToArray()));
      PlayerPrefs.Save();
    }
  }

  /// <summary>
  /// Covers every store and category, not just active ones; the first pack listing a product id
  /// keeps its name.
  /// </summary>
  public Dictionary<string, string> GetProductIdAndName()
  {
    Dictionary<string, string> productIdNameDic = new Dictionary<string, string>();

    for (int i = 0; i < currencyPackData.Length; i++)
    {
      for (int j = 0; j < currencyPackData[i].iapId.Length; j++)
      {
        for (int k = 0; k < priceCategories.Length; k++)
        {
          string productId = currencyPackData[i].iapId[j].ids[k];
          if (!productIdNameDic.ContainsKey(productId))
          {
            productIdNameDic.Add(productId, currencyPackData[i].name);
          }
        }
      }
    }

    return productIdNameDic;
  }

  /// <summary>
  /// The price comes from the category index alone, shared across stores; for a repeated product id
  /// the first price found is kept.
  /// </summary>
  public Dictionary<string, float> GetProductIdAndPrice()
  {
    Dictionary<string, float> productIdNameDic = new Dictionary<string, float>();

    for (int i = 0; i < currencyPackData.Length; i++)
    {
      for (int j = 0; j < currencyPackData[i].iapId.Length; j++)
      {
        for (int k = 0; k < priceCategories.Length; k++)
        {
          string productId = currencyPackData[i].iapId[j].ids[k];
          if (!productIdNameDic.ContainsKey(productId))
          {
            productIdNameDic.Add(productId, currencyPackData[i].price[k]);
          }
        }
      }
    }

    return productIdNameDic;
  }
}
