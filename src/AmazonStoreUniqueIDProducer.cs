using UnityEngine;

public class AmazonStoreUniqueIDProducer: IUniqueIDProducer {

    string advertisingID = string.Empty;
    string platformID = string.Empty;

    public string GetDeviceID() {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public string GetAdvertisingID() {
        if (advertisingID.Length <= 0) {
            // Based on "Android.Provider.Settings.Secure.AndroidId"
            // https://stackoverflow.com/a/18540919/2187710

            // Obtain context object which defines Application "environment" (i.e. parameters which defines device, network and other properties)
            // http://developer.android.com/reference/android/content/Context.html#getContentResolver%28%29
            var unityPlayerClass_AJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayerClass_AJC.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject contextObject = currentActivity.Call<AndroidJavaObject> ("getContentResolver");

            // Secure class allows access to - "Secure system settings, containing system preferences that applications can read but are not allowed to write"
            // http://developer.android.com/reference/android/provider/Settings.Secure.html#ANDROID_ID
            AndroidJavaClass secureContent_AJC = new AndroidJavaClass("android.provider.Settings$Secure");
            advertisingID = secureContent_AJC.CallStatic<string>("getString", contextObject, "android_id");
        }

        return advertisingID;
    }

    public string GetPlatformID() {
        if (platformID.Length <= 0) {
            // Based on "Android.Provider.Settings.Secure.AndroidId"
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
