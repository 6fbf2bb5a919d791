/*
 * Shows the Views (shops, achievements, daily rewards, promo packs, dialogs) by name. A view is
 * loaded once from Resources (<viewPrefabLocation>/<name>, the same folder as the uGUI screens),
 * put under the UI root, named after its path and kept in a pool; later shows reuse it. Show(name)
 * hides the views that are up first, unless hideActiveViews is false (a dialog over a shop, or the
 * shop again after its dialog). A view that is up is not shown twice. When a view's hide
 * completes, it leaves the active list and stays in the pool. A name whose prefab is a uGUI
 * screen, not a View, is handed to uGUIScreenManager. The handler sits on the scene's canvas;
 * without one, the first use makes one.
 */
using System.Collections.Generic;
using UnityEngine;

public class ViewHandler : MonoBehaviour {

	private static ViewHandler instance;

	public static ViewHandler Instance {
		get {
			if(instance == null) {
				instance = FindObjectOfType<ViewHandler>();
				if(instance == null) {
					instance = new GameObject("ViewHandler").AddComponent<ViewHandler>();
				}
			}
			return instance;
		}
	}

	[SerializeField] private Transform uiRoot;
	[SerializeField] private string viewPrefabLocation = "UI/Screens";

	private readonly Dictionary<string, View> pooledViews = new Dictionary<string, View>();
	private readonly List<View> activeViews = new List<View>();

	private void Awake() {
		instance = this;
	}

	private void OnDestroy() {
		if(instance == this) {
			instance = null;
		}
	}

	public Transform GetUIRoot() {
		return (uiRoot != null) ? uiRoot : transform;
	}

	public View Show(string viewName) {
		return Show(viewName, true);
	}

	public View Show(string viewName, bool hideActiveViews) {
		View view = FindActiveView(viewName);
		if(view != null) {
			return view;
		}

		view = FindViewInPool(viewName);
		if(view == null) {
			view = LoadView(viewName);
		}
		if(view == null) {
			return null;
		}

		if(hideActiveViews) {
			foreach(View activeView in new List<View>(activeViews)) {
				activeView.Hide();
			}
		}

		view.Show();
		return view;
	}

	/// <summary>
	/// Shows a view that needs no data passed in before it opens (the debug menu's buttons).
	/// </summary>
	public void ShowViewWithNullProperty(string viewName) {
		Show(viewName);
	}

	public bool IsViewActive(string viewName) {
		return FindActiveView(viewName) != null;
	}

	public View FindActiveView(string viewName) {
		for(int i = 0; i < activeViews.Count; i++) {
			if(activeViews[i] != null && activeViews[i].ViewName == viewName) {
				return activeViews[i];
			}
		}
		return null;
	}

	/// <summary>
	/// A loaded view that is not up, or null.
	/// </summary>
	public View FindViewInPool(string viewName) {
		View view;
		if(pooledViews.TryGetValue(viewName, out view) && view != null && !activeViews.Contains(view)) {
			return view;
		}
		return null;
	}

	/// <summary>
	/// Makes sure the view is loaded (inactive) so that it can be found in the pool.
	/// </summary>
	public void PutToPool(string viewName) {
		View view;
		if(!pooledViews.TryGetValue(viewName, out view) || view == null) {
			LoadView(viewName);
		}
	}

	public void OnViewShown(View view) {
		if(!activeViews.Contains(view)) {
			activeViews.Add(view);
		}
	}

	public void OnViewHidden(View view) {
		activeViews.Remove(view);
	}

	private View LoadView(string viewName) {
		GameObject prefab = Resources.Load(viewPrefabLocation + "/" + viewName) as GameObject;
		if(prefab == null) {
			Debug.LogWarning("ViewHandler: no view named " + viewName);
			return null;
		}

		// The folder is shared with the uGUI screens (e.g. GetGold); those are shown by their own
		// manager.
		if(prefab.GetComponent<View>() == null) {
			if(uGUIScreenManager.GetInstance() != null) {
				uGUIScreenManager.GetInstance().AnimationSafeShow(viewName);
			}
			return null;
		}

		GameObject viewObject = Instantiate(prefab);
		viewObject.name = viewName;
		viewObject.transform.SetParent(GetUIRoot(), false);
		viewObject.SetActive(false);

		View view = viewObject.GetComponent<View>();
		pooledViews[viewName] = view;
		return view;
	}
}
