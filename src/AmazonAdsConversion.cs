/*
 * Registers the running Android activity with the Amazon Mobile Ads SDK through JNI calls, setting
 * logging and the app key before the registration call.
 */
using UnityEngine;

public class AmazonAdsConversion
{

    static AndroidJavaClass plugin;

    static AndroidJavaClass unityPlayer;

    static AndroidJavaObject activity;

    public AmazonAdsConversion()
    {
    }

    public static void resigterApp(string appkey, bool enableLogging)
    {
        plugin = new AndroidJavaClass("com.amazon.device.ads.AdRegistration");
        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        // The current Unity activity is fetched and passed to registerApp.
        activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        plugin.CallStatic("enableLogging", enableLogging);

        plugin.CallStatic("setAppKey", appkey);

        plugin.CallStatic("registerApp", activity);
    }
}
