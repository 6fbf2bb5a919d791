/*
 * Forwards Chartboost SDK events to game code that has registered for them. OnEnable subscribes
 * private handlers to the SDK's static events, and OnDisable removes the same set and clears every
 * stored callback. Game code registers one delegate per event kind through the Setup methods. When
 * an event fires, the handler logs it and, if a delegate is stored for that kind, passes it the ad
 * location. ShowAds starts an interstitial; its outcome comes back only through these handlers,
 * and IsShowingImpression asks the SDK whether any ad is on screen.
 */
using UnityEngine;

public class ChartBoostController : MonoBehaviour 
{
	/// <summary>
	/// These delegate types all take one CBLocation, but each is a separate type. A delegate
	/// instance made for one Setup method cannot be passed to another without wrapping, though a
	/// plain method group converts to any of them.
	/// </summary>
	public delegate void CloseAdDelegate(ChartboostSDK.CBLocation location);
	public delegate void CloseVideoAdDelegate(ChartboostSDK.CBLocation location);
	public delegate void CacheVideoAdDelegate(ChartboostSDK.CBLocation location);
	public delegate void DismissVideoAdDelegate(ChartboostSDK.CBLocation location);
	public delegate void CompleteVideoAdDelegate(ChartboostSDK.CBLocation location);

	public delegate void DisplayInterstitialDelegate(ChartboostSDK.CBLocation location);
	public delegate void ClosemoreAppDelegate(ChartboostSDK.CBLocation location);
	public delegate void CacheMoreAppDelegate(ChartboostSDK.CBLocation location);

	public delegate void DisplayMoreAppsDelegate(ChartboostSDK.CBLocation location);
	public delegate void DisplayRewardedVideoDelegate(ChartboostSDK.CBLocation location);

	public delegate void ClickInterstitialDelegate(ChartboostSDK.CBLocation location);
	public delegate void ClickMoreAppsDelegate(ChartboostSDK.CBLocation location);
	public delegate void ClickRewardedVideoDelegate(ChartboostSDK.CBLocation location);

	/// <summary>
	/// Each slot holds at most one delegate. A Setup call replaces the previous one rather than
	/// adding to it, and a null slot means the matching SDK event is only logged.
	/// </summary>
	private CloseAdDelegate callAdCallback;
	private CacheMoreAppDelegate cacheMoreAppCallback; 
	private ClosemoreAppDelegate closeMoreAppCallback;
	private CloseVideoAdDelegate closeVideoAdCallback;
	private CacheVideoAdDelegate cacheVideoAdCallback;
	private DismissVideoAdDelegate dismissVideoAdCallback;
	private CompleteVideoAdDelegate completeVideoAdCallback;

	private DisplayInterstitialDelegate displayInterstitialCallback;
	private DisplayMoreAppsDelegate displayMoreAppsCallback;
	private DisplayRewardedVideoDelegate displayRewardedVideoCallback;

	private ClickInterstitialDelegate clickInterstitialCallback;
	private ClickMoreAppsDelegate clickMoreAppsCallback;
	private ClickRewardedVideoDelegate clickRewardedVideoCallback;


	/// <summary>
	/// Both are protected virtual so a subclass can return its own values by overriding them.
	/// </summary>
	protected virtual string AppID { get { return "YOUR_CHARTBOOST_APP_ID"; } }
	protected virtual string AppSignature { get { return "YOUR_CHARTBOOST_APP_SIGNATURE"; } }

	/// <summary>
	/// Subscriptions go to static SDK events, so they outlive this component unless removed;
	/// OnDisable undoes each one. Because Unity pairs OnEnable and OnDisable, toggling the
	/// component does not stack duplicate handlers on one instance. Several live instances would
	/// each receive every event.
	/// </summary>
	void OnEnable()
	{
		//Show interstitial
		ChartboostSDK.Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		ChartboostSDK.Chartboost.didDismissInterstitial += didDismissInterstitial;
		ChartboostSDK.Chartboost.didCloseInterstitial += didCloseInterstitial;
		ChartboostSDK.Chartboost.didClickInterstitial += didClickInterstitial;
		ChartboostSDK.Chartboost.didCacheInterstitial += didCacheInterstitial;
		ChartboostSDK.Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		ChartboostSDK.Chartboost.didDisplayInterstitial += didDisplayInterstitial;

		//More game
		ChartboostSDK.Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
		ChartboostSDK.Chartboost.didDismissMoreApps += didDismissMoreApps;
		ChartboostSDK.Chartboost.didCloseMoreApps += didCloseMoreApps;
		ChartboostSDK.Chartboost.didClickMoreApps += didClickMoreApps;
		ChartboostSDK.Chartboost.didCacheMoreApps += didCacheMoreApps;
		ChartboostSDK.Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
		ChartboostSDK.Chartboost.didDisplayMoreApps += didDisplayMoreApps;

		//Rewarded video
		ChartboostSDK.Chartboost.didFailToRecordClick += didFailToRecordClick;
		ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		ChartboostSDK.Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		ChartboostSDK.Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		ChartboostSDK.Chartboost.didClickRewardedVideo += didClickRewardedVideo;
		ChartboostSDK.Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		ChartboostSDK.Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
		ChartboostSDK.Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		ChartboostSDK.Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;

		//Inplay
		ChartboostSDK.Chartboost.didCacheInPlay += didCacheInPlay;
		ChartboostSDK.Chartboost.didFailToLoadInPlay += didFailToLoadInPlay;

		//Analytics
		ChartboostSDK.Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
	}
		
