/*
 * The fold-out menu of the map HUD. Its menu button calls ToggleMenu, which slides the menu panel
 * between its closed and open anchored positions. The HUD closes it whenever the HUD shows or
 * hides, and the back key closes it before anything else.
 */
using Holoville.HOTween;
using UnityEngine;

public class uMapOptions : MonoBehaviour {

	[SerializeField] private RectTransform menuPanel;
	[SerializeField] private Vector2 openAnchored;
	[SerializeField] private Vector2 closedAnchored;
	[SerializeField] private float slideSpeed = 0.25f;

	private bool isMenuOpen;

	public bool IsMenuOpen {
		get {
			return isMenuOpen;
		}
	}

	public void ToggleMenu() {
		if(isMenuOpen) {
			HideMenu();
		} else {
			ShowMenu();
		}
	}

	public void HideMenu() {
		isMenuOpen = false;
		SlideTo(closedAnchored, EaseType.EaseInBack);
	}

	private void ShowMenu() {
		isMenuOpen = true;
		menuPanel.gameObject.SetActive(true);
		SlideTo(openAnchored, EaseType.EaseOutBack);
	}

	private void SlideTo(Vector2 anchoredPosition, EaseType ease) {
		HOTween.To(menuPanel, slideSpeed, new TweenParms().Prop("anchoredPosition", anchoredPosition).Ease(ease));
	}
}
