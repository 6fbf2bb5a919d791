using UnityEngine;

public class AndroidNativeBridge : MonoBehaviour {

    public static void ShareText(string title, string message)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass androidNativeHandler = new AndroidJavaClass("ppl.unity.ixrarexnativeplugin.nativecalls.AndroidNativeHandler");
        androidNativeHandler.CallStatic("shareText", title, message, currentActivity);
    }
}