	void OnDisable()
	{
		// Logged as a warning, so a disable shows up even when ordinary Log output is filtered
		// out.
		Debug.LogWarning("ChartBoostController:Disable: ");
		//Show interstitial
		ChartboostSDK.Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		ChartboostSDK.Chartboost.didDismissInterstitial -= didDismissInterstitial;
		ChartboostSDK.Chartboost.didCloseInterstitial -= didCloseInterstitial;
		ChartboostSDK.Chartboost.didClickInterstitial -= didClickInterstitial;
		ChartboostSDK.Chartboost.didCacheInterstitial -= didCacheInterstitial;
		ChartboostSDK.Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial; 
		ChartboostSDK.Chartboost.didDisplayInterstitial -= didDisplayInterstitial;

		//More game
		ChartboostSDK.Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
		ChartboostSDK.Chartboost.didDismissMoreApps -= didDismissMoreApps;
		ChartboostSDK.Chartboost.didCloseMoreApps -= didCloseMoreApps;
		ChartboostSDK.Chartboost.didClickMoreApps -= didClickMoreApps;
		ChartboostSDK.Chartboost.didCacheMoreApps -= didCacheMoreApps;
		ChartboostSDK.Chartboost.shouldDisplayMoreApps -= shouldDisplayMoreApps;
		ChartboostSDK.Chartboost.didDisplayMoreApps -= didDisplayMoreApps;

		//Rewarded video
		ChartboostSDK.Chartboost.didFailToRecordClick -= didFailToRecordClick;
		ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
		ChartboostSDK.Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
		ChartboostSDK.Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
		ChartboostSDK.Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
		ChartboostSDK.Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		ChartboostSDK.Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
		ChartboostSDK.Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		ChartboostSDK.Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;

		//Inplay
		ChartboostSDK.Chartboost.didCacheInPlay -= didCacheInPlay;
		ChartboostSDK.Chartboost.didFailToLoadInPlay -= didFailToLoadInPlay;

		//Analytics
		ChartboostSDK.Chartboost.didPauseClickForConfirmation -= didPauseClickForConfirmation;

		// Stored callbacks are cleared as well. After re-enabling, the game must call the Setup
		// methods again or events will only be logged.
		UnbindAllCallBack();
	}

	/// <summary>
	/// Setups the close ad call back.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetupCloseAdCallBack(CloseAdDelegate callback)
	{
		// The name is generic, but didCloseInterstitial is the only handler that reads this slot;
		// rewarded video and More Apps closes use their own slots.
		callAdCallback = callback;
	}

	/// <summary>
	/// Setups the cache more app call back.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetupCacheMoreAppCallBack(CacheMoreAppDelegate callback)
	{
		cacheMoreAppCallback = callback;
	}

	/// <summary>
	/// Setups the close more app call back.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetupCloseMoreAppCallBack(ClosemoreAppDelegate callback)
	{
		closeMoreAppCallback = callback;
	}

	public void SetupCloseVideoCallBack(CloseVideoAdDelegate callback)
	{
		// Passing null through any of these setters clears that slot, the same as
		// UnbindAllCallBack does for all of them.
		closeVideoAdCallback = callback;
	}

	public void SetupCacheVideoCallBack(CacheVideoAdDelegate callback)
	{
		cacheVideoAdCallback = callback;
	}

	public void SetupDismissVideoCallBack(DismissVideoAdDelegate callback)
	{
		dismissVideoAdCallback = callback;
	}

	public void SetupCompleteVideoCallBack(CompleteVideoAdDelegate callback)
	{
		completeVideoAdCallback = callback;
	}

