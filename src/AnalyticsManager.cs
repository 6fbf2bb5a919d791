using UnityEngine;

/// <summary>
/// Owns the game's analytics: the DCAnalytics that builds the events, the analytics bridges the
/// events go to (set up by Initialize) and the ad-attribution trackers (set up by
/// InitializeAdTrackers).
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
	private static AnalyticsManager instance;

	private DCAnalytics analytics;
	private bool isInitialized;
	private bool areAdTrackersInitialized;

	public static AnalyticsManager GetInstance()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("AnalyticsManager");
			instance = go.AddComponent<AnalyticsManager>();
		}
		return instance;
	}

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	public DCAnalytics GetAnalytics()
	{
		if (analytics == null)
		{
			analytics = new DCAnalytics();
		}
		return analytics;
	}

	public void Initialize()
	{
		if (isInitialized)
		{
			return;
		}
		isInitialized = true;

		AnalyticsCenter center = AnalyticsCenter.getInstance();
		if (Application.isEditor)
		{
			center.addAnalyticsBridge(new AnalyticsBridge_Debug_Editor());
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			center.addAnalyticsBridge(new AnalyticsBridge_Flurry_Android());
		}
		center.addAnalyticsBridge(new AnalyticsBridge_Facebook());
		center.addAnalyticsBridge(new AnalyticsBridge_Google(this.gameObject.AddComponent<GoogleAnalyticsV3>()));

		// A new player has no account id until the device login has answered.
		if (PPLSDK.AccountId == "NoId")
		{
			PPLSDK.OnServerLoginEvent += OnServerLogin;
		}
		else
		{
			AddLorveVioBridge();
		}
	}

	private void OnServerLogin(bool success)
	{
		PPLSDK.OnServerLoginEvent -= OnServerLogin;
		AddLorveVioBridge();
	}

	private void AddLorveVioBridge()
	{
		AnalyticsCenter.getInstance().addAnalyticsBridge(new AnalyticsBridge_LorveVio(PPLSDK.AccountId,
		                                                                              PPLSDK.GameId,
		                                                                              Debug.isDebugBuild ? "staging" : "production",
		                                                                              Debug.isDebugBuild));
	}

	public void InitializeAdTrackers()
	{
		if (areAdTrackersInitialized)
		{
			return;
		}
		areAdTrackersInitialized = true;

		AdsEventCenter.GetInstance().AddTracker(new AppsFlyerAdsEventTracker());
		AdsEventCenter.GetInstance().AddTracker(new FacebookAdsEventTracker());
	}
}
