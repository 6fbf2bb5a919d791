/*
 * A dialog that only waits (e.g. "connecting"), with no buttons. The caller dismisses it when the
 * work is done; after timeoutSeconds it dismisses itself (0 waits for ever). The dismiss listener
 * runs once the hide completes, so it may be set right after Dismiss.
 */
using System;
using UnityEngine;

public class TimedDialog : View {

	[SerializeField] private float timeoutSeconds = 30f;

	private Action onDismissAction;
	private float remainingTime;

	public override void OnShowStarted() {
		base.OnShowStarted();
		onDismissAction = null;
		remainingTime = timeoutSeconds;
	}

	public void SetOnDismissListener(Action onDismissAction) {
		this.onDismissAction = onDismissAction;
	}

	public void Dismiss() {
		Hide();
	}

	public override void OnHideCompleted() {
		base.OnHideCompleted();

		Action dismissAction = onDismissAction;
		onDismissAction = null;
		if(dismissAction != null) {
			dismissAction();
		}
	}

	private void Update() {
		if(!IsShown || timeoutSeconds <= 0f) {
			return;
		}

		remainingTime -= Time.deltaTime;
		if(remainingTime <= 0f) {
			remainingTime = timeoutSeconds;
			Dismiss();
		}
	}
}
