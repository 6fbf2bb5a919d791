/*
 * Confirmation panel that slides its anchored Y between hideOffsetY and showOffsetY.
 * AskForConfirmation stores the message, button text and callback and slides the panel in.
 * OnConfirm runs the callback once, and OnCancel, also triggered by Escape, slides the panel out.
 * isAnimating blocks new requests and cancels mid-tween, and both buttons consult the tutorial
 * system before acting when a tutorial is running.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

/// <summary>
/// Window used to confirm a decision made by the player. OnConfirm is the default callback.
/// </summary>
public class InGameConfirmation : MonoBehaviour
{
	#region members
	[SerializeField] Text text = null;
	[SerializeField] Text buttonText = null;

	[SerializeField] System.Action action = null;

	[SerializeField] RectTransform rectTransform = null;

	[SerializeField] float showOffsetY = 0.0f;
	[SerializeField] float hideOffsetY = 0.0f;

	bool isAnimating = false;
	bool isDisplayed = false;

	#endregion

	#region properties

	public bool IsDisplayed { get { return this.isDisplayed; }}

	#endregion

	public void AskForConfirmation(string msg, string btnText,System.Action callback)
	{
		// Requests that arrive during either slide are dropped, including their callback.
		if(isAnimating)
			return;

		isAnimating = true;
		isDisplayed = true;

		text.text = msg;
		buttonText.text = btnText;
		action = callback;

		// Only Y changes; X and Z are kept from the current position.
		Vector3 offsetParams = rectTransform.anchoredPosition3D;
		
		offsetParams.y = hideOffsetY;
		rectTransform.anchoredPosition3D = offsetParams;
		
		offsetParams.y = showOffsetY;
		
		TweenParms tweenParms = new TweenParms();
		tweenParms.Prop("anchoredPosition3D", offsetParams);
		tweenParms.Ease( EaseType.EaseOutBack );
		tweenParms.OnComplete( () =>
		                      {
			isAnimating = false;
		});
		
		HOTween.To(rectTransform, 0.5f, tweenParms);
	}

	/// <summary>
	/// Confirm and invoke callback
	/// </summary>
	public void OnConfirm()
	{
		if( TutorialSystem.Instance == null || 
			(!TutorialSystem.Instance.IsInTutorial || 
				(TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("InGameConfirmation", "OnConfirm"))))
		{
			if(!isAnimating && action!=null)
			{
				action.Invoke();
				// Clearing the callback makes repeated taps do nothing until the next request,
				// while the panel itself stays shown.
				action = null;
			}
		}
	}

	/// <summary>
	/// Cancel
	/// </summary>
	public void OnCancel()
	{
		// && binds tighter than ||, so during a tutorial cancel also proceeds whenever
		// IsWindowClosed is true. OnButtonClick is only called when a tutorial is running.
		if( TutorialSystem.Instance == null || 
			(!TutorialSystem.Instance.IsInTutorial || 
				(TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("InGameConfirmation", "OnCancel") || TutorialSystem.Instance.IsWindowClosed)))
		{
			if(isAnimating)
				return;
			
			isAnimating = true;
			
			Vector3 offsetParams = rectTransform.anchoredPosition3D;
			
			offsetParams.y = hideOffsetY;

			isDisplayed = false;
			
			TweenParms tweenParms = new TweenParms();
			tweenParms.Prop("anchoredPosition3D", offsetParams);
			tweenParms.Ease( EaseType.EaseOutBack );
			tweenParms.OnComplete( () =>
			                      {
				isAnimating = false;
				// The tutorial is notified only after the slide-out finishes.
				if(TutorialSystem.Instance != null && TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.IsWindowClosed)
				   TutorialSystem.Instance.OnWindowClosed();
			});
			
			HOTween.To(rectTransform, 0.5f, tweenParms);
		}
	}
			
	
	void Update()
	{
		if(isDisplayed && !isAnimating)
		{
			// Check for keyboard listeners
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				OnCancel();
			}
		}
	}
}
