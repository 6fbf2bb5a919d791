// Stand-in for the Unity engine: UnityEngine.Advertisements.Advertisement. No ad is ever ready; showing one
// answers Failed.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool allowPrecache { get; set; }

        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string appId, bool testMode)
        {
            isInitialized = true;
        }

        public static bool isReady(string zoneId) => false;

        public static void Show(string zoneId, ShowOptions options)
        {
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Failed);
        }
    }
}