	public void SetupClickInterstitialCallBack(ClickInterstitialDelegate callback)
	{ 
		clickInterstitialCallback = callback;
	}

	public void SetupClickMoreAppsCallBack(ClickMoreAppsDelegate callback)
	{
		clickMoreAppsCallback = callback;
	}

	public void SetupClickRewardedVideoCallBack(ClickRewardedVideoDelegate callback)
	{
		clickRewardedVideoCallback = callback;
	}

	public void SetupDisplayInterstitialCallBack(DisplayInterstitialDelegate callback)
	{
		displayInterstitialCallback = callback;
	}

	public void SetupDisplayMoreAppsCallBack(DisplayMoreAppsDelegate callback)
	{
		displayMoreAppsCallback = callback;
	}

	public void SetupDisplayRewardedVideoCallBack(DisplayRewardedVideoDelegate callback)
	{
		displayRewardedVideoCallback = callback;
	}

	/// <summary>
	/// Unbinds all call back.
	/// </summary>
	public void UnbindAllCallBack()
	{
		// All thirteen slots are reset; the SDK subscriptions themselves are untouched, so
		// handlers keep logging.
		callAdCallback = null;
		cacheMoreAppCallback = null; 
		closeMoreAppCallback = null;
		closeVideoAdCallback = null;
		cacheVideoAdCallback = null;
		dismissVideoAdCallback = null;
		completeVideoAdCallback = null;
		clickInterstitialCallback = null;
		clickMoreAppsCallback = null;
		clickRewardedVideoCallback = null;

		displayInterstitialCallback = null;
		displayMoreAppsCallback = null;
		displayRewardedVideoCallback = null;

	}

	public bool IsShowingImpression
	{
		get
		{
			// Queried from the SDK on each read and not cached, so the value reflects the current
			// moment.
			return ChartboostSDK.Chartboost.isImpressionVisible();
		}
	}

	/// <summary>
	/// Pass cbLocation to show ads
	/// </summary>
	/// <param name="cbLocation">Cb location.</param>
	public void ShowAds(ChartboostSDK.CBLocation cbLocation)
	{
		// Only the interstitial kind is shown here; no method in this class asks the SDK to show
		// More Apps or a rewarded video. The call returns nothing; results arrive later through
		// the interstitial handlers below, such as the display, close or load-failure events.
		ChartboostSDK.Chartboost.showInterstitial(cbLocation);
	}

