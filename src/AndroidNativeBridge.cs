/*
 * Passes a title and message to a static shareText method on a native Android plugin class, along
 * with the current Unity activity read from UnityPlayer.
 */
using UnityEngine;

public class AndroidNativeBridge : MonoBehaviour {

    public static void ShareText(string title, string message)
    {
        // The using blocks dispose each Java class and object reference once the static call
        // returns.
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaClass androidNativeHandler = new AndroidJavaClass("ppl.unity.ixrarexnativeplugin.nativecalls.AndroidNativeHandler"))
        {
            androidNativeHandler.CallStatic("shareText", title, message, currentActivity);
        }
    }
}
