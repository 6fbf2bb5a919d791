/*
 * Collects purchase verifications as backend requests once Init has set the backend handler. Each
 * one reports success or failure with a string, and BatchingComplete marks the end of a batch.
 */
using System;

namespace NorneRel.Purchase
{
	public interface IPurchaseVerificationBatcher
	{
		event Action<string> VerificationComplete;

		event Action<string> VerificationFailed;

		event Action BatchingComplete;

		void Init(IBackendHandler backendHandler);

		void AddPurchaseTransaction(string url, string productId, string verificationBody, IWWW2_HttpMethod httpMethod, string[] args = null);
	}
}
