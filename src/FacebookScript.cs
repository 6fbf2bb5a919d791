/*
 * Sells virtual currency packs through Facebook Canvas payments. Initialize fetches the logged-in
 * user's currency from the Graph API. SetupMarket then loads the store's currency packs, rewrites
 * their displayed prices in that currency and indexes them by product id before raising the
 * initialized listeners. BuyItem first asks the backend for a request id, then opens the Facebook
 * pay dialog. onPurchaseSuccess turns the reply into a SoomlaGoldItem, reports the purchase and
 * hands the signed request to the gold sync controller for server verification. The pack being
 * bought is held in one shared field between those steps, so only one purchase can be in flight at
 * a time.
 */
using Facebook;
using JsonFx.Json;
using Soomla.Store;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the Graph API currency block for the user. The parameterless constructor keeps the
/// defaults of 100 per unit, rate 1 and USD, which are used when the query fails.
/// </summary>
public class FacebookCurrency {
    public int currency_offset = 100; //cents per currency unit
    public double usd_exchange = 1; //how much in USD is 1 currency unit worth
    public double usd_exchange_inverse = 1; //how many USD fit in 1 currency unit
    public string user_currency = "USD";

    public FacebookCurrency() {}
    /// <summary>
    /// Expects the deserialized response to hold a "currency" object with all four keys, and a
    /// missing key throws. The numbers are parsed with the current culture.
    /// </summary>
    public FacebookCurrency(object jsonObject) {
        var fields = (Dictionary<string, object>)jsonObject;
        var currency = (Dictionary<string, object>)fields["currency"];
        this.currency_offset = int.Parse(currency["currency_offset"].ToString());
        this.usd_exchange = double.Parse (currency["usd_exchange"].ToString ());
        this.usd_exchange_inverse = double.Parse (currency["usd_exchange_inverse"].ToString ());
        this.user_currency = currency["user_currency"].ToString ();
    }
}

public class FacebookGoldMarket : IGoldMarket {
    private event Action OnInitialized;

    public event Action OnVerifyFail;

    private event Action<IGoldItem> OnPurchaseVerified;

    private event Action<PurchaseResult> OnPurchase;

    private GoldSyncController goldSyncController;

    private IStoreAssets storeAssets;

    private FacebookCurrency currency;

    /// <summary>
    /// Pack chosen by BuyItem and read back in onPurchaseSuccess once Facebook replies. It is
    /// cleared after a completed payment, and a second BuyItem before that reply replaces it.
    /// </summary>
    private VirtualCurrencyPack currPurchase;

    private List<VirtualCurrencyPack> virtualCurrencyPacks = new List<VirtualCurrencyPack>();

    /// <summary>
    /// Market items of the loaded packs, keyed by product id and rebuilt by each SetupMarket run.
    /// </summary>
    private Dictionary<string, MarketItem> marketItems = new Dictionary<string, MarketItem>();

    public static FacebookGoldMarket Create (IStoreAssets storeAssets, GoldSyncController goldSyncController) {
        var market = new FacebookGoldMarket();
        market.Initialize (GoldStore.StoreAssets, goldSyncController);
        return market;
    }

    /// <summary>
    /// Runs asynchronously. Both the success and the failure branch of the callback call
    /// SetupMarket, so on failure the market is built with the default currency values.
    /// </summary>
    private void InitCurrency() {
        FB.API ("me/?fields=currency", HttpMethod.GET, result => {
            if (string.IsNullOrEmpty(result.Error)) {
                var dict = JsonFx.Json.JsonReader.Deserialize(result.Text);
                var currency = new FacebookCurrency(dict);
                this.currency = currency;
            } else {
                this.currency = new FacebookCurrency();
                Debug.LogError("Currency Query Failed: " + result.Error);
            }
            this.SetupMarket();
        });
    }

