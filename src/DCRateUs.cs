/*
 * Rating prompt screen that slides down from above and returns to the map HUD. Show places it
 * offset above its resting position and turns off map camera interaction. EntranceAnimation tweens
 * it down to screenPosition with an overshoot, and ExitAnimation tweens it back up. Both RateUs
 * and OnCloseClick show the map HUD, restore camera interaction and report to analytics whether
 * the player chose to rate. RateUs also records in the profile that the player has rated.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// UI for the rating box.
/// </summary>
public class DCRateUs : uGUIScreen 
{
	[SerializeField] RateUsUIHelper rateUsHelper = null;

	void Awake()
	{
		yOffsetAmount = 802.0f;
		showOrHideSpeed = 0.5f;
		base.Awake();
	}

	public void OnCloseClick()
	{
		// Show map hud
		TutorialSystem.Instance.SetActiveMapCameraInteraction(true, true);
		uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
		AnalyticsManager.GetInstance().GetAnalytics().RateGame(false);
	}

	
	protected override void OnBackButtonPressed()
	{
		OnCloseClick();
	}

	public override void Show ()
	{
		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchorMax = Vector2.one;
		rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
		rectTransform.pivot		= new Vector2( 0.5f, 0.5f );
		
		// Starts yOffsetAmount (802) above the resting position so the screen begins off its rest
		// spot before the entrance tween.
		Vector3 newPos = new Vector3(screenPosition.x, screenPosition.y + yOffsetAmount, screenPosition.z);
		rectTransform.anchoredPosition3D = newPos;

		base.Show();

		TutorialSystem.Instance.SetActiveMapCameraInteraction(false, true);

	}
	
	public override void EntranceAnimation()
	{
		isAnimating = true;
		
		Vector3 offsetParams = Vector3.zero;
		
		offsetParams.y += yOffsetAmount;
		
		rectTransform.anchoredPosition3D = offsetParams;
		
		TweenParms showParms = new TweenParms();
		showParms.Prop("anchoredPosition3D", screenPosition);
		showParms.Ease( EaseType.EaseOutBack );
		// Anchors are reset to stretch over the parent after the tween, matching the layout Show
		// applied.
		showParms.OnComplete( () =>
		                     {
			OnShowCompleted();
			
			rectTransform.anchorMin = Vector2.zero;
			rectTransform.anchorMax = Vector2.one;
			rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
			rectTransform.pivot		= new Vector2( 0.5f, 0.5f );
		});
		
		// Setup Tweek
		HOTween.To(rectTransform, showOrHideSpeed, showParms);
	}
	
	protected override void ExitAnimation()
	{
		isAnimating = true;
		
		TweenParms hideParms = new TweenParms();
		// The exit target mirrors the entrance start, yOffsetAmount above screenPosition.
		Vector3 position = new Vector3(screenPosition.x, screenPosition.y + yOffsetAmount, screenPosition.z);
		
		hideParms.Prop("anchoredPosition3D", position);
		hideParms.Ease( EaseType.EaseInBack );
		hideParms.OnComplete(() =>
		                     {
			OnHideCompleted();
		});
		
		HOTween.To(rectTransform, showOrHideSpeed, hideParms);
	}

	/// <summary>
	/// Show Native IOS Share for rating or simply just the Rating Popup.
	/// </summary>
	public void RateUs()
	{

		//This will display either the IOS native share dialog or rate us popup.
		//Which will ultimately launch the store to our game
		rateUsHelper.RateUsPopout();

		PlayerProfile.GetInstance().SetPlayerHasRated(true);
		
		AnalyticsManager.GetInstance().GetAnalytics().RateGame(true);
		
		uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
		
		TutorialSystem.Instance.SetActiveMapCameraInteraction(true, true);
	}
}
