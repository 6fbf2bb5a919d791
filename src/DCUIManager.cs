/*
 * Shows and hides the NGUI-era screens (DCUIComponent) by name. The manager sits on the UI root:
 * in Awake it takes every screen under it (active or not), and screens elsewhere register
 * themselves in their Awake. A screen's name is the name of its object ("MapHUD", "GetGold"...).
 * Show(name) hides the screens that are up, unless the new one is modal, and shows the named one
 * on top with a higher panel depth. The shown screens are kept in the order they were shown, so
 * the last one is the top-most. Every show or hide raises OnShowUI/OnHideUI (the map turns its
 * scrolling off under a modal screen). Before the scene changes, RemoveReferencesFromCurrentScene
 * drops the screens of that scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DCUIManager : MonoBehaviour {

	private const int BASE_DEPTH = 10;
	private const int DEPTH_STEP = 10;

	public static event Action OnShowUI;
	public static event Action OnHideUI;

	private static DCUIManager instance;

	/// <summary>
	/// Screens that woke before the manager; they are taken over in its Awake.
	/// </summary>
	private static readonly List<DCUIComponent> pendingComponents = new List<DCUIComponent>();

	public static DCUIManager Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Name of the screen shown when the manager starts; empty shows nothing.
	/// </summary>
	[SerializeField] private string firstUIName = string.Empty;

	private readonly Dictionary<string, DCUIComponent> components = new Dictionary<string, DCUIComponent>();
	private readonly List<DCUIComponent> shownComponents = new List<DCUIComponent>();

	public static void Register(DCUIComponent component) {
		if(instance != null) {
			instance.Add(component);
		} else if(!pendingComponents.Contains(component)) {
			pendingComponents.Add(component);
		}
	}

	private void Awake() {
		instance = this;

		foreach(DCUIComponent component in GetComponentsInChildren<DCUIComponent>(true)) {
			Add(component);
		}

		foreach(DCUIComponent component in pendingComponents) {
			if(component != null) {
				Add(component);
			}
		}
		pendingComponents.Clear();
	}

	private void Start() {
		if(!string.IsNullOrEmpty(firstUIName)) {
			Show(firstUIName);
		}
	}

	private void OnDestroy() {
		if(instance == this) {
			instance = null;
		}
	}

	private void Add(DCUIComponent component) {
		components[component.UIName] = component;
	}

	public DCUIComponent GetUIComponent(string uiName) {
		DCUIComponent component;
		if(components.TryGetValue(uiName, out component) && component != null) {
			return component;
		}
		return null;
	}

	public void Show(string uiName) {
		DCUIComponent component = GetUIComponent(uiName);
		if(component == null) {
			Debug.LogWarning("DCUIManager: no screen named " + uiName);
			return;
		}

		if(!component.IsModal) {
			// Hide from the top down; each hide takes the screen off the shown list.
			for(int i = shownComponents.Count - 1; i >= 0; i--) {
				if(i >= shownComponents.Count) {
					continue;
				}
				DCUIComponent shown = shownComponents[i];
				if(shown != component) {
					shownComponents.RemoveAt(i);
					if(shown != null) {
						shown.Hide();
					}
				}
			}
		}

		shownComponents.Remove(component);
		component.UpdateDepth(BASE_DEPTH + (shownComponents.Count * DEPTH_STEP));
		component.Show();
	}

	public string GetTopMostUiName() {
		DCUIComponent top = GetTopMost();
		return (top != null) ? top.UIName : string.Empty;
	}

	public bool IsTopMostModal() {
		DCUIComponent top = GetTopMost();
		return top != null && top.IsModal;
	}

	/// <summary>
	/// Shows the shown screens again so that they re-read the player's data (e.g. after a login).
	/// </summary>
	public void RefreshUI() {
		foreach(DCUIComponent component in new List<DCUIComponent>(shownComponents)) {
			if(component != null) {
				component.Show();
			}
		}
	}

	public void RemoveReferencesFromCurrentScene() {
		components.Clear();
		shownComponents.Clear();
		pendingComponents.Clear();
	}

	public void OnComponentShown(DCUIComponent component) {
		shownComponents.Remove(component);
		shownComponents.Add(component);

		if(OnShowUI != null) {
			OnShowUI();
		}
	}

	public void OnComponentHidden(DCUIComponent component) {
		shownComponents.Remove(component);

		if(OnHideUI != null) {
			OnHideUI();
		}
	}

	private DCUIComponent GetTopMost() {
		for(int i = shownComponents.Count - 1; i >= 0; i--) {
			if(shownComponents[i] != null) {
				return shownComponents[i];
			}
		}
		return null;
	}
}
