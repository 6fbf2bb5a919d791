/*
 * Drives how a view's RectTransform enters and leaves the screen. The owner stores one entrance
 * style and one exit style with SetAnimationType, and PerformEntrance and PerformExit then start
 * the matching HOTween tween. Slides start or end 1000 units off the anchor on one axis, and
 * scales run between zero and one; every tween eases in and out over half a second. When a tween
 * finishes it calls back into the View: OnShowCompleted after an entrance and OnHideCompleted
 * after an exit, unless the caller passed false for triggerOnComplete. Call SetAnimationType
 * first, because until then both fields hold their enum defaults, FROM_TOP and TO_TOP.
 */
using UnityEngine;
using Holoville.HOTween;

public class HOViewAnimation : IViewAnimation {

	public enum EntranceType
	{
		FROM_TOP,
		FROM_MID,
		FROM_BOT,
		FROM_RIGHT,
		FROM_LEFT,
        NONE
	}

	public enum ExitType
	{
		TO_TOP,
		TO_MID,
		TO_BOT,
		TO_RIGHT,
		TO_LEFT,
        NONE
	}

	/// <summary>
	/// Distance in anchored units between the resting position and the off-screen end of a slide.
	/// The hide methods also use it as the threshold for a view that is already hidden.
	/// </summary>
	private const float POSITION_OFFSET = 1000f;
	private const float HIDE_SPEED = 0.5f;

	private const EaseType TWEEN_EASE_TYPE = EaseType.EaseInOutCubic;

	private RectTransform 		rectTransform;
	private View 				view;
	private EntranceType 		entranceType;
	private ExitType 			exitType;

	/// <summary>
	/// Only stores the transform to animate and the view to notify; nothing moves until a Perform
	/// method is called.
	/// </summary>
	public HOViewAnimation(RectTransform rectTransform, View view) {
				
		this.rectTransform = rectTransform;
		this.view = view;
	}

	public void SetAnimationType(EntranceType entranceType, ExitType exitType) {
		
		this.entranceType = entranceType;
		this.exitType = exitType;

	}

	public void PerformEntrance() {
		
		switch (entranceType) {
			
			case EntranceType.FROM_TOP:
				ShowFromTop();
				break;

			case EntranceType.FROM_MID:
				ShowFromCenter();
				break;

			case EntranceType.FROM_BOT:
				ShowFromBottom();
				break;

			case EntranceType.FROM_RIGHT:
				ShowFromRight();
				break;

			case EntranceType.FROM_LEFT:
				ShowFromLeft();
				break;

			// NONE, or any value without a case, lands here: nothing moves, the view gets only
			// OnShowStarted, and a log line is written.
			default:
				view.OnShowStarted();
				Debug.Log(rectTransform.name + " does not have a defined default entrance!");
				break;
		}
		
	}
	
	public void PerformExit() {
		
		switch (exitType) {
			
			case ExitType.TO_TOP:
				HideToTop();
				break;
				
			case ExitType.TO_MID:
				HideToCenter();
				break;
					
			case ExitType.TO_BOT:
				HideToBottom();
				break;
				
			case ExitType.TO_RIGHT:
				HideToRight();
				break;

			case ExitType.TO_LEFT:
				HideToLeft();
				break;

			// NONE, or any value without a case, lands here: nothing moves, the view's
			// OnHideCompleted is called at once, and a log line is written.
			default:
				view.OnHideCompleted();
				Debug.Log(rectTransform.name + " does not have a defined default exit!");
				break;
		}
	}
	
	/// <summary>
	/// Snaps the view 1000 units above its anchor at full scale, then eases anchoredPosition3D back
	/// to zero. The other slide entrances differ only in their starting offset.
	/// </summary>
	protected virtual void ShowFromTop(bool triggerOnComplete = true) {
		
		rectTransform.anchoredPosition3D = new Vector3(0, POSITION_OFFSET, 0);
		rectTransform.localScale = Vector3.one;
		
		TweenParms tweenParams = new TweenParms();
		tweenParams.Prop("anchoredPosition3D", Vector3.zero);
		tweenParams.Ease(TWEEN_EASE_TYPE);

		if (triggerOnComplete) {
			// With triggerOnComplete false the tween runs without telling the view it has
			// finished.
			tweenParams.OnStepComplete(view.OnShowCompleted);
		}

		HOTween.To(rectTransform, HIDE_SPEED, tweenParams);
		
	}
	
