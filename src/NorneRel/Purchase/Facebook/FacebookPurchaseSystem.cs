/*
 * Runs in-app purchases through Facebook Canvas payments. Init copies the item list and asks the
 * Graph API for the user's currency, raising InitComplete when that query returns, so
 * GetProductPrice can convert USD prices. PurchaseItem posts an order to the backend to obtain a
 * request id, then opens the payment dialog. OnPurchaseCallback reads the result, hands completed
 * payments to the verifier if one is set, and raises PurchaseComplete or PurchaseFailed.
 * currentProductId is shared across this whole chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorneRel.Account;

namespace NorneRel.Purchase.Facebook
{
    public class FacebookPurchaseSystem : IPurchaseSystem
    {
        private IAccountManager accountManager;
        private IBackendHandler backendHandler;
        private IPurchaseVerifier purchaseVerifier;
        private List<IItemData> itemDataList;
        private CurrencyInfo fbCurrency;
        /// <summary>
        /// Set by PurchaseItem and read by every later step, including OnPurchaseCallback, which
        /// clears it. A second PurchaseItem before the first finishes overwrites it.
        /// </summary>
        private string currentProductId;
        public event Action InitComplete;
        public event Action InitFailed;
        public event Action<string> PurchaseComplete;
        public event Action<string> PurchaseFailed;

        public FacebookPurchaseSystem(IAccountManager accountManager, IBackendHandler backendHandler)
        {
            this.accountManager = accountManager;
            this.backendHandler = backendHandler;
        }

        private void OnPurchaseCallback(FBResult result)
        {
            // Success needs both no Facebook error and a purchase in progress. A callback arriving
            // after currentProductId was cleared takes the failure branch and raises
            // PurchaseFailed with null.
            if(string.IsNullOrEmpty(result.Error) && !string.IsNullOrEmpty(currentProductId))
            {
                object jsonObject = JsonFx.Json.JsonReader.Deserialize(result.Text);
                // A reply containing "error_code" is treated as a failed payment without reading
                // any other fields.
                if((jsonObject as IDictionary).Contains("error_code"))
                {
                    if(PurchaseFailed != null)
                    {
                        PurchaseFailed(currentProductId);
                    }
                }
                else
                {
                    PaymentResponse paymentResponse = new PaymentResponse(jsonObject);
                    // Only status "completed" counts as success. Verification is only started
                    // here, and PurchaseComplete is raised right away without waiting for the
                    // verifier's result.
                    if(paymentResponse.status.Equals("completed"))
                    {
                        if(purchaseVerifier != null)
                            purchaseVerifier.VerifyPurchase(currentProductId, paymentResponse.request_id, paymentResponse.signed_request);
                        if(PurchaseComplete != null)
                        {
                            PurchaseComplete(currentProductId);
                        }
                    }
                    else
                    {
                        if(PurchaseFailed != null)
                        {
                            PurchaseFailed(currentProductId);
                        }
                    }
                }
            }
            else
            {
                if(PurchaseFailed != null)
                {
                    PurchaseFailed(currentProductId);
                }
            }

            currentProductId = null;
        }

        public void Init(IEnumerable<IItemData> itemDataList)
        {
            this.itemDataList = new List<IItemData>(itemDataList);

            fbCurrency = new CurrencyInfo();
            // Subscribed before fbCurrency.Init so the event is caught even if the Graph API
            // callback runs straight away. It also fires after a failed currency query, in which
            // case prices stay in USD.
            fbCurrency.InitComplete += () => {
                if(InitComplete != null)
                {
                    InitComplete();
                }
            };
            fbCurrency.Init();
        }

        public void PurchaseItem(string iapKey)
        {
            currentProductId = iapKey;
            // UserItemId must be the text of an int. Otherwise int.Parse throws here, after
            // currentProductId has already been set and before any request is sent.
            new OrderRequest(backendHandler, int.Parse(accountManager.UserItemId), currentProductId,
                (string requestId) =>
                {
                    // An empty or null request id, which OrderRequest passes on backend failure,
                    // ends the purchase with PurchaseFailed.
                    if(!string.IsNullOrEmpty(requestId))
                    {
                        string params_Request_Id = requestId;

                        var callback = new global::Facebook.FacebookDelegate(OnPurchaseCallback);
                        // Opens the payment dialog for the product URL with its pid query,
                        // quantity 1 and the backend's request id, routing the result to
                        // OnPurchaseCallback.
                        FB.Canvas.Pay (
                            BackendURL.PurchaseURL + "?pid=" + currentProductId
                            , "purchaseitem", 1, null, null, params_Request_Id, null, null, callback
                        );	
                    }
                    else
                    {
                        if(PurchaseFailed != null)
                        {
                            PurchaseFailed(currentProductId);
                        }
                    }
                });
        }

        public void SetPurchaseVerifier(IPurchaseVerifier purchaseVerifier)
        {
            this.purchaseVerifier = purchaseVerifier;
        }

        public string GetProductPrice(string iapKey)
        {
            // Takes the first item whose IAPKey matches exactly. Init must have run and the key
            // must exist, because a null match throws on DefaultPrice.
            IItemData itemData = itemDataList.Find(
                (IItemData item) => 
                { 
                    return item.IAPKey.Equals(iapKey); 
                }
            );

            return fbCurrency.GetPriceFromCurrency(itemData.DefaultPrice);
        }

        class PaymentResponse
        {
            public string payment_id;
            public string amount;
            public string currency;
            public string quantity;
            public string request_id;
            public string status;
            public string signed_request;

            public PaymentResponse() { }

            /// <summary>
            /// Expects a Dictionary&lt;string, object&gt; holding all seven keys; each value is
            /// stored as its ToString text.
            /// </summary>
            public PaymentResponse(object jsonObject)
            {
                var dict = jsonObject as Dictionary<string, object>;
                payment_id = dict["payment_id"].ToString();
                amount = dict["amount"].ToString();
                currency = dict["currency"].ToString();
                quantity = dict["quantity"].ToString();
                request_id = dict["request_id"].ToString();
                status = dict["status"].ToString();
                signed_request = dict["signed_request"].ToString();
            }
        }

        class OrderRequest : IJsonSerializable
        {
            public int userItemId;
            public string productId;
            /// <summary>
            /// The constructor sends the request at once, POSTing itself to IdentifyOrder, so the
            /// body is ToJson's serialization of userItemId and productId. It passes the reply's
            /// "requestId" to the callback, or null on failure.
            /// </summary>
            public OrderRequest(IBackendHandler backendHandler, int userItemId, string productId, Action<string> requestCallback)
            {
                this.userItemId = userItemId;
                this.productId = productId;
                backendHandler.MakeBackendRequest(
                        BackendURL.IdentifyOrder,
                        (BackendResult result) => 
                        {
                            if(result.Success)
                            {
                                var dict = JsonFx.Json.JsonReader.Deserialize(result.Body) as Dictionary<string, object>;
                                if(requestCallback != null)
                                {
                                    requestCallback(dict["requestId"].ToString());
                                }
                            }
                            else
                            {
                                if(requestCallback != null)
                                {
                                    requestCallback(null);
                                }
                            }
                        },
                        this, IWWW2_HttpMethod.POST
                    );
            }

            public string ToJson()
            {
                return JsonFx.Json.JsonWriter.Serialize(this);
            }
        }

        class CurrencyInfo
        {
            private System.Globalization.CultureInfo cultureInfo = null;

            /// <summary>
            /// Defaults used when the currency query fails: rate 1 and "USD".
            /// </summary>
            private double usd_exchange_inverse = 1d;
            private string user_currency = "USD";

            public event Action InitComplete;

            public CurrencyInfo() { }

            private void SetCurrency(object jsonObject)
            {
                var dict = (Dictionary<string, object>)jsonObject;
                var currencyDict = (Dictionary<string, object>)dict["currency"];
                usd_exchange_inverse = double.Parse(currencyDict["usd_exchange_inverse"].ToString());
                user_currency = currencyDict["user_currency"].ToString();
            }

            private System.Globalization.CultureInfo GetCultureInfoFromCurrency(string currency)
            {
                // Returns the first specific culture whose region uses the given ISO currency
                // code, or null if none matches. With null, "C" formatting falls back to the
                // current culture.
                foreach (var culture in System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures | System.Globalization.CultureTypes.InstalledWin32Cultures))
                {
                    var region = new System.Globalization.RegionInfo(culture.Name);
                    if (region.ISOCurrencySymbol.Equals(currency))
                    {
                        return culture;
                    }
                }
                return null;
            }

            public void Init()
            {
                FB.API("me/?fields=currency", global::Facebook.HttpMethod.GET, (FBResult result) => 
                    {
                        if(string.IsNullOrEmpty(result.Error))
                        {
                            object jsonObject = JsonFx.Json.JsonReader.Deserialize(result.Text);
                            SetCurrency(jsonObject);
                        }
                        else
                        {
                            UnityEngine.Debug.LogError("Currency Query Failed: " + result.Error);
                        }

                        // Runs on both success and failure, so cultureInfo always follows
                        // user_currency, whether queried or the "USD" default.
                        cultureInfo = GetCultureInfoFromCurrency(user_currency);
                        if(InitComplete != null)
                        {
                            InitComplete();
                        }
                    }
                );
            }

            public string GetPriceFromCurrency(double usdPrice)
            {
                // Multiplies the USD price by usd_exchange_inverse and formats it as currency. For
                // example, 1.99 at a rate of 0.9 gives 1.791, shown as 1.79 with the culture's
                // symbol when that culture uses two currency digits.
                return (usdPrice * usd_exchange_inverse).ToString("C", cultureInfo);
            }
        }
   }    
}
