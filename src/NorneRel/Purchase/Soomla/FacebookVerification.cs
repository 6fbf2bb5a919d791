/*
 * Hands Facebook payment verification to a purchase verification batcher and re-raises the
 * batcher's results. The constructor subscribes to VerificationComplete and VerificationFailed,
 * whose handlers forward the IAP key through VerifyComplete and VerifyFailed.
 */
using System;

namespace NorneRel.Purchase.Soomla
{
    public class FacebookVerification : IPurchaseVerifier
    {
        private IPurchaseVerificationBatcher verifiedPurchaseBatcher;

        public event Action<string> VerifyComplete;
        public event Action<string> VerifyFailed;


        public FacebookVerification(IPurchaseVerificationBatcher verifiedPurchaseBatcher)
        {
            this.verifiedPurchaseBatcher = verifiedPurchaseBatcher;
            verifiedPurchaseBatcher.VerificationComplete += HandleVerificationComplete;
            verifiedPurchaseBatcher.VerificationFailed += HandleVerificationFailed;
        }

        /// <summary>
        /// Handles the verification failed.
        /// </summary>
        /// <param name="iapKey">Iap key.</param>
        public void HandleVerificationFailed(string iapKey)
        {
            if(VerifyFailed != null)
                VerifyFailed(iapKey);
        }

        /// <summary>
        /// Handles the verification complete.
        /// </summary>
        /// <param name="iapKey">Iap key.</param>
        public void HandleVerificationComplete(string iapKey)
        {            
            if(VerifyComplete != null)
                VerifyComplete(iapKey);
        }

        public void VerifyPurchase(string productId, params object[] args)
        {
            // args must hold two strings, the request id then the signed request, which is the
            // order FacebookPurchaseSystem passes them in. Fewer arguments or other types throw
            // here.
            string purchaseID = (string)args[0];
            string signedRequest = (string)args[1];

            // Queues a PUT to PurchaseVerify whose body is {"signedRequest": ...} from
            // PurchaseData.ToJson, with the request id as the extra string argument.
            verifiedPurchaseBatcher.AddPurchaseTransaction(
                BackendURL.PurchaseVerify, 
                productId, 
                new PurchaseData(signedRequest).ToJson(), 
                IWWW2_HttpMethod.PUT, 
                new string[]{purchaseID}
            );
        }

        class PurchaseData : IJsonSerializable
        {
            public string signedRequest;
            public PurchaseData(string signedRequest)
            {
                this.signedRequest = signedRequest;
            }

            public string ToJson()
            {
                return JsonFx.Json.JsonWriter.Serialize(this);
            }
        }
    }
}
