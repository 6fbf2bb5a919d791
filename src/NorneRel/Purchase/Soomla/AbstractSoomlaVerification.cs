/*
 * Shared base for store-specific purchase verifiers: it turns a completed store purchase into a
 * JSON verification body and queues it on the verification batcher. Subclasses supply only
 * GetJSONPurchaseData. The batcher's completion and failure events are passed on as VerifyComplete
 * and VerifyFailed with the product ID.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;

namespace NorneRel.Purchase.Soomla
{
    public abstract class AbstractSoomlaVerification : IPurchaseVerifier
    {
        public event Action<string> VerifyComplete;
        public event Action<string> VerifyFailed;
        private IPurchaseVerificationBatcher verifiedPurchaseBatcher;

        public AbstractSoomlaVerification(IPurchaseVerificationBatcher verifiedPurchaseBatcher)
        {
            this.verifiedPurchaseBatcher = verifiedPurchaseBatcher;
            verifiedPurchaseBatcher.VerificationComplete += HandleVerificationComplete;
            verifiedPurchaseBatcher.VerificationFailed += HandleVerificationFailed;
        }
        
        private void HandleVerificationFailed(string iapKey)
        {
            if (VerifyFailed != null)
            {
                VerifyFailed(iapKey);
            }
        }

        private void HandleVerificationComplete(string iapKey)
        {
            if (VerifyComplete != null)
            {
                VerifyComplete(iapKey);
            }
        }
        
        /// <summary>
        /// args must be, in order, the purchased virtual item, the payload string and the
        /// extra-data dictionary, matching how SoomlaPurchaseSystem packs them; a non-string
        /// payload throws InvalidCastException.
        /// </summary>
        public void VerifyPurchase(string productId, params object[] args)
        {
            PurchasableVirtualItem purchasableVirtualItem = args[0] as PurchasableVirtualItem;
			string payload = (string) args[1];
			Dictionary<string, string> extraData = args[2] as Dictionary<string, string>;

            // Every verification goes to BackendURL.PurchaseVerify as a POST with no format args.
            verifiedPurchaseBatcher.AddPurchaseTransaction(BackendURL.PurchaseVerify, productId, GetJSONPurchaseData(productId, purchasableVirtualItem, payload, extraData), IWWW2_HttpMethod.POST);
        }

        public abstract string GetJSONPurchaseData(string productId, PurchasableVirtualItem purchasableVirtualItem, string payload, Dictionary<string, string> extraData);
    }
}
