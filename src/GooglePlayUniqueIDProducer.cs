using UnityEngine;

public class GooglePlayUniqueIDProducer: IUniqueIDProducer {
    
    string advertisingID = string.Empty;
    string platformID = string.Empty;

    public string GetDeviceID() {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public string GetAdvertisingID() {
        if (advertisingID.Length <= 0) {
            // Based on Google Play Services google.ads.identifier.AdvertisingIdClient.getAdvertisingIdInfo().getID()
            // https://support.google.com/googleplay/android-developer/answer/6048248#id

            // Obtain context object which defines Application "environment" (i.e. parameters which defines device, network and other properties)
            // http://developer.android.com/reference/android/content/Context.html#getContentResolver%28%29
            var unityPlayerClass_AJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayerClass_AJC.GetStatic<AndroidJavaObject>("currentActivity");

            // A utility class that lets you retrieve Google advertising ID and a flag indicating user choice of limiting ad tracking.
            // https://developers.google.com/android/reference/com/google/android/gms/ads/identifier/AdvertisingIdClient
            
            AndroidJavaClass idFactoryClass_AJC = new AndroidJavaClass ("com.google.android.gms.ads.identifier.AdvertisingIdClient");
            AndroidJavaObject infoObject = new AndroidJavaClass ("com.google.android.gms.ads.identifier.AdvertisingIdClient$Info");
            infoObject = idFactoryClass_AJC.CallStatic<AndroidJavaObject> ("getAdvertisingIdInfo", currentActivity);

            // Uniquely identify user's Android ID for advertising
            // https://developers.google.com/android/reference/com/google/android/gms/ads/identifier/AdvertisingIdClient.Info
            advertisingID = infoObject.Call<string>("getId");
        }

        return advertisingID;
    }

    public string GetPlatformID() {
        if (platformID.Length <= 0) {
            // Based on Android.Provider.Settings.Secure.AndroidId
            // https://stackoverflow.com/a/18540919/2187710

            // Obtain context object which defines Application "environment" (i.e. parameters which defines device, network and other properties)
            // http://developer.android.com/reference/android/content/Context.html#getContentResolver%28%29
            var unityPlayerClass_AJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayerClass_AJC.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject contextObject = currentActivity.Call<AndroidJavaObject> ("getContentResolver");

            // Secure class allows access to - "Secure system settings, containing system preferences that applications can read but are not allowed to write"
            // http://developer.android.com/reference/android/provider/Settings.Secure.html#ANDROID_ID
            AndroidJavaClass secureContent_AJC = new AndroidJavaClass("android.provider.Settings$Secure");
            platformID = secureContent_AJC.CallStatic<string>("getString", contextObject, "android_id");
        }

        return platformID;
    }
}
