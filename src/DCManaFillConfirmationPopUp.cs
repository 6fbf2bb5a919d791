/*
 * Slides a mana refill confirmation panel in and out with HOTween. From the panel the player
 * either spends gold on an instant mana fill or is sent to the gold purchase screen. Show tweens
 * the panel to the origin and Hide tweens it back to the Y captured in Awake, and both set the
 * HUD's isManaFillPopUpDisplayed flag. Each button handler first checks with the tutorial system,
 * and outside a tutorial every click goes through. When the hide tween finishes, a pending
 * tutorial window close is reported.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class DCManaFillConfirmationPopUp : MonoBehaviour {
	[SerializeField]
	private uInGameHUD inGameHudRef;

	
	/// <summary>
	/// Off-screen Y read from the panel's scene placement in Awake, so the panel must start in its
	/// hidden position; Hide returns only Y to this value.
	/// </summary>
	private float hideY;
	
	void Awake ()
	{
		hideY = transform.localPosition.y;
	}
	
	public void OpenGetGoldScreen()
	{
		// Proceeds when there is no tutorial system, no tutorial is running, or the running
		// tutorial accepts this named click.
		if(TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial
			|| (TutorialSystem.Instance.IsInTutorial && (
				TutorialSystem.Instance.OnButtonClick(this.GetType().Name, "OpenGetGoldScreen")
			))
		)
		{
			uGetGoldScreen getGoldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
			getGoldScreen.SetPanelToGold();
			getGoldScreen.SetScreenToOpen("InGameHUD");
			getGoldScreen.FlagInGame();
			// The popup starts hiding before the gold screen is shown, so the two animate at the
			// same time.
			this.Hide();
			uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
		}
	}
	
	public void Show ()
	{
		string priceTxt = PlayerProfile.GetInstance().GetGold().ToString();
		UIDataManager.Instance.ChangeValue("gold", priceTxt);
	
		HOTween.To(
			transform, 0.5f,
			new TweenParms().
			Prop("localPosition", Vector3.zero).
			Ease(EaseType.EaseInOutBack));
		
		inGameHudRef.isManaFillPopUpDisplayed = true;
	}
	
	public void CloseWindow ()
	{
		// Unlike the other handlers, closing is also allowed during a tutorial once it reports
		// IsWindowClosed.
		if(TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial
		   || (TutorialSystem.Instance.IsInTutorial && 
				(
					TutorialSystem.Instance.OnButtonClick(this.GetType().Name, "CloseWindow") ||
					TutorialSystem.Instance.IsWindowClosed
				)
			)
		)
		this.Hide();
	}
	
	public void BuyFillMana ()
	{
		if(TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial
			|| (TutorialSystem.Instance.IsInTutorial && (
				TutorialSystem.Instance.OnButtonClick(this.GetType().Name, "BuyFillMana")
			))
		)
		{
			// The 5 gold threshold is checked here before the purchase helper runs; the same 5 is
			// reported to analytics on success.
			if(PlayerProfile.GetInstance().GetGold() >= 5)
			{
				// The callback adds one full GetMaxMana() to the current mana, then refreshes the
				// gachapon charge fills and the mana image.
				DCPurchasingHelper.BuyManaFill(delegate(bool success) {
					if(success) {
						AnalyticsManager.GetInstance().GetAnalytics().DCInstaFillManaEvent(5);
						// increase mana value
						DiggyCubesGameScene.Instance.Mana += PlayerProfile.GetInstance().GetMaxMana();
					
						// update gachapon view charge fills
						inGameHudRef.UpdateAllGachaponViewChargeFills();
					
						// update mana fill image
						inGameHudRef.UpdateManaFillImage();
					
						// mana fill sound
						DCSoundManager.GetInstance().PlaySfx("InstantFill", true, 0.0f);
					} else {
						Debug.LogError("Error encountered while purchasing mana fill!");
					}
				});
			
				// refresh gold display
				string balance = PlayerProfile.GetInstance().GetGold().ToString();
				UIDataManager.Instance.ChangeValue("gold", balance);
			
				// hide pop up
				this.Hide();
			}
			else
			{
				// With fewer than 5 gold the player is redirected, and that path passes through
				// its own tutorial gate.
				this.OpenGetGoldScreen();
			}
		}
	}
	
	public void Hide ()
	{
		// Keeps the current X and Z and changes only Y.
		Vector3 pos = transform.localPosition;
		pos.y = hideY;
		
		HOTween.To(
			transform, 0.5f,
			new TweenParms().
			Prop("localPosition", pos).
			Ease(EaseType.EaseInOutBack).
			OnComplete(OnHideComplete)
		);
		
		inGameHudRef.isManaFillPopUpDisplayed = false;
	}
	
	private void OnHideComplete ()
	{
		// Reports the close to the tutorial only after the tween completes, so the tutorial step
		// waits for the panel to be fully off-screen.
		if(TutorialSystem.Instance != null && TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.IsWindowClosed)
		{
			TutorialSystem.Instance.OnWindowClosed();
		}
	}
}