    private void SetupMarket() {
        // Clearing first lets a repeated run rebuild both collections instead of adding duplicate
        // keys, which Dictionary.Add would reject.
        virtualCurrencyPacks.Clear ();
        marketItems.Clear ();
        virtualCurrencyPacks.AddRange(storeAssets.GetCurrencyPacks());
        var currencyCulture = GetCurrencyCultureInfo (currency.user_currency);
        foreach (var pack in virtualCurrencyPacks) {
            // Each pack must be bought through the market. Any other purchase type leaves market
            // null, and the next access throws.
            var market = pack.PurchaseType as PurchaseWithMarket;
            if (currencyCulture != null) {
                // Example: usd_exchange_inverse 0.9 and a price of 2.0 give 1.8, formatted with
                // the culture's currency format. When no culture matches, the item keeps its
                // existing price string.
                double usdLocalPrice = currency.usd_exchange_inverse * market.MarketItem.Price;
                // if user has no country set here, it will use old price
                string localPrice = usdLocalPrice.ToString ("C", currencyCulture);
                market.MarketItem.MarketPriceAndCurrency = localPrice;
            }
            marketItems.Add (market.MarketItem.ProductId, market.MarketItem);
        }
        // Listeners added after this point are not called for this run.
        if (OnInitialized != null) {
            OnInitialized ();
        }
    }

    /// <summary>
    /// Scans specific cultures and returns the first whose region currency symbol exactly equals
    /// the given string, or null when none does.
    /// </summary>
    private CultureInfo GetCurrencyCultureInfo (string currencySymbol) {
        foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures | CultureTypes.InstalledWin32Cultures)) {
            var regInfo = new RegionInfo (ci.Name);
            if (regInfo.CurrencySymbol == currencySymbol) {
                return ci;
            }
        }
        return null;
    }

    public void Initialize(IStoreAssets storeAssets, GoldSyncController goldSyncController) {
        this.storeAssets = storeAssets;
        this.goldSyncController = goldSyncController;
        // Without a Facebook login the currency query never starts. The packs then stay empty and
        // OnInitialized is not raised.
        if (FB.IsLoggedIn) {
            this.InitCurrency ();
        }
    }

    /// <summary>
    /// Posts the user and product to the backend and passes the returned requestId to callback. On
    /// a failed request the callback is not invoked, and listeners get a canceled result directly.
    /// </summary>
    private void OrderRequest (int userItemId, string productId, Action<string> callback) {
        var orderRequest = new FacebookOrderRequest(userItemId, productId);
        var url = BackendURL.IdentifyOrder;
        PPLSDK.BackendHandler.MakeBackendRequest (url, result => {
            if (result.Success) {
                var dict = JsonReader.Deserialize(result.Body) as Dictionary<string, object>;
                callback(dict["requestId"].ToString());
            } else {
                if (OnPurchase != null) {
                    OnPurchase(PurchaseResultFactory.CreateCanceled());
                }
            }
        }, orderRequest, IWWW2_HttpMethod.POST, null);
    }

    public void BuyItem(string itemId) {
        // itemId must match a loaded pack, otherwise FirstOrDefault yields null and the next line
        // throws.
        currPurchase = virtualCurrencyPacks.Where(vc => vc.ItemId == itemId).FirstOrDefault();
		var productId = (currPurchase.PurchaseType as PurchaseWithMarket).MarketItem.ProductId;
        // PPLSDK.UserItemId must hold an integer string, or Int32.Parse throws.
        OrderRequest (Int32.Parse (PPLSDK.UserItemId), productId, delegate(string requestId) {
            if (string.IsNullOrEmpty(requestId)) {
                if (OnPurchase != null) {
                    OnPurchase(PurchaseResultFactory.CreateCanceled());
                }
            } else {
                string serializedOrder = requestId;
                FacebookDelegate purchaseDelegate = new FacebookDelegate (onPurchaseSuccess);
                // The backend request id goes in Facebook's request id argument, so the payment
                // reply carries it back as request_id for fulfillment. The quantity is fixed at 1.
                FB.Canvas.Pay (BackendURL.PurchaseURL + "?pid=" + productId, "purchaseitem", 1, null, null, serializedOrder,
                               null, null, purchaseDelegate);
            }
        });

    }
    /// <summary>
    /// True when the deserialized reply carries an error_code key. The reply must be a dictionary.
    /// </summary>
    private bool CheckError (IDictionary dictionaryResult) {
        // check error_code
        return dictionaryResult.Contains("error_code");
    }
    /// <summary>
    /// A reply with an error_code, or with a status other than completed, reports a canceled
    /// purchase. An error from the call itself is only logged and raises no listener.
    /// </summary>
    private void onPurchaseSuccess (FBResult result) {
        if (string.IsNullOrEmpty (result.Error)) {
            var dict = JsonReader.Deserialize (result.Text);
            if (CheckError(dict as IDictionary)) {
                if (OnPurchase != null) {
                    OnPurchase(PurchaseResultFactory.CreateCanceled());
                }
                return;
            }
            var fields = new FacebookPaymentResponse (dict);
            if (Debug.isDebugBuild) {
                Debug.Log ("Facebook Payment Response: " + result.Text);
            }
            if (fields.status == "completed") {
                var market = currPurchase.PurchaseType as PurchaseWithMarket;
                var marketItem = market.MarketItem;
                // OrderId takes Facebook's payment_id, and Price is the market item's base price,
                // not the localized string.
                var goldItem = new SoomlaGoldItem (currPurchase.CurrencyAmount, marketItem.ProductId, fields.payment_id, marketItem.Price);
                
                // Verified listeners fire only when the sync controller reports success. A failed
                // verification raises nothing here.
                Action<bool> checkVerification = delegate(bool success) {
                    if (OnPurchaseVerified != null && success) {
                        OnPurchaseVerified (goldItem);
                    }
                };
                // Success is reported before server verification, so these listeners cannot assume
                // the purchase is verified.
                if (OnPurchase != null) {
                    OnPurchase(PurchaseResultFactory.CreateSuccess(goldItem));
                }
                // Cleared before fulfillment, because goldItem already holds what verification
                // needs.
                currPurchase = null;

                FullfillOrder (fields.request_id, fields.signed_request, checkVerification);
            } else {
                if (OnPurchase != null) {
                    OnPurchase(PurchaseResultFactory.CreateCanceled());
                }
            }
        } else {
            Debug.LogError (result.Error);
        }
    }

    private void FullfillOrder (string requestId, string signedRequest, Action<bool> onVerify) {
        goldSyncController.reportFacebookPurchase (requestId, signedRequest, onVerify);
    }

    public void AddOnInitialized (Action func) {
        this.OnInitialized += func;
    }
    public void RemoveOnInitialized (Action func) {
        this.OnInitialized -= func;
    }
    public void AddOnPurchase (Action<PurchaseResult> func) {
        this.OnPurchase += func;
    }
    public void RemoveOnPurchase (Action<PurchaseResult> func) {
        this.OnPurchase -= func;
    }
    public void AddOnPurchaseVerified (Action<IGoldItem> func) {
        this.OnPurchaseVerified += func;
    }
    public void RemoveOnPurchaseVerified (Action<IGoldItem> func) {
        this.OnPurchaseVerified -= func;
    }

    public MarketItem GetMarketItemForProductId (string productId) {
        if (this.marketItems.ContainsKey (productId)) {
            return this.marketItems [productId];
        }
        return null;
    }

    public List<VirtualCurrencyPack> GetVirtualCurrencyPacks () {
        return this.virtualCurrencyPacks;
    }

    /// <summary>
    /// Drops only the purchase and initialization listeners. Verified listeners remain.
    /// </summary>
    public void Destroy () {
        this.OnPurchase = null;
        this.OnInitialized = null;
    }
}

