/*
 * Exposes the app version string by delegating to BundleVerNum.GetVer; the Start and Update hooks
 * do nothing.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class Main : MonoBehaviour {

    public static string APP_VERSION_STRING {
        get {
            return BundleVerNum.GetVer();
        }
    }

	void Start () {
	}

	void Update () {
	
	}
}
