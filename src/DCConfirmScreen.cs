/*
 * A yes/no panel over a menu (e.g. "leave the level?"). The owner gives the two actions once in
 * Initialize; each answer plays the HIDE tween, hides the panel and runs its action (either may
 * be null). The menu below stays up and ignores its buttons while IsDisplayed.
 */
using System;
using UnityEngine;

public class DCConfirmScreen : DCUIComponent {

	[SerializeField] private TweenCreatorBundle tweenBundle;

	private Action onConfirm;
	private Action onCancel;
	private bool isDisplayed;

	public bool IsDisplayed {
		get {
			return isDisplayed;
		}
	}

	public void Initialize(Action onConfirm, Action onCancel) {
		this.onConfirm = onConfirm;
		this.onCancel = onCancel;
	}

	public override void Show() {
		base.Show();
		isDisplayed = true;
		tweenBundle.GetSequence("SHOW").BeginSequence();
	}

	public void OnConfirmClick() {
		Close(onConfirm);
	}

	public void OnCancelClick() {
		Close(onCancel);
	}

	private void Close(Action answer) {
		tweenBundle.GetSequence("HIDE").BeginSequence(delegate {
			isDisplayed = false;
			Hide();

			if(answer != null) {
				answer();
			}
		});
	}
}