	/// <summary>
	/// Grows the view at its anchor from zero scale to full size instead of sliding it.
	/// </summary>
	protected virtual void ShowFromCenter(bool triggerOnComplete = true) {
		
		rectTransform.anchoredPosition3D = Vector3.zero;
		rectTransform.localScale = Vector3.zero;
		
		TweenParms tweenParams = new TweenParms();
		tweenParams.Prop("localScale", Vector3.one);
		tweenParams.Ease(TWEEN_EASE_TYPE);

		if (triggerOnComplete) {
			tweenParams.OnStepComplete(view.OnShowCompleted);
		}
		
		HOTween.To(rectTransform, HIDE_SPEED, tweenParams);
	}
	
	protected virtual void ShowFromBottom(bool triggerOnComplete = true) {

		rectTransform.anchoredPosition3D = new Vector3(0, -POSITION_OFFSET, 0);
		rectTransform.localScale = Vector3.one;
		
		TweenParms tweenParams = new TweenParms();
		tweenParams.Prop("anchoredPosition3D", Vector3.zero);
		tweenParams.Ease(TWEEN_EASE_TYPE);

		if (triggerOnComplete) {
			tweenParams.OnStepComplete(view.OnShowCompleted);
		}
		
		HOTween.To(rectTransform, HIDE_SPEED, tweenParams);
	}
	
	protected virtual void ShowFromRight(bool triggerOnComplete = true) {

		rectTransform.anchoredPosition3D = new Vector3(POSITION_OFFSET, 0, 0);
		rectTransform.localScale = Vector3.one;
		
		TweenParms tweenParams = new TweenParms();
		tweenParams.Prop("anchoredPosition3D", Vector3.zero);
		tweenParams.Ease(TWEEN_EASE_TYPE);

		if (triggerOnComplete) {
			tweenParams.OnStepComplete(view.OnShowCompleted);
		}
		
		HOTween.To(rectTransform, HIDE_SPEED, tweenParams);
	}
	
	protected virtual void ShowFromLeft(bool triggerOnComplete = true) {

		rectTransform.anchoredPosition3D = new Vector3(-POSITION_OFFSET, 0, 0);
		rectTransform.localScale = Vector3.one;
		
		TweenParms tweenParams = new TweenParms();
		tweenParams.Prop("anchoredPosition3D", Vector3.zero);
		tweenParams.Ease(TWEEN_EASE_TYPE);

		if (triggerOnComplete) {
			tweenParams.OnStepComplete(view.OnShowCompleted);
		}
		
		HOTween.To(rectTransform, HIDE_SPEED, tweenParams);
	}
		
	protected virtual void HideToTop(bool triggerOnComplete = true) {

		// Flooring decides whether the view is already hidden. A y of 1000.4 floors to 1000 and
		// reports the hide as done with no tween. A y of 999.9 floors to 999, so the view is
		// snapped to zero and slid out again.
		int floorTotalOffset = Mathf.FloorToInt(rectTransform.anchoredPosition3D.y);

		if(floorTotalOffset >= Mathf.FloorToInt(POSITION_OFFSET))
		{
			if (triggerOnComplete)
			{
				view.OnHideCompleted();
			}
			
			return;
		}

		Vector3 newPosition = new Vector3(0, POSITION_OFFSET, 0);
		// The slide always starts from the resting position, whatever partial offset the view had.
		rectTransform.anchoredPosition3D = Vector3.zero;

		TweenParms tweenParams = new TweenParms();
		tweenParams.Prop("anchoredPosition3D", newPosition);
		tweenParams.Ease(TWEEN_EASE_TYPE);

		if (triggerOnComplete) {
			tweenParams.OnStepComplete(view.OnHideCompleted);
		} 

		HOTween.To(rectTransform, HIDE_SPEED, tweenParams);

	}
	
