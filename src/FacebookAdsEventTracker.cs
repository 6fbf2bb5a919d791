/*
 * Reports game milestones, purchases and screen views as Facebook App Events. Each method builds a
 * fresh parameter dictionary, fills it from its arguments and logs only when FB.IsInitialized is
 * true. Before the SDK initializes, events are dropped without retry or error. No state is kept
 * between calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookAdsEventTracker : IAdsEventTracker
{
		public FacebookAdsEventTracker ()
		{
		}
	
		public void ActivateApp()
		{
			if (FB.IsInitialized) {
				FB.ActivateApp ();
			}

		}
		public void AchievedLevel(string level)
		{
			Dictionary<string, object> eventParameters = createParmeterObject();
			eventParameters.Add (AppEventParameterName.Level, level);
			if (FB.IsInitialized) {
				FB.AppEvents.LogEvent (AppEventName.AchievedLevel, parameters: eventParameters);
			}
		}

		public void Purchase(string transactionId, string productId, double price)
		{
			Dictionary<string, object> eventParameters = createParmeterObject();
			eventParameters.Add ("productId", productId);
			if (FB.IsInitialized) {
				// Price is narrowed to float and always reported in USD, with productId as the
				// only extra parameter.
				FB.AppEvents.LogPurchase ((float)price, "USD", eventParameters);
			}
		}

		public void SpentCredits(float value, string contentType, string contentId = null)
		{
			Dictionary<string, object> eventParameters = createParmeterObject();
			eventParameters.Add (AppEventParameterName.ContentType, contentType);
			// ContentID is added only when it is supplied, so the event carries one or two
			// parameters.
			if (contentId != null) {
				eventParameters.Add (AppEventParameterName.ContentID, contentId);
			}
			if (FB.IsInitialized) {
				FB.AppEvents.LogEvent (AppEventName.SpentCredits, value, eventParameters);
			}
		}

		public void UnlockAchievement(string description)
		{
			Dictionary<string, object> eventParameters = createParmeterObject();
			eventParameters.Add (AppEventParameterName.Description, description);
			if (FB.IsInitialized) {
				FB.AppEvents.LogEvent (AppEventName.UnlockedAchievement, parameters: eventParameters);
			}
		}

		public void ViewedScreen(string screenName)
		{
			Dictionary<string, object> eventParameters = createParmeterObject();
			eventParameters.Add ("ScreenName", screenName);
			if (FB.IsInitialized) {
				FB.AppEvents.LogEvent ("ViewScreen", parameters: eventParameters);
			}
		}

		public void ViewedContent(string contentType, string contentId = null, float? price = null)
		{
			Dictionary<string, object> eventParameters = createParmeterObject();
			eventParameters.Add (AppEventParameterName.ContentType, contentType);
			if (contentId != null) 
			{
				eventParameters.Add (AppEventParameterName.ContentID, contentId);
			}
			if (FB.IsInitialized) {
				// The nullable price is passed through as the summed value, so a null price logs
				// the event with no amount.
				FB.AppEvents.LogEvent (AppEventName.ViewedContent, price, eventParameters);
			}
		}

		public void CompletedTutorial()
		{
			Dictionary<string, object> eventParameters = createParmeterObject();
			// Tutorial completion always carries the fixed content id "FirstTutorial" and a
			// success flag of 1.
			eventParameters.Add (AppEventParameterName.ContentID, "FirstTutorial");
			eventParameters.Add (AppEventParameterName.Success, 1);
			if (FB.IsInitialized) {
				FB.AppEvents.LogEvent (AppEventName.CompletedTutorial, parameters: eventParameters);
			}
		}

		public void LastLevelRetryCount(int count)
		{
			if (FB.IsInitialized) {
				// The retry count becomes the event's summed value with no parameters, so 3
				// retries log 3.0.
				FB.AppEvents.LogEvent("LastLevelRetryCount", (float)count);
			}
		}

		/// <summary>
		/// Returns a new empty dictionary on each call, so Add never hits a duplicate key left over
		/// from an earlier event.
		/// </summary>
		private Dictionary<string, object> createParmeterObject()
		{
			Dictionary<string, object> eventParameters = new Dictionary<string, object>() ;
			return eventParameters;
		}
}
