/*
 * Builds the Apple verification body by reading the receipt file referenced in the extra data and
 * Base64-encoding its bytes next to the product ID. If the file cannot be found or read, the error
 * is logged and receiptData is left empty instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Soomla.Store;
using JsonFx.Json;

namespace NorneRel.Purchase.Soomla
{
    public class AppleVerification : AbstractSoomlaVerification
    {
        public AppleVerification(IPurchaseVerificationBatcher verifiedPurchaseBatcher) : base(verifiedPurchaseBatcher)
        {
        }

        public override string GetJSONPurchaseData(string productId, PurchasableVirtualItem purchasableVirtualItem, string payload, Dictionary<string, string> extraData)
        {
            // extraData["receipt"] holds a file URL, not the receipt contents; a missing key
            // throws KeyNotFoundException.
            string receiptUrl = extraData["receipt"];
            string receiptData = LoadReceipt(receiptUrl);

            PurchaseData purchaseData = new PurchaseData(productId, receiptData);
            return purchaseData.ToJson();
        }

        private string LoadReceipt(string receiptUrl)
        {
            receiptUrl = receiptUrl.Replace("file:///private", string.Empty);
            FileInfo file = new FileInfo(receiptUrl);

            if (!file.Exists)
            {
                Debug.LogError("Receipt Data file does not exist at path " + receiptUrl);
                return string.Empty;
            }

            try
            {
                FileStream fStream = System.IO.File.OpenRead(receiptUrl);

                if (null == fStream)
                {
                    Debug.LogError("Receipt data is null or empty");
                    return string.Empty;
                }

                BinaryReader bReader = new BinaryReader(fStream);
                // Reads the whole file in one call; the cast to int limits this to files below 2
                // GB.
                byte[] data = bReader.ReadBytes((int)fStream.Length);

                // Base64 lets the binary receipt be embedded as a JSON string.
                return Convert.ToBase64String(data); 
            } 
            catch(Exception e)
            {
                Debug.LogError("Cannot Load Receipt Data :" + e);
                return string.Empty;
            }
        }

        private class PurchaseData : IJsonSerializable
        {
            public int userItemId;
            public string receiptData;
            public string productId;

            public PurchaseData(string productId, string receiptData)
            {
                // -1 marks the user item ID for replacement by the verification batcher.
                this.userItemId = -1;
                this.productId = productId;
                this.receiptData = receiptData;
            }

            public PurchaseData(int userItemId, string productId, string receiptData)
            {
                this.userItemId = userItemId;
                this.productId = productId;
                this.receiptData = receiptData;
            }

            public string ToJson()
            {
                return JsonWriter.Serialize(this);
            }
        }
    }
}
