using System;

/// <summary>
/// What a dialog made by DialogBuilder offers its caller: the message and the listeners run on
/// confirm, on cancel and when the dialog has finished hiding (dismiss, after either button).
/// </summary>
public interface DialogInterface {

	void SetMessage(string message);

	void SetOnConfirmListener(Action onConfirmAction);

	void SetOnCancelListener(Action onCancelAction);

	void SetOnDismissListener(Action onDismissAction);
}
