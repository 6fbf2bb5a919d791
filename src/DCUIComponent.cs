/*
 * Base of the NGUI-era screens (map HUD, gold and heart popups, options, messages, briefing...).
 * A screen is an object with a UIPanel; Show turns the object and its panel on, Hide turns them
 * off. Both report to DCUIManager when there is one, which keeps the order of the shown screens
 * and tells listeners (OnShowUI/OnHideUI). Screens usually play their own SHOW/HIDE tweens around
 * these calls. A modal screen is a popup over the screen below; DCUIManager.Show leaves the other
 * screens up for it.
 */
using UnityEngine;

public class DCUIComponent : MonoBehaviour {

	[SerializeField] private bool isModal = false;

	private UIPanel viewPanel;

	public UIPanel ViewPanel {
		get {
			return viewPanel;
		}
	}

	public bool IsModal {
		get {
			return isModal;
		}
	}

	/// <summary>
	/// The name DCUIManager knows the screen by: the name of its object.
	/// </summary>
	public string UIName {
		get {
			return gameObject.name;
		}
	}

	protected virtual void Awake() {
		DCUIManager.Register(this);
	}

	protected virtual void Start() {
	}

	public void GetPanelComponent() {
		viewPanel = GetComponent<UIPanel>();
	}

	public virtual void Show() {
		if(viewPanel == null) {
			GetPanelComponent();
		}

		if(!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}

		if(viewPanel != null) {
			viewPanel.enabled = true;
		}

		if(DCUIManager.Instance != null) {
			DCUIManager.Instance.OnComponentShown(this);
		}
	}

	public virtual void Hide() {
		if(viewPanel != null) {
			viewPanel.enabled = false;
		}

		gameObject.SetActive(false);

		if(DCUIManager.Instance != null) {
			DCUIManager.Instance.OnComponentHidden(this);
		}
	}

	/// <summary>
	/// Puts the screen's panel at the given depth; DCUIManager gives each newly shown screen a
	/// depth above the ones already up. Screens with more panels place them relative to this one.
	/// </summary>
	public virtual void UpdateDepth(int panelDepth) {
		if(viewPanel == null) {
			GetPanelComponent();
		}

		if(viewPanel != null) {
			viewPanel.depth = panelDepth;
		}
	}

	/// <summary>
	/// NGUI sends touches to colliders, so turning the screen's colliders on or off turns its
	/// buttons on or off (e.g. while a tween is still moving the screen).
	/// </summary>
	protected void EnableInput() {
		SetCollidersEnabled(true);
	}

	protected void DisableInput() {
		SetCollidersEnabled(false);
	}

	private void SetCollidersEnabled(bool isEnabled) {
		foreach(Collider inputCollider in GetComponentsInChildren<Collider>(true)) {
			inputCollider.enabled = isEnabled;
		}
	}
}
