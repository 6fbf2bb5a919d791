/*
 * Opens the game's store page for rating: the iOS store link on an iPhone player and the Android
 * market link on every other platform.
 */
using UnityEngine;

public class RateUsUIHelper : MonoBehaviour
{

	private const string MARKET_FOR_ANDROID = "market://details?id=com.example.cubegame";
	private const string MARKET_FOR_IOS = "https://itunes.apple.com/app/id000000000?mt=8";

	#region Methods

	public void RateUsPopout()
	{
		Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? MARKET_FOR_IOS : MARKET_FOR_ANDROID);
	}
	#endregion
}
