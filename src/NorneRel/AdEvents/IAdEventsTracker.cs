/*
 * Declares the reports that one ad or analytics tracker receives as the player opens the app,
 * progresses, pays real money, spends coins and views screens. Trackers are registered through
 * IAdEventsManager.AddTracker. Every method returns void, so a caller gets no result or error back
 * from a tracker and cannot wait on one.
 */
namespace NorneRel.AdEvents
{
	/// <summary>
	/// When a caller omits the optional arguments, implementers receive the defaults: SpentCredits
	/// and ViewedContent get a null contentId, and ViewedContent also gets a null price. Each
	/// tracker must therefore handle the absent case and not assume a value is there. Amounts use
	/// mixed types: the fiat price in Purchase is a double, while SpentCredits and ViewedContent
	/// take floats. AchievedLevel takes the level as text, so the caller converts it, for example
	/// passing level 3 as the string "3".
	/// </summary>
	public interface IAdEventsTracker
	{
		/// <summary>
		/// Called on app start to tell analytics service that user has activated application (may be called multiple times)
		/// </summary>
		void ActivateApp ();

		/// <summary>
		/// Called when level is achieved. This event is different than Unity level loading, as it specifically describes user progression through game
		/// </summary>
		/// <param name="level">Level number as <code>string</code></param>
		void AchievedLevel (string level);

		/// <summary>
		/// Called when an in-app purchase is completed. User is in store screen
		/// </summary>
		/// <param name="purchaseToken">Unique identifier from Android/iOS for this transaction</param>
		/// <param name="productId">Unique product ID from Google/Apple stores, will use IAPrefs.(Ads)ProductID</param>
		/// <param name="price">The amount of fiat currency charged for purchase</param>
		void Purchase (string purchaseToken, string productId, double price);

		/// <summary>
		/// Called when virtual currency is spent - not real money. i.e. spending game coins
		/// </summary>
		/// <param name="value">Amount spent</param>
		/// <param name="contentType">e.g. "PowerUp", "ShipSkin"</param>
		/// <param name="contentId">Unique identifier for item being spent on</param>
		void SpentCredits (float value, string contentType, string contentId = null);

		/// <summary>
		/// Called to specify that user has unlocked achievement. Use IAPrefs.AchievementName
		/// </summary>
		/// <param name="description">Description of how achievement was unlocked</param>
		void UnlockAchievement (string description);

		/// <summary>
		/// Called when an app screen is loaded, or swapped out. i.e. LevelLoadComplete, MenuStart
		/// </summary>
		/// <param name="screenName">Name of screen viewed</param>
		void ViewedScreen (string screenName);
		
		/// <summary>
		/// Similar to ViewedScreen but allows additional details to be captured
		/// </summary>
		/// <param name="contentType">i.e. AsteroidBelt</param>
		/// <param name="contentId">Unique identifier (i.e. AsteroidBelt004)</param>
		/// <param name="price">The value of the content</param>
		void ViewedContent (string contentType, string contentId = null, float? price = null);
		
		/// <summary>
		/// Called when user completes tutorial
		/// </summary>
		void CompletedTutorial ();
		
		/// <summary>
		/// Tells analytics service how many times user died in game (not retried). Should call multiple times over user's active session
		/// </summary>
		/// <param name="count"></param>
		void LastLevelRetryCount (int count);
	}
}
