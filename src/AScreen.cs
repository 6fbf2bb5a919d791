/*
 * Base of the full-screen transition screens (the loading screen). Show(callback) activates the
 * screen and plays its show animation; Hide(callback) plays its hide animation. A subclass runs
 * the animation, then calls onShowCallback once (it serves both directions), clears it and resets
 * isAnimating; isDisplayed tells whether the screen covers the game.
 */
using System;
using UnityEngine;

public abstract class AScreen : MonoBehaviour {

	protected bool isDisplayed;
	protected bool isAnimating;
	protected Action onShowCallback;

	public bool IsDisplayed {
		get {
			return isDisplayed;
		}
	}

	public bool IsAnimating {
		get {
			return isAnimating;
		}
	}

	public void Show(Action callback) {
		onShowCallback = callback;
		gameObject.SetActive(true);
		ShowAnimation();
	}

	public void Hide(Action callback) {
		onShowCallback = callback;
		HideAnimation();
	}

	protected virtual void ShowAnimation() {
		isAnimating = true;
	}

	protected virtual void HideAnimation() {
		isAnimating = true;
	}
}