/// <summary>
/// Serialized to JSON as the body of the backend order request.
/// </summary>
public class FacebookOrderRequest : IJsonSerializable {
    public int userItemId;
    public string productId;
    public FacebookOrderRequest (int userItemId, string productId) {
        this.userItemId = userItemId;
        this.productId = productId;
    }
    public string ToJson () {
        return JsonWriter.Serialize (this);
    }
}

public class FacebookPaymentResponse {
    public string payment_id;
    public string amount;
    public string currency;
    public string quantity;
    public string request_id;
    public string status;
    public string signed_request; 

    public FacebookPaymentResponse () {}
    /// <summary>
    /// All seven keys must be present, because a missing key throws.
    /// </summary>
    public FacebookPaymentResponse (object jsonObject) {
        var obj = jsonObject as Dictionary<string,object>;
        this.payment_id = obj["payment_id"].ToString ();
        this.amount = obj["amount"].ToString ();
        this.currency = obj["currency"].ToString ();
        this.quantity = obj["quantity"].ToString ();
        this.request_id = obj["request_id"].ToString ();
        this.status = obj["status"].ToString ();
        this.signed_request = obj["signed_request"].ToString ();
    }
}
/// <summary>
/// Immutable record of a bought pack, passed to the purchase and verified listeners.
/// </summary>
public class SoomlaGoldItem : IGoldItem {
    public SoomlaGoldItem(int currencyAmount, string productId, string orderId, double price) {
        Price = price;
        ProductId = productId;
        OrderId = orderId;
        CurrencyAmount = currencyAmount;
    }

    public int CurrencyAmount { get; private set; }

    public string ProductId { get; private set; }

    public string OrderId { get; private set; }

    public double Price{ get; private set; }
}
