/*
 * The how-to-play panel opened from the options or pause menu. The menu hides itself for others
 * and shows this panel; closing it plays the HIDE tween and brings the menu back without its dim
 * (the dim stayed up). On the map it is the "HowToScreen" of DCUIManager.
 */
using UnityEngine;

public class HowToPlayScreen : DCUIComponent {

	[SerializeField] private TweenCreatorBundle tweenBundle;
	[SerializeField] private MapOptions returnScreen;

	private bool isDisplayed;

	public bool IsDisplayed {
		get {
			return isDisplayed;
		}
	}

	public override void Show() {
		base.Show();
		isDisplayed = true;
		tweenBundle.GetSequence("SHOW").BeginSequence();
	}

	public void OnCloseClick() {
		tweenBundle.GetSequence("HIDE").BeginSequence(delegate {
			isDisplayed = false;
			Hide();

			if(returnScreen != null) {
				returnScreen.ShowWithoutDim();
			}
		});
	}
}
