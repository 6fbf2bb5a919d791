using UnityEngine;

/// <summary>
/// Ad-attribution tracker for AppsFlyer. No AppsFlyer SDK ships with the game, so each event is
/// recorded in the log with its values.
/// </summary>
public class AppsFlyerAdsEventTracker : IAdsEventTracker
{
	public void ActivateApp()
	{
		Track("ActivateApp");
	}

	public void AchievedLevel(string level)
	{
		Track("AchievedLevel " + level);
	}

	public void Purchase(string transactionId, string productId, double price)
	{
		Track("Purchase " + transactionId + " " + productId + " " + price);
	}

	public void SpentCredits(float value, string contentType, string contentId = null)
	{
		Track("SpentCredits " + value + " " + contentType + " " + contentId);
	}

	public void UnlockAchievement(string description)
	{
		Track("UnlockAchievement " + description);
	}

	public void ViewedScreen(string screenName)
	{
		Track("ViewedScreen " + screenName);
	}

	public void ViewedContent(string contentType, string contentId = null, float? price = null)
	{
		Track("ViewedContent " + contentType + " " + contentId + " " + price);
	}

	public void CompletedTutorial()
	{
		Track("CompletedTutorial");
	}

	public void LastLevelRetryCount(int count)
	{
		Track("LastLevelRetryCount " + count);
	}

	public void CustomEvent(string eventName)
	{
		Track(eventName);
	}

	public void FacebookLogin()
	{
		Track("FacebookLogin");
	}

	private void Track(string trackedEvent)
	{
		Debug.Log("AppsFlyer | " + trackedEvent);
	}
}
