/*
 * Verifies a purchase by product id with extra arguments and reports the outcome through events.
 */
using System;

namespace NorneRel.Purchase
{
	public interface IPurchaseVerifier
	{
		event Action<string> VerifyComplete;
		
		event Action<string> VerifyFailed;
		
		void VerifyPurchase(string productId, params object[] args);
	}
}
