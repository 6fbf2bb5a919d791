/*
 * Test screen for platform sign-in. It registers with IxrarexGameCenter for action callbacks,
 * starts authentication on request, and shows the user's name and image once OnAuthenticateAction
 * reports success. It can also open the native achievements UI or switch scene.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class GameCenterTestUI : MonoBehaviour, GameCenterActionReceiver {

	[SerializeField]
	private GameObject loginSuccessContainer;

	[SerializeField]
	private RawImage profileImage;
	[SerializeField]
	private Text loginUserText;

	// Use this for initialization
	private void Start () {
		// The welcome panel stays hidden until a successful authentication callback arrives.
		loginSuccessContainer.SetActive(false);
		IxrarexGameCenter.Instance.RegisterActionReceiver(this);
	}

	public void OnLoginToGameCenterClicked() {
		IxrarexGameCenter.Instance.Authenticate();
	}

	public void OnNativeAchievementsUIClicked() {
		IxrarexGameCenter.Instance.ShowNativeAchievementsUI();
	}

	public void OnNativeAndroidClicked() {
		Application.LoadLevel("IxrarexPluginDemo");
	}

	public void OnAuthenticateAction(bool success, ILocalUser localUser) {
		if (success) {
			Debug.Log("Successful authentication action received!");
			loginSuccessContainer.SetActive(true);
			loginUserText.text = "Welcome " + localUser.userName + "!";
			profileImage.texture = localUser.image;
		}
		else {
			Debug.Log("Failed authentication action received!");
		}
	}
}
