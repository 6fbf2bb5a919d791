/*
 * A message with a confirm button, and a close button when the dialog is dismissable. The confirm
 * label can carry a currency icon (a price). OnShowStarted resets the dialog to a plain "OK",
 * not dismissable, with no listeners, so callers fill it in after it is shown. Either button
 * hides the dialog and then runs its own listener; the dismiss listener runs when the hide
 * completes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NotificationDialog : View, DialogInterface {

	private const string DEFAULT_CONFIRM_TEXT = "OK";

	[SerializeField] private Text messageText;
	[SerializeField] private Text confirmText;
	[SerializeField] private Image confirmIcon;
	[SerializeField] private GameObject closeButton;

	[SerializeField] private Sprite heartSprite;
	[SerializeField] private Sprite goldSprite;
	[SerializeField] private Sprite pearlSprite;

	private Action onConfirmAction;
	private Action onCancelAction;
	private Action onDismissAction;

	public override void OnShowStarted() {
		base.OnShowStarted();
		onConfirmAction = onCancelAction = onDismissAction = null;

		SetDismissable(false);
		UseCurrencyForConfirmation(InsufficientDialog.CurrencyType.NONE, DEFAULT_CONFIRM_TEXT);
	}

	public void SetMessage(string message) {
		messageText.text = message;
	}

	public void SetConfirmText(string text) {
		confirmText.text = text;
	}

	/// <summary>
	/// A dismissable dialog shows its close button, so the player can leave without confirming.
	/// </summary>
	public void SetDismissable(bool isDismissable) {
		closeButton.SetActive(isDismissable);
	}

	/// <summary>
	/// Puts the currency's icon beside the confirm label (e.g. a gold price); NONE shows no icon.
	/// </summary>
	public void UseCurrencyForConfirmation(InsufficientDialog.CurrencyType currencyType, string text) {
		confirmText.text = text;
		confirmIcon.gameObject.SetActive(currencyType != InsufficientDialog.CurrencyType.NONE);
		confirmIcon.sprite = GetCurrencySprite(currencyType);
	}

	public void SetOnConfirmListener(Action onConfirmAction) {
		this.onConfirmAction = onConfirmAction;
	}

	public void SetOnCancelListener(Action onCancelAction) {
		this.onCancelAction = onCancelAction;
	}

	public void SetOnDismissListener(Action onDismissAction) {
		this.onDismissAction = onDismissAction;
	}

	public void OnConfirmClicked() {
		Hide();
		if(onConfirmAction != null) {
			onConfirmAction();
		}
	}

	public void OnCancelClicked() {
		Hide();
		if(onCancelAction != null) {
			onCancelAction();
		}
	}

	public override void OnHideCompleted() {
		base.OnHideCompleted();
		if(onDismissAction != null) {
			onDismissAction();
		}
	}

	private Sprite GetCurrencySprite(InsufficientDialog.CurrencyType currencyType) {
		switch(currencyType) {
			case InsufficientDialog.CurrencyType.HEART:
				return heartSprite;
			case InsufficientDialog.CurrencyType.GOLD:
				return goldSprite;
			case InsufficientDialog.CurrencyType.PEARL:
				return pearlSprite;
			default:
				return null;
		}
	}
}
