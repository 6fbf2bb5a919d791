/*
 * A question with a confirm and a cancel button, each with its own label. It is a
 * NotificationDialog whose close button (the cancel choice) is always shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwoChoiceDialog : NotificationDialog {

	private const string DEFAULT_CANCEL_TEXT = "Cancel";

	[SerializeField] private Text cancelText;

	public override void OnShowStarted() {
		base.OnShowStarted();

		SetDismissable(true);
		SetCancelText(DEFAULT_CANCEL_TEXT);
	}

	public void SetCancelText(string text) {
		cancelText.text = text;
	}
}
