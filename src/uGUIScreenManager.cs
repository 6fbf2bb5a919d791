/*
 * Specializes the base screen manager for Unity UI screens: it creates screens from prefabs on
 * demand, caches them by name, hides them with or without an Animator-driven delay, and offers
 * AnimationSafeShow, which refuses to switch while any loaded screen is tweening.
 */
using UnityEngine;

public class uGUIScreenManager : BaseUIScreenManager {

	public static uGUIScreenManager GetInstance () {
		return _instance as uGUIScreenManager;
	}

	/// <summary>
	/// An unknown name returns without invoking hideCallback. Otherwise the screen leaves
	/// activeScreens first; screens with an Animator are deactivated later by DelayHideScene, which
	/// receives the callback.
	/// </summary>
	public override void Hide (string screenName, System.Action hideCallback) {
		// previously can't find screen, so just ignore
		if (!loadedScreens.ContainsKey(screenName)) {
			return;
		}
		
		UIScreen screen = loadedScreens[screenName];
		activeScreens.Remove(screen);
		
		if (screen.GetComponent<Animator>() != null) {
			StartCoroutine(DelayHideScene(screen.gameObject, hideCallback));
		} else {
			screen.gameObject.SetActive(false);
			if (hideCallback != null) hideCallback();
		}
	}

	/// <summary>
	/// Each screen is removed from the front before its Hide runs, so the loop always advances even
	/// while screens animate out.
	/// </summary>
	protected override void ClearScreen () {
		while(activeScreens.Count > 0) {
			var uiSceen = this.activeScreens[0];
			this.activeScreens.RemoveAt(0);

			uiSceen.Hide();
		}
	}

	/// <summary>
	/// Creates the screen inactive so later lookups find it cached; does nothing if it is already
	/// active, has no prefab, or there is no uiRoot.
	/// </summary>
	public void PreInstantiateScreen(string screenName) {
		GameObject prefabScreen = GetScreenPrefab(screenName);

		if (this.GetActiveScreen(screenName) != null || prefabScreen == null || this.uiRoot == null) {
			return;
		}

		BaseUIScreenManager.UIScreen actualScreen;

		if (loadedScreens.ContainsKey(screenName) == false) {
			// Prepare screen
			GameObject instScreen = Instantiate(prefabScreen) as GameObject;
			instScreen.transform.SetParent(this.uiRoot.transform, false);

			instScreen.name = screenName;

			actualScreen = instScreen.GetComponent<BaseUIScreenManager.UIScreen>();
			// IsKeepTransform screens take the prefab's transform values; others pass null.
			if (actualScreen.IsKeepTransform == true) {
				CopyTransformData(instScreen.transform, prefabScreen.transform);
			} else {
				CopyTransformData(instScreen.transform, null);
			}
			instScreen.SetActive(false);

			actualScreen = instScreen.GetComponent<BaseUIScreenManager.UIScreen>();
			
			loadedScreens.Add(screenName, actualScreen);
			loadedScreenNames.Add(screenName);
		} else {
			actualScreen = loadedScreens[screenName];
		}

		actualScreen.gameObject.SetActive(false);
	}

	public BaseUIScreenManager.UIScreen GetLoadedScreenInstance(string uiName) {
		if (loadedScreens.ContainsKey(uiName)) {
			return loadedScreens[uiName];
		}

		// Load from prefabs if we have, but could be null
		PreInstantiateScreen(uiName);
		if (loadedScreens.ContainsKey(uiName)) {
			return loadedScreens[uiName];
		}

		return null;
	}

	public BaseUIScreenManager.UIScreen GetLoadedScreenInstance(UGUIScreenId screenId) {
		return GetLoadedScreenInstance(screenId.ToString());
	}

	public void AnimationSafeShow(UGUIScreenId screenId) {
		AnimationSafeShow(screenId.ToString());
	}

	public override void Show (string pScreenName)
	{
		base.Show (pScreenName);
	}

	public bool IsSomebodyAnimating() {
		foreach (string key in loadedScreens.Keys) {
			uGUIScreen gui = loadedScreens[key] as uGUIScreen;
			if (gui.IsAnimating == true) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Silently ignores the request while any screen animates or the name is empty, and clears
	/// active screens before showing a non-modal one.
	/// </summary>
	public void AnimationSafeShow(string pWindowToShow) {
		if (IsSomebodyAnimating() ||
		   string.IsNullOrEmpty(pWindowToShow)) {
			return;
		}

		BaseUIScreenManager.UIScreen screen = GetLoadedScreenInstance(pWindowToShow);

		if (!screen.IsModal) {
			ClearScreen();
		}

		Show(pWindowToShow);
	}
}
