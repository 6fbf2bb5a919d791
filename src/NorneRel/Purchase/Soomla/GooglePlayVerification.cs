/*
 * Builds the Google Play verification body from the order ID and purchase token that the store
 * reports in the purchase's extra data.
 */
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;
using JsonFx.Json;

namespace NorneRel.Purchase.Soomla
{
    public class GooglePlayVerification : AbstractSoomlaVerification
    {
        public GooglePlayVerification(IPurchaseVerificationBatcher verifiedPurchaseBatcher) : base(verifiedPurchaseBatcher)
        {
        }

        public override string GetJSONPurchaseData(string productId, PurchasableVirtualItem purchasableVirtualItem, string payload, Dictionary<string, string> extraData)
        {
            // Both keys must be present; a missing one throws KeyNotFoundException before anything
            // is queued.
            string orderId = extraData["orderId"];
            string purchaseToken = extraData["purchaseToken"];

            PurchaseData purchaseData = new PurchaseData(productId, orderId, purchaseToken);
            return purchaseData.ToJson();
        }

        private class PurchaseData : IJsonSerializable
        {
            public int userItemId;
            public string productId;
            public string orderId;
            public string purchaseToken;

            public PurchaseData(string productId, string orderId, string purchaseToken)
            {
                // -1 is replaced with the user item ID by the verification batcher before the
                // request is sent.
                this.userItemId = -1;
                this.productId = productId;
                this.orderId = orderId;
                this.purchaseToken = purchaseToken;
            }

            public PurchaseData(int userItemId, string productId, string orderId, string purchaseToken)
            {
                this.userItemId = userItemId;
                this.productId = productId;
                this.orderId = orderId;
                this.purchaseToken = purchaseToken;
            }

            public string ToJson()
            {
                return JsonWriter.Serialize(this);
            }
        }
    }
}
