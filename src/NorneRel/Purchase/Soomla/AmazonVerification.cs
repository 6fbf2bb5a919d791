/*
 * Builds the Amazon verification body from the purchase token in the extra data and the Amazon
 * user ID carried inside the payload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;
using JsonFx.Json;

namespace NorneRel.Purchase.Soomla
{
    public class AmazonVerification : AbstractSoomlaVerification
    {
        public AmazonVerification(IPurchaseVerificationBatcher verifiedPurchaseBatcher) : base(verifiedPurchaseBatcher)
        {
        }

        public override string GetJSONPurchaseData(string productId, PurchasableVirtualItem purchasableVirtualItem, string payload, Dictionary<string, string> extraData)
        {
            // Throws KeyNotFoundException if the store did not supply purchaseToken.
            string purchaseToken = extraData["purchaseToken"];
			// The payload is split on "#PL#" and the second piece is taken as the user ID, e.g.
			// "abc#PL#u77" gives "u77"; a payload without the separator gives an empty ID.
			string[] payloadParts = payload.Split(new string[] { "#PL#" }, StringSplitOptions.None);
		    string amazonUserId = (payloadParts.Length > 1) ? payloadParts[1] : string.Empty;

		    // sandbox follows Debug.isDebugBuild, so development builds mark the receipt as
		    // sandbox.
		    PurchaseData purchaseData = new PurchaseData(amazonUserId, productId, purchaseToken, Debug.isDebugBuild);
            return purchaseData.ToJson();
        }

        private class PurchaseData : IJsonSerializable
        {
            public int userItemId;
            public string amazonUserId;
            public string productId;
            public string receiptId;
            public bool sandbox;

            public PurchaseData(string amazonUserId, string productId, string receiptId, bool sandbox)
            {
                // -1 is the placeholder that the verification batcher replaces with the user item
                // ID before sending.
                this.userItemId = -1;
                this.amazonUserId = amazonUserId;
                this.productId = productId;
                this.receiptId = receiptId;
                this.sandbox = sandbox;
            }

            public PurchaseData(string userId, int userItemId, string productId, string receiptId)
            {
                this.userItemId = userItemId;
                this.amazonUserId = userId;
                this.productId = productId;
                this.receiptId = receiptId;
            }

            public string ToJson()
            {
                return JsonWriter.Serialize(this);
            }
        }
    }
}
