/*
 * An NGUI button that darkens its widget while pressed. The map tutorial turns the colour change
 * off for every button (AllowColorChange) and back on for the one button it points at
 * (allowLocalColorChange), so that only that button reacts visibly.
 */
using UnityEngine;

public class DCUIButton : UIButton {

	public static bool AllowColorChange = true;

	public bool allowLocalColorChange = false;

	[SerializeField] private UIWidget tweenTarget;
	[SerializeField] private Color pressedColor = new Color(0.7f, 0.7f, 0.7f, 1f);

	private Color normalColor = Color.white;
	private bool isNormalColorKnown;

	/// <summary>
	/// The OnPress message NGUI sends when a touch goes down on the button and when it lifts.
	/// </summary>
	void OnPress(bool isPressed) {
		if(!enabled || tweenTarget == null) {
			return;
		}

		if(!isNormalColorKnown) {
			normalColor = tweenTarget.color;
			isNormalColorKnown = true;
		}

		if(isPressed && !(AllowColorChange || allowLocalColorChange)) {
			return;
		}

		tweenTarget.color = isPressed ? pressedColor : normalColor;
	}
}
