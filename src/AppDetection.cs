public class AppDetection {

	private IAppDetection appDetection;

	private AppDetection () {
        appDetection = new AppDetectionAndroid();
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
