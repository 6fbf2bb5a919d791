using System.Collections.Generic;

/// <summary>
/// Ad-attribution tracker for AppsFlyer: the app's activation goes to AppsFlyer as its launch, and
/// each other event as an in-app event with its values.
/// </summary>
public class AppsFlyerAdsEventTracker : IAdsEventTracker
{
	public void ActivateApp()
	{
		AppsFlyer.trackAppLaunch();
	}

	public void AchievedLevel(string level)
	{
		Dictionary<string, string> eventValues = new Dictionary<string, string>();
		eventValues.Add("af_level", level);
		AppsFlyer.trackRichEvent("af_level_achieved", eventValues);
	}

	public void Purchase(string transactionId, string productId, double price)
	{
		Dictionary<string, string> eventValues = new Dictionary<string, string>();
		eventValues.Add("af_revenue", price.ToString());
		eventValues.Add("af_currency", "USD");
		eventValues.Add("af_content_id", productId);
		eventValues.Add("OrderId", transactionId);
		AppsFlyer.trackRichEvent("af_purchase", eventValues);
	}

	public void SpentCredits(float value, string contentType, string contentId = null)
	{
		Dictionary<string, string> eventValues = new Dictionary<string, string>();
		eventValues.Add("af_price", value.ToString());
		eventValues.Add("af_content_type", contentType);
		if (contentId != null)
		{
			eventValues.Add("af_content_id", contentId);
		}
		AppsFlyer.trackRichEvent("af_spent_credits", eventValues);
	}

	public void UnlockAchievement(string description)
	{
		Dictionary<string, string> eventValues = new Dictionary<string, string>();
		eventValues.Add("af_description", description);
		AppsFlyer.trackRichEvent("af_achievement_unlocked", eventValues);
	}

	public void ViewedScreen(string screenName)
	{
		Dictionary<string, string> eventValues = new Dictionary<string, string>();
		eventValues.Add("ScreenName", screenName);
		AppsFlyer.trackRichEvent("ViewScreen", eventValues);
	}

	public void ViewedContent(string contentType, string contentId = null, float? price = null)
	{
		Dictionary<string, string> eventValues = new Dictionary<string, string>();
		eventValues.Add("af_content_type", contentType);
		if (contentId != null)
		{
			eventValues.Add("af_content_id", contentId);
		}
		if (price != null)
		{
			eventValues.Add("af_price", price.ToString());
		}
		AppsFlyer.trackRichEvent("af_content_view", eventValues);
	}

	public void CompletedTutorial()
	{
		Dictionary<string, string> eventValues = new Dictionary<string, string>();
		eventValues.Add("af_content_id", "FirstTutorial");
		eventValues.Add("af_success", "1");
		AppsFlyer.trackRichEvent("af_tutorial_completion", eventValues);
	}

	public void LastLevelRetryCount(int count)
	{
		Dictionary<string, string> eventValues = new Dictionary<string, string>();
		eventValues.Add("Count", count.ToString());
		AppsFlyer.trackRichEvent("LastLevelRetryCount", eventValues);
	}

	public void CustomEvent(string eventName)
	{
		AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>());
	}

	public void FacebookLogin()
	{
		AppsFlyer.trackRichEvent("FacebookLogin", new Dictionary<string, string>());
	}
}