	//Event of interstitial delegates
	void didFailToLoadInterstitial(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
	{
		// Load failures reach no callback, so game code waiting on a close or display callback
		// gets no signal that the ad will not appear.
		Debug.Log(string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
	}

	void didDismissInterstitial(ChartboostSDK.CBLocation location)
	{
		// Dismiss is only logged for interstitials, so game code that needs to react to the ad
		// going away should register the close callback.
		Debug.Log("didDismissInterstitial: " + location);
	}

	void didCloseInterstitial(ChartboostSDK.CBLocation location)
	{
		Debug.Log("didCloseInterstitial: " + location);

		// The null check keeps a close with no registered listener from throwing.
		if (callAdCallback != null)
		{
			callAdCallback.Invoke(location);
		}
	}

	void didClickInterstitial(ChartboostSDK.CBLocation location)
	{
		Debug.Log("didClickInterstitial: " + location);
		if (clickInterstitialCallback != null)
		{
			clickInterstitialCallback.Invoke(location);
		}
	}

	/// <summary>
	/// No cache callback exists for interstitials, so game code cannot learn from this class when
	/// one is ready.
	/// </summary>
	void didCacheInterstitial(ChartboostSDK.CBLocation location)
	{
		Debug.Log("didCacheInterstitial: " + location);
	}

	bool shouldDisplayInterstitial(ChartboostSDK.CBLocation location)
	{
		Debug.Log("shouldDisplayInterstitial: " + location);
		// Answers yes for every location, so display is never vetoed here; a per-location rule
		// would go in this return.
		return true;
	}

	void didDisplayInterstitial(ChartboostSDK.CBLocation location)
	{
		Debug.Log("didDisplayInterstitial: " + location);
		if (displayInterstitialCallback != null)
		{
			displayInterstitialCallback.Invoke(location);
		}
	}

	/////////////Event of MoreApp delegates///////////////
	void didFailToLoadMoreApps(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
	{
		// As with interstitials, a More Apps load failure only produces a log line.
		Debug.Log(string.Format("didFailToLoadMoreApps: {0} at location: {1}", error, location));
	}

	void didDismissMoreApps(ChartboostSDK.CBLocation location)
	{
		Debug.Log(string.Format("didDismissMoreApps at location: {0}", location));
	}

	void didCloseMoreApps(ChartboostSDK.CBLocation location)
	{
		Debug.Log(string.Format("didCloseMoreApps at location: {0}", location));
		if (closeMoreAppCallback != null)
		{
			closeMoreAppCallback.Invoke(location);
		}
	}

	void didClickMoreApps(ChartboostSDK.CBLocation location)
	{
		Debug.Log(string.Format("didClickMoreApps at location: {0}", location));
		if (clickMoreAppsCallback != null)
		{
			clickMoreAppsCallback.Invoke(location);
		}
	}

	void didCacheMoreApps(ChartboostSDK.CBLocation location)
	{
		Debug.Log(string.Format("didCacheMoreApps at location: {0}", location));
		// Unlike interstitials, a More Apps cache is forwarded, letting game code learn a More
		// Apps page is ready before it is shown.
		if (cacheMoreAppCallback != null)
		{
			cacheMoreAppCallback.Invoke(location);
		}
	}

	bool shouldDisplayMoreApps(ChartboostSDK.CBLocation location)
	{
		Debug.Log(string.Format("shouldDisplayMoreApps at location: {0}", location));
		// Always true, matching the interstitial and rewarded video handlers.
		return true;
	}

	void didDisplayMoreApps(ChartboostSDK.CBLocation location)
	{
		Debug.Log("didDisplayMoreApps: " + location);

		if (displayMoreAppsCallback != null)
		{
			displayMoreAppsCallback.Invoke(location);
		}
	}

	//////Event of rewarded video/////
	void didFailToRecordClick(ChartboostSDK.CBLocation location, ChartboostSDK.CBClickError error)
	{
		// The CBClickError is only logged and no callback receives it.
		Debug.Log(string.Format("didFailToRecordClick: {0} at location: {1}", error, location));
	}

	void didFailToLoadRewardedVideo(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
	{
		Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
	}

	void didDismissRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log("didDismissRewardedVideo: " + location);

		// Rewarded video dismiss has its own slot, unlike interstitial and More Apps dismisses,
		// which are only logged.
		if (dismissVideoAdCallback != null)
		{
			dismissVideoAdCallback.Invoke(location);
		}
	}

	void didCloseRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log("didCloseRewardedVideo: " + location);
		if(closeVideoAdCallback != null)
		{
			closeVideoAdCallback.Invoke(location);
		}
	}

	void didClickRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log("didClickRewardedVideo: " + location);

		if (clickRewardedVideoCallback != null)
		{
			clickRewardedVideoCallback.Invoke(location);
		}
	}

	void didCacheRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log("didCacheRewardedVideo: " + location);
		// Forwarded so game code can learn when a rewarded video is cached before it is shown.
		if (cacheVideoAdCallback != null)
		{
			cacheVideoAdCallback.Invoke(location);
		}
	}

	bool shouldDisplayRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log("shouldDisplayRewardedVideo: " + location);
		// Always true, so every rewarded video request the SDK asks about is allowed to display.
		return true;
	}

	void didCompleteRewardedVideo(ChartboostSDK.CBLocation location, int reward)
	{
		// The reward amount appears only in this log line. The registered callback gets just the
		// location, so game code must decide the reward itself.
		Debug.Log(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));

		// Complete is separate from close and dismiss. Game code that grants a reward should hook
		// this slot, since the close callback does not show whether the video finished.
		if (completeVideoAdCallback != null)
		{
			completeVideoAdCallback.Invoke(location);
		}
	}

	void didDisplayRewardedVideo(ChartboostSDK.CBLocation location)
	{
		Debug.Log("didDisplayRewardedVideo: " + location);
		// Fires when the video appears, before any complete or close event for that showing.
		if (displayRewardedVideoCallback != null)
		{
			displayRewardedVideoCallback.Invoke(location);
		}
	}

	//////Inplay/////
	void didCacheInPlay(ChartboostSDK.CBLocation location)
	{		
		// Only logged; no callback is forwarded for in-play caching.
		Debug.Log("didCacheInPlay called: " + location);
	}

	void didFailToLoadInPlay(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
	{
		// Only logged, like the other load-failure handlers in this class.
		Debug.Log(string.Format("didFailToLoadInPlay: {0} at location: {1}", error, location));
	}

	//////////Attribution//////////
	void didPauseClickForConfirmation()
	{
		// Takes no location and is only logged.
		Debug.Log("didPauseClickForConfirmation called");
	}
}
