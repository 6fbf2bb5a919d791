/*
 * Covers scene changes and chapter changes. It lives in the first scene and is kept across scene
 * loads. ShowLoadingScreen shows the loading screen and calls back once it covers the game (the
 * caller then loads the next scene or chapter); HideActiveScreen, called by the scene that has
 * finished loading, takes it away again. ShowCutsceneScreen first plays a chapter cutscene, the
 * prefab Resources/Prefabs/Cutscenes/<title>, for cutsceneDuration seconds and marks it watched;
 * with playOnlyOnce, a cutscene already watched is skipped. Without that prefab, only the loading
 * screen is shown. Either way the callback runs behind the loading screen.
 */
using System;
using System.Collections;
using UnityEngine;

public class BCTransitionHandler : MonoBehaviour {

	private static BCTransitionHandler instance;

	public static BCTransitionHandler Instance {
		get {
			return instance;
		}
	}

	[SerializeField] private AScreen loadingScreen;
	[SerializeField] private float cutsceneDuration = 5f;

	private AScreen activeScreen;

	private void Awake() {
		if(instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	private void OnDestroy() {
		if(instance == this) {
			instance = null;
		}
	}

	public void ShowLoadingScreen(Action onShown) {
		if(loadingScreen == null) {
			if(onShown != null) {
				onShown();
			}
			return;
		}

		activeScreen = loadingScreen;

		if(loadingScreen.IsDisplayed && !loadingScreen.IsAnimating) {
			if(onShown != null) {
				onShown();
			}
			return;
		}

		loadingScreen.Show(onShown);
	}

	public void ShowCutsceneScreen(Action serverCallBack, string title, bool playOnlyOnce = false) {
		if(playOnlyOnce && PlayerProfile.GetInstance().IsCutsceneFinished(title)) {
			ShowLoadingScreen(serverCallBack);
			return;
		}

		GameObject cutscenePrefab = Resources.Load(GameConstants.CUTSCENES_PREFAB_DIR + title) as GameObject;
		if(cutscenePrefab == null) {
			ShowLoadingScreen(serverCallBack);
			return;
		}

		StartCoroutine(PlayCutscene(cutscenePrefab, title, serverCallBack));
	}

	public void HideActiveScreen() {
		if(activeScreen == null) {
			return;
		}

		AScreen screen = activeScreen;
		activeScreen = null;
		screen.Hide(delegate {
			screen.gameObject.SetActive(false);
		});
	}

	private IEnumerator PlayCutscene(GameObject cutscenePrefab, string title, Action serverCallBack) {
		GameObject cutscene = Instantiate(cutscenePrefab);
		cutscene.transform.SetParent(transform, false);

		yield return new WaitForSeconds(cutsceneDuration);

		PlayerProfile.GetInstance().CompleteCutscene(title);

		ShowLoadingScreen(delegate {
			Destroy(cutscene);
			if(serverCallBack != null) {
				serverCallBack();
			}
		});
	}
}
