/*
 * Sends a purchase JSON body to the verification endpoint and reports two flags: whether the
 * request succeeded and whether the server marked the purchase valid. Construct it, then call
 * saveToServer; the answer comes back through backendCallback.
 */
using System;
using JsonFx.Json;

internal class PurchaseTransactionSaver
{
	private readonly string json;
	private readonly Action<bool, bool> callback;
    private IBackendHandler backendHandler;
	private string ServerCallURL;
	private IWWW2_HttpMethod httpMethod;
	private string[] args;

    public PurchaseTransactionSaver(IBackendHandler backendHandler, string json, Action<bool, bool> callback, IWWW2_HttpMethod httpMethod, params string[] args)
	{
        this.backendHandler = backendHandler;
		// Every "-1" in the text is replaced with the user item id, so {"user":-1} becomes
		// {"user":42} for id 42.
		this.json = json.Replace("-1", backendHandler.GetUserItemID());
		this.callback = callback;
		this.httpMethod = httpMethod;
		this.args = args;
		// Passing null explicitly to params leaves args null; the empty array keeps String.Format
		// working.
		if (this.args == null) 	
		{
			this.args = new string[]{};
		}
		ServerCallURL = BackendURL.PurchaseVerify;
	}
		
	public void saveToServer()
	{
        backendHandler.MakeBackendRequest(String.Format (ServerCallURL, args), backendCallback, json, httpMethod);
	}

	private void backendCallback(BackendResult result)
	{
		bool success = result.Success;
		// valid stays false when the request fails, so a failed call never reports a valid
		// purchase.
		bool valid = false;
		if (success) {
			PurchaseVerificationResponse response = JsonReader.Deserialize<PurchaseVerificationResponse> (result.Body);
			valid = response.valid;
		}
		callback(success, valid);
	}
}
