/*
 * Opens a dialog of a given type over whatever is up and hands it back, already showing, so the
 * caller can fill it in and set its listeners (dialogs clear them when their show starts). Each
 * type is a view that ViewHandler loads by name; the caller casts the result to the dialog class.
 */
public static class DialogBuilder {

	public enum DialogType {
		NOTIFICATION,
		CHOICE_DIALOG,
		INSUFFICIENT_DIALOG,
		FB_CONNECTING_DIALOG,
		FB_SHARE_DIALOG
	}

	public static View Create(DialogType dialogType) {
		return ViewHandler.Instance.Show(GetViewName(dialogType), false);
	}

	private static string GetViewName(DialogType dialogType) {
		switch(dialogType) {
			case DialogType.CHOICE_DIALOG:
				return "TwoChoiceDialog";
			case DialogType.INSUFFICIENT_DIALOG:
				return "NotEnoughPopup";
			case DialogType.FB_CONNECTING_DIALOG:
				return "ConnectingDialog";
			case DialogType.FB_SHARE_DIALOG:
				return "FBSharePopup";
			default:
				return "NotificationDialog";
		}
	}
}