	protected virtual void HideToCenter(bool triggerOnComplete = true) {

		// Any x scale below 1 floors to 0 or less and counts as already hidden. A view at scale
		// 0.7 therefore gets OnHideCompleted at once with no tween; y and z are not checked.
		int floorScaleX = Mathf.FloorToInt(rectTransform.localScale.x);

		if (floorScaleX <= 0)
		{
			if (triggerOnComplete)
			{
				view.OnHideCompleted();
			}

			return;
		}

		rectTransform.anchoredPosition3D = Vector3.zero;
		rectTransform.localScale = Vector3.one;

		TweenParms tweenParams = new TweenParms();
		tweenParams.Prop("localScale", Vector3.zero);
		tweenParams.Ease(TWEEN_EASE_TYPE);

		if (triggerOnComplete) {
			tweenParams.OnStepComplete(view.OnHideCompleted);
		}

		HOTween.To(rectTransform, HIDE_SPEED, tweenParams);

	}
	protected virtual void HideToBottom(bool triggerOnComplete = true) {

		int floorTotalOffset = Mathf.FloorToInt(rectTransform.anchoredPosition3D.y);
		
		// Flooring rounds toward negative infinity, so a y of -999.5 floors to -1000 and already
		// counts as hidden.
		if(floorTotalOffset <= -Mathf.FloorToInt(POSITION_OFFSET))
		{
			if (triggerOnComplete)
			{
				view.OnHideCompleted();
			}
			
			return;
		}

		Vector3 newPosition = new Vector3(0, -POSITION_OFFSET, 0);
		rectTransform.anchoredPosition3D = Vector3.zero;

		TweenParms tweenParams = new TweenParms();
		tweenParams.Prop("anchoredPosition3D", newPosition);
		tweenParams.Ease(TWEEN_EASE_TYPE);

		if (triggerOnComplete) {
			tweenParams.OnStepComplete(view.OnHideCompleted);
		} 
		
		HOTween.To(rectTransform, HIDE_SPEED, tweenParams);

	}
	
	protected virtual void HideToRight(bool triggerOnComplete = true) {

		// Same test as HideToTop on the x axis: an x of 1000 or more finishes without a tween.
		int floorTotalOffset = Mathf.FloorToInt(rectTransform.anchoredPosition3D.x);

		if(floorTotalOffset >= Mathf.FloorToInt(POSITION_OFFSET))
		{
			if (triggerOnComplete)
			{
				view.OnHideCompleted();
			}
			
			return;
		}

		Vector3 newPosition = new Vector3(POSITION_OFFSET, 0, 0);
		rectTransform.anchoredPosition3D = Vector3.zero;

		TweenParms tweenParams = new TweenParms();
		tweenParams.Prop("anchoredPosition3D", newPosition);
		tweenParams.Ease(TWEEN_EASE_TYPE);
		
		if (triggerOnComplete) {
			tweenParams.OnStepComplete(view.OnHideCompleted);
		} 

		HOTween.To(rectTransform, HIDE_SPEED, tweenParams);

	}
	
	protected virtual void HideToLeft(bool triggerOnComplete = true) {

		int floorTotalOffset = Mathf.FloorToInt(rectTransform.anchoredPosition3D.x);
		
		// Same test as HideToBottom on the x axis: an x of -1000 or less is treated as already off
		// to the left.
		if(floorTotalOffset <= -Mathf.FloorToInt(POSITION_OFFSET))
		{
			if (triggerOnComplete)
			{
				view.OnHideCompleted();
			}
			
			return;
		}

		Vector3 newPosition = new Vector3(-POSITION_OFFSET, 0, 0);
		rectTransform.anchoredPosition3D = Vector3.zero;
		
		TweenParms tweenParams = new TweenParms();
		tweenParams.Prop("anchoredPosition3D", newPosition);
		tweenParams.Ease(TWEEN_EASE_TYPE);

		if (triggerOnComplete) {
			tweenParams.OnStepComplete(view.OnHideCompleted);
		}

		HOTween.To(rectTransform, HIDE_SPEED, tweenParams);

	}
	
}
