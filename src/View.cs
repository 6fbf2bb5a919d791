/*
 * Base of the screens and dialogs that ViewHandler shows by name (shops, achievements, daily
 * rewards, promo packs, dialogs). Show activates the view, calls OnShowStarted at once, so a
 * dialog's setters can be called right after it is shown, and then plays the entrance; when the
 * entrance ends, OnShowCompleted runs. Hide plays the exit; when it ends, OnHideCompleted
 * deactivates the view and ViewHandler puts it back in its pool. Subclasses override the three
 * On... methods and call the base first. The entrance and exit styles are set per view.
 */
using Holoville.HOTween;
using UnityEngine;

public class View : MonoBehaviour {

	[SerializeField] private HOViewAnimation.EntranceType entranceType = HOViewAnimation.EntranceType.FROM_MID;
	[SerializeField] private HOViewAnimation.ExitType exitType = HOViewAnimation.ExitType.TO_MID;

	private IViewAnimation viewAnimation;
	private bool isShown;
	private bool isHiding;

	/// <summary>
	/// The name ViewHandler knows the view by: the name of its object.
	/// </summary>
	public string ViewName {
		get {
			return gameObject.name;
		}
	}

	/// <summary>
	/// True from the start of Show until a hide completes.
	/// </summary>
	public bool IsShown {
		get {
			return isShown;
		}
	}

	private IViewAnimation ViewAnimation {
		get {
			if(viewAnimation == null) {
				HOViewAnimation animation = new HOViewAnimation(GetComponent<RectTransform>(), this);
				animation.SetAnimationType(entranceType, exitType);
				viewAnimation = animation;
			}
			return viewAnimation;
		}
	}

	public void Show() {
		if(isShown && !isHiding) {
			return;
		}

		if(isHiding) {
			// Stop the exit, so that its end does not hide the view again.
			HOTween.Kill(GetComponent<RectTransform>());
		}

		isShown = true;
		isHiding = false;
		gameObject.SetActive(true);
		transform.SetAsLastSibling();

		OnShowStarted();
		ViewAnimation.PerformEntrance();
	}

	public void Hide() {
		if(!isShown || isHiding) {
			return;
		}

		isHiding = true;
		ViewAnimation.PerformExit();
	}

	public virtual void OnShowStarted() {
		if(ViewHandler.Instance != null) {
			ViewHandler.Instance.OnViewShown(this);
		}
	}

	public virtual void OnShowCompleted() {
	}

	public virtual void OnHideCompleted() {
		isShown = false;
		isHiding = false;
		gameObject.SetActive(false);

		if(ViewHandler.Instance != null) {
			ViewHandler.Instance.OnViewHidden(this);
		}
	}
}
