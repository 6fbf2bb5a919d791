/*
 * Asks a Java class, through Unity's Android bridge, whether the app with the given identifier is
 * installed.
 */
using UnityEngine;

public class AppDetectionAndroid : IAppDetection {
	public AppDetectionAndroid() {
	}
	
	public bool IsInstalled(string bundleIdentifier) {
		using (AndroidJavaClass applicationManager = new AndroidJavaClass("ppl.util.appdetection.AppDetection")) {
			return applicationManager.CallStatic<bool>("isInstalled", bundleIdentifier);
		}
	}
}
