public class AppDetection {

	private IAppDetection appDetection;

	private AppDetection () {
#if UNITY_ANDROID && !UNITY_EDITOR
        appDetection = new AppDetectionAndroid();
#else
        appDetection = new AppDetectionDefault();
#endif
	}

	private static AppDetection instance = null;

    public static AppDetection GetInstance () {
		if (instance == null) {
			instance = new AppDetection ();
		}
		return instance;
	}

	public bool HasApplication(string bundleId) {
		return appDetection.IsInstalled (bundleId);
	}
}
