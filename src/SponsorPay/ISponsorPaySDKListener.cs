namespace SponsorPay
{	
	/// <summary>
	/// Handles error that occur for sure during API methods. The error object will 
	/// provide an error message to describe the error and an error code. The code from
	/// the error may be sent to SponsorPay support to get assistance with troubleshooting.
	/// </summary>
	public delegate void ErrorHandler(RequestError error);

	/// <summary>
	/// Informs whether new Offers are available or not.
	///	It tells you whether any new offers are available, indicating that you should refresh your application.
	/// </summary>
	public delegate void BrandEngageRequestResponseReceivedHandler(bool offersAvailable);

	/// <summary>
	/// Informs if the Brand Engage offers are available to be presented.
	/// </summary>
	public delegate void BrandEngageRequestErrorReceivedHandler(string message);

	/// <summary>
	/// Informs closure reasons of Brand Engage Offers.
	/// Events occur when supported actions are triggered. They may invite you to
	/// show a BE offer. The supported events you can provide are defined on the management 
	/// console.
	/// </summary>
	public delegate void BrandEngageResultHandler(string message);

	/// <summary>
	/// Informs sessions details from Offer Wall (onOpenRequestResult)
	/// Informs actions preformed on Offerwall (onChangeStateRequestResult)
	/// Informs amount of coins to be converted (onPutCoinsRequestResult)
	/// </summary>
	public delegate void OfferWallResultHandler(string message);

	/// <summary>
	/// Informs of Exceptions from the SponsorPay SDK.
	/// </summary>
	public delegate void NativeExceptionHandler(string message);

	/// <summary>
	/// Informs whether new offers are available or not.
	///	It tells you whether any new offers are available, indicating that you should refresh your application.
	/// </summary>
	public delegate void InterstitialRequestResponseReceivedHandler(bool offersAvailable);

	/// <summary>
	/// Informs if the available Interstital offers are available to be presented.
	/// </summary>
	public delegate void InterstitialRequestErrorReceivedHandler(string message);

	/// <summary>
	/// Informs closure reasons of Interstital Offers.
	/// Events occur when supported actions are triggered. They may invite you to
	/// show a Interstital offer. The supported events you can provide are defined on the management 
	/// console.
	/// </summary>
	public delegate void InterstitialStatusCloseHandler(string closeReason);

	/// <summary>
	/// Informs of Interstitials SDK errors
	/// Example:	SDK is not initialized
	/// </summary>
	public delegate void InterstitialStatusErrorHandler(string message);

	/// <summary>
	/// Returns information on the ammount of coins awarded to the user.
	/// Sent when the SDK receives information that the user has earned more virtual currency in the app.
	/// </summary>
	public delegate void SuccessfulCurrencyResponseReceivedHandler(SuccessfulCurrencyResponse response);

	/// <summary>
	/// Returns information on the ammount of coins awarded to the user.
	/// Sent when the SDK receives information that the user has earned more virtual currency in the app.
	/// </summary>
	public delegate void DeltaOfCoinsResponseReceivedHandler(double deltaOfCoins, string transactionId);

}
