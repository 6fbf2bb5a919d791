/*
 * Keeps the player's gold balance and ties it to an in-app purchase market and a gold sync
 * controller. InitStore loads or creates the balance, resets the previous player's gold, builds
 * the market and sync controller and subscribes to their events, then inits RewardManager and,
 * only on its success, the sync controller. SetGold, GiveGold and SpendGold change the balance,
 * save it when local data is used and raise OnGoldChanged. Purchases credit gold before the
 * caller's callback runs.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;
using Soomla;
using System.Linq;

public class GoldStore
{

  public event GoldChangeHandler OnGoldChanged;
  public event Action OnVerificationFail;

  public delegate void GoldChangeHandler(int gold);
  public delegate void BuyFinishDelegate(PurchaseResult result);
  public delegate void MarketVerifiedDelegate(int amount, string transactionId, string productId, double price);

  private GoldData goldData;

  private BuyFinishDelegate marketBuyCallback;
  private MarketVerifiedDelegate marketVerifiedCallback;
  /// <summary>
  /// When false, the balance starts as a fresh GoldData and is never written to local storage.
  /// </summary>
  private bool useLocalData = true;
  private ILocalStorage localStorage;
  private IBackendHandler backendHandler;
  private GoldSyncController goldSyncController;
  private RewardManager rewardManager;
  private IGoldMarket goldMarket;

  public bool UseLocalData
  {
    get { return useLocalData; }
    set { useLocalData = value; }
  }

  /// <summary>
  /// Read by InitStore when it creates the market, so set it first.
  /// </summary>
  public static IStoreAssets StoreAssets { get; set; }

  public GoldSyncController GoldSyncController
  {
    get { return goldSyncController; }
  }

  public RewardManager RewardManager
  {
    get { return rewardManager; }
  }

  /// <summary>
  /// Must run before other members, since the balance, market and controllers are all created here.
  /// </summary>
  public void InitStore(ILocalStorage localStorage, IBackendHandler backendHandler, Action<bool> onInitCallback, ILocalStorage persistentStoreForPreviousPlayer)
  {
    this.localStorage = localStorage;
    this.backendHandler = backendHandler;

    if (UseLocalData)
    {
      this.goldData = localStorage.LoadUserData<GoldData>(string.Empty);
    }
    else
    {
      this.goldData = new GoldData();
    }

    //Clear Gold for previous player
    if (persistentStoreForPreviousPlayer != null)
    {
      this.resetOldGold(persistentStoreForPreviousPlayer);
    }

    goldSyncController = new GoldSyncController(localStorage, backendHandler);
    goldMarket = SoomlaGoldMarket.Create(StoreAssets, goldSyncController);

    goldMarket.AddOnPurchase(this.onPurchase);
    goldMarket.AddOnPurchaseVerified(this.onVerified);
    goldMarket.OnVerifyFail += this.onVerifyFail;
    // Sync controller gold values replace the balance through SetGold rather than adding to it.
    goldSyncController.GoldUpdated += onGoldUpdated;

    rewardManager = new RewardManager(localStorage, backendHandler, this);
    // On reward failure the callback gets false and the sync controller is never initialized.
    rewardManager.Init((bool success) =>
    {
      if (!success)
      {
        onInitCallback(false);
        return;
      }
      goldSyncController.init(onInitCallback, persistentStoreForPreviousPlayer);
    }, persistentStoreForPreviousPlayer);
  }

  /// <summary>
  /// Tears down the market, then removes only the GoldUpdated subscription.
  /// </summary>
  public void Destroy()
  {
      goldMarket.Destroy();
      goldSyncController.GoldUpdated -= onGoldUpdated;
  }

  public int GetGoldLeft()
  {
    return goldData.Amount;
  }

  public void SetGold(int exactAmount) {
    goldData.Amount = exactAmount;
    saveGoldData();

    if (OnGoldChanged != null)
    {
      OnGoldChanged.Invoke(exactAmount);
    }
  }

  public void GiveGold(int amount)
  {
    goldData.Amount += amount;
    saveGoldData();

    if (OnGoldChanged != null)
    {
      OnGoldChanged.Invoke(this.goldData.Amount);
    }
  }

  public List<VirtualCurrencyPack> GetProducts(params string[] productIdToExclude)
  {
    // Sorted by gold amount ascending before exclusions are dropped, e.g. packs of 500, 100 and
    // 1200 excluding the 1200 pack give 100, 500.
    var result = goldMarket.GetVirtualCurrencyPacks().OrderBy(vc => vc.CurrencyAmount).ToList();

    if (productIdToExclude != null && productIdToExclude.Length > 0)
    {
      result = result.Where(p => !productIdToExclude.Contains(p.ItemId)).ToList();
    }

    return result;
  }

  public bool SpendGold(int amount)
  {
    // Refuses when the balance would go negative, e.g. 30 left and 50 asked returns false with
    // nothing changed; spending exactly the balance is allowed.
    if (this.goldData.Amount - amount < 0)
    {
      return false;
    }

    this.goldData.Amount -= amount;
    saveGoldData();

    if (OnGoldChanged != null)
    {
      OnGoldChanged.Invoke(this.goldData.Amount);
    }
    return true;
  }

  public List<VirtualCurrencyPack> GetVirtualCurrencyPacks()
  {
    return goldMarket.GetVirtualCurrencyPacks();
  }

  public void TakeItem(string itemId, int amount)
  {
    StoreInventory.TakeItem(itemId, amount);
  }

  /// <summary>
  /// Only one callback pair is kept, so a second BuyItem before the first finishes replaces the
  /// first's callbacks.
  /// </summary>
  public void BuyItem(string itemId, BuyFinishDelegate buyCallback = null, MarketVerifiedDelegate verifiedCallback = null)
  {
    this.marketBuyCallback = buyCallback;

    this.marketVerifiedCallback = verifiedCallback;

    goldMarket.BuyItem(itemId);
  }

  public string GetProductPrice(VirtualCurrencyPack product)
  {
    var item = GetMarketItemFromProduct(product);
    if (item == null) return string.Empty;

    return item.MarketPriceAndCurrency;
  }

  /// <summary>
  /// Looks up the market listing by the product id of the pack's market purchase type.
  /// </summary>
  public MarketItem GetMarketItemFromProduct(VirtualCurrencyPack product)
  {
    PurchaseWithMarket p = product.PurchaseType as PurchaseWithMarket;
    return GetMarketItemForProductId(p.MarketItem.ProductId);
  }

  public MarketItem GetMarketItemForProductId(string productId)
  {
    return goldMarket.GetMarketItemForProductId(productId);
  }

  private void onGoldUpdated(int gold)
  {
    SetGold(gold);
  }

  /// <summary>
  /// Sends the verified amount, order id, product id and price to the callback from the latest
  /// BuyItem; a null item is ignored.
  /// </summary>
  private void onVerified(IGoldItem goldItem)
  {
    if (goldItem != null && this.marketVerifiedCallback != null)
    {
      this.marketVerifiedCallback(goldItem.CurrencyAmount, goldItem.OrderId, goldItem.ProductId, goldItem.Price);
    }
  }

  /// <summary>
  /// The callback sees the credited balance; error and canceled results only reach the callback.
  /// </summary>
  private void onPurchase(PurchaseResult result)
  {
    if (result.status == PurchaseStatus.SUCCESS)
    {
      GiveGold(result.goldItem.CurrencyAmount);
    }

    if (marketBuyCallback != null)
    {
      marketBuyCallback(result);
    }
  }

  private void onVerifyFail()
  {
    if (OnVerificationFail != null)
    {
      OnVerificationFail();
    }
  }

  private void saveGoldData()
  {
    if (UseLocalData)
    {
      localStorage.SaveUserData(goldData);
    }
  }

  /// <summary>
  /// Loads the previous player's gold, resets it to zero through GenerateDefaultData and saves it
  /// back to that store.
  /// </summary>
  private void resetOldGold(ILocalStorage persistentStoreForPreviousPlayer)
  {
    GoldData gd = persistentStoreForPreviousPlayer.LoadUserData<GoldData>(string.Empty);
    gd.GenerateDefaultData();
    persistentStoreForPreviousPlayer.SaveUserData(gd);
  }
}
