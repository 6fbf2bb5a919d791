/*
 * Runs a step-by-step walkthrough on the map screen that highlights one button at a time for
 * buying and activating an egg. EggHatchingScreenCommunicator keeps the current step.
 * CommenceTutorial reads that step and places a mask and hand pointer over its button.
 * ProgressTutorial switches that button's local color change off, hides the view and advances the
 * step. Some steps wait tutorialDelay seconds before showing the view, and Instance is set in
 * Awake and cleared in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// Mark the series of steps for Map Tutorial using UI buttons.
/// </summary>
public class MapTutorial : MonoBehaviour
{
	/// <summary>
	/// Step indices in the order they are walked through, compared against MapTriggerProgress by
	/// both switches below. TUTORIAL_COMPLETE has no button and ends the walkthrough.
	/// </summary>
	public const int GACHA_BUTTON_HIGHLIGHT = 0;
	public const int BUY_GACHA_HIGHLIGHT = 1;
	public const int SHOP_BUY_HIGHLIGHT = 2;
	public const int CONFIRM_BUY_HIGHLIGHT = 3;
	public const int SELECT_GACHA_HIGHLIGHT = 4;
	public const int ACTIVATE_GACHA_HIGHLIGHT = 5;
	public const int CLOSE_GACHA_HIGHLIGHT = 6;
	public const int TUTORIAL_COMPLETE = 7;

	[SerializeField]
	private GameObject gachaButton; // The button that opens the gacha web view.
	[SerializeField]
	private GameObject buyGachaButton; // The button that opens the buy gacha screen.
	[SerializeField]
	private GameObject shopNormalButton; // The button that opens the normal gacha buy dialog.
	[SerializeField]
	private GameObject confirmBuyButton; // The button that purchase gacha.
	[SerializeField]
	private GameObject selectGachaButton; // The button that selects gacha from cart.
	[SerializeField]
	private GameObject setActiveButton; // The button that activates the gacha.
	[SerializeField]
	private GameObject closeButton; // The button that closes the gacha web view.
	[SerializeField]
	private Camera tutorialCamera; // Camera of the Map Tutorial Highlighter canvas.
	[SerializeField]
	private Camera mapUICamera; // Camera of the UI Canvas.
	[SerializeField]
	private GetGold getGold; // Script of the gold gain FX.
	[SerializeField]
	private Animation handPointer; // The hand pointer animation.

	/// <summary>
	/// Written only through IsInTutorial, so the collider, button color and communicator state
	/// always follow it.
	/// </summary>
	private bool isInTutorial; // Boolean flag for map tutorial.
	[SerializeField]
	private bool isEnabled = true; // Boolean flag to enable/disable map tutorial.

	[SerializeField]
	private GameObject tutorialView; // The tutorial view containing dialog, hand pointer, mask and collider to prevent player interation.

	[SerializeField]
	private GameObject roundMask; // Round highlighter mask.
	[SerializeField]
	private GameObject rectMask; // Rect highlighter mask.

	[SerializeField]
	private Collider mapCollider; // The map collider to enable/disable.

	[SerializeField]
	private float tutorialDelay = 0.5f; // Seconds to delay before triggering the tutorial.
	[SerializeField]
	private int goldReward = 50; // The gold reward for completing the tutorial.

	private static MapTutorial _instance = null;
	/// <summary>
	/// Singleton instance.
	/// </summary>
	public static MapTutorial Instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// Gets or private sets the is in tutorial state.
	/// </summary>
	public bool IsInTutorial
	{
		get
		{
			return isInTutorial;
		}
		private set
		{
			// A false isEnabled forces the flag false. While the flag is true, the map collider
			// and the global button color change are off, and the communicator gets the same
			// value.
			isInTutorial = isEnabled && value;

			mapCollider.enabled = !isInTutorial;
			DCUIButton.AllowColorChange = !isInTutorial;

			EggHatchingScreenCommunicator.GetInstance().isInTutorial = isInTutorial;
		}
	}

	/// <summary>
	/// MonoBehaviour Awake function.
	/// </summary>
	void Awake()
	{
		// Each new instance replaces the static reference. Instance is null before any Awake and
		// after OnDestroy, so callers must check it.
		_instance = this;
	}

	/// <summary>
	/// Check the tutorial to determine whether to start or not.
	/// </summary>
	public void CheckTutorial()
	{
		// Only hides the tutorial view; no step is highlighted here.
		tutorialView.SetActive(false);
	}

	/// <summary>
	/// Triggers the next step of the tutorial.
	/// </summary>
	public void ProgressTutorial()
	{
		// Check the current trigger before switching off button events specific to the trigger.
		switch (EggHatchingScreenCommunicator.GetInstance().MapTriggerProgress)
		{
		case GACHA_BUTTON_HIGHLIGHT:
			DisableButtonEvents(gachaButton);
			break;
		case BUY_GACHA_HIGHLIGHT:
			DisableButtonEvents(buyGachaButton);
			break;
		case SHOP_BUY_HIGHLIGHT:
			DisableButtonEvents(shopNormalButton);
			break;
		case CONFIRM_BUY_HIGHLIGHT:
			DisableButtonEvents(confirmBuyButton);
			break;
		case SELECT_GACHA_HIGHLIGHT:
			DisableButtonEvents(selectGachaButton);
			break;
		case ACTIVATE_GACHA_HIGHLIGHT:
			DisableButtonEvents(setActiveButton);
			break;
		case CLOSE_GACHA_HIGHLIGHT:
			DisableButtonEvents(closeButton);
			break;
		}

		// Hide the hand pointer by moving it away.
		handPointer.transform.parent.position = new Vector3(1000.0f, 1000.0f, -6.0f);
		// Progress to next step.
		EggHatchingScreenCommunicator.GetInstance().ProgressMapTutorial();

		// Hide the view.
		tutorialView.SetActive(false);
	}

	/// <summary>
	/// Undoes the local color permission that Highlight gave the button; a target without a
	/// DCUIButton in its children is left alone.
	/// </summary>
	private void DisableButtonEvents(GameObject target)
	{
		DCUIButton uiButton = target.GetComponentInChildren<DCUIButton>();
		if (uiButton != null)
		{
			uiButton.allowLocalColorChange = false;
		}
	}

	/// <summary>
	/// Activate the current step of the tutorial.
	/// </summary>
	public void CommenceTutorial()
	{
		// Global color change is off during every step, so only the target button keeps it,
		// through the local permission Highlight gives.
		DCUIButton.AllowColorChange = false;

		// Call the function to highlight the current trigger.
		switch (EggHatchingScreenCommunicator.GetInstance().MapTriggerProgress)
		{
		case GACHA_BUTTON_HIGHLIGHT:
			HighlightGachaButton();
			break;
		case BUY_GACHA_HIGHLIGHT:
			HighlightBuyGacha();
			break;
		case SHOP_BUY_HIGHLIGHT:
			HighlightCommonEgg();
			break;
		case CONFIRM_BUY_HIGHLIGHT:
			HighlightConfirmBuy();
			break;
		case SELECT_GACHA_HIGHLIGHT:
			HighlighSelectNewGacha();
			break;
		case ACTIVATE_GACHA_HIGHLIGHT:
			HighlightSetNewGacha();
			break;
		case CLOSE_GACHA_HIGHLIGHT:
			HighlightCloseButton();
			break;
		case TUTORIAL_COMPLETE:
			// Clearing the flag turns the map collider and the global color change back on before
			// completion is saved to the profile.
			IsInTutorial = false;
			PlayerProfile.GetInstance().SetMapTutorialComplete(true);
			break;
		}
	}

	/// <summary>
	/// Highlights the gacha factory button.
	/// </summary>
	private void HighlightGachaButton()
	{
		// The view is hidden first and shown again only by DelayTutorial, so steps built this way
		// appear tutorialDelay seconds later; the others show the view at once.
		tutorialView.SetActive(false);
		Highlight(gachaButton, roundMask);

		rectMask.gameObject.SetActive(false);

		StartCoroutine(DelayTutorial());
	}

	private void HighlightBuyGacha()
	{
		Highlight(buyGachaButton, rectMask);
		roundMask.gameObject.SetActive(false);
		// The rect mask's scale persists between steps, so every rect step sets its own size
		// before the view is shown.
		rectMask.gameObject.transform.localScale = new Vector3(3.5f, 1.35f, 1.0f);

		EnableTutorialView();
	}

	private void HighlightCommonEgg()
	{
		tutorialView.SetActive(false);
		Highlight(shopNormalButton, rectMask);
		roundMask.gameObject.SetActive(false);
		rectMask.transform.localScale = new Vector3(4.5f, 1.65f, 1.0f);

		StartCoroutine(DelayTutorial());
	}

	private void HighlightConfirmBuy()
	{
		tutorialView.SetActive(false);

		Highlight(confirmBuyButton, roundMask);
		rectMask.gameObject.SetActive(false);
		rectMask.transform.localScale = Vector3.one;

		StartCoroutine(DelayTutorial());
	}

	private void HighlighSelectNewGacha()
	{
		Highlight(selectGachaButton, rectMask);
		roundMask.gameObject.SetActive(false);
		rectMask.gameObject.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);

		StartCoroutine(DelayTutorial());
	}

	private void HighlightSetNewGacha()
	{
		Highlight(setActiveButton, rectMask);
		roundMask.gameObject.SetActive(false);
		rectMask.gameObject.transform.localScale = new Vector3(2.0f, 1.0f, 1.0f);

		EnableTutorialView();
	}

	private void HighlightCloseButton()
	{
		Highlight(closeButton, roundMask);
		rectMask.gameObject.SetActive(false);
		roundMask.transform.localScale = Vector3.one;

		EnableTutorialView();
	}

	/// <summary>
	/// Highlights a button according to screen location.
	/// </summary>
	/// <param name="target">Target button.</param>
	private void Highlight(GameObject target, GameObject mask)
	{
		// The map UI camera turns the target into a screen point, and the tutorial camera turns
		// that point back into a world point. This lands the mask over the button even though the
		// two canvases use different cameras.
		Vector3 pos = mapUICamera.WorldToScreenPoint(target.transform.position);
		pos = tutorialCamera.ScreenToWorldPoint(pos);
		// The mask sits at z -5 and the hand pointer's parent at z -6, the same depth
		// ProgressTutorial uses when moving it away.
		pos.z = -5.0f;

		DCUIButton uiButton = target.GetComponentInChildren<DCUIButton>();
		if (uiButton != null)
		{
			// Lets the highlighted button keep its color change while the global setting is off;
			// ProgressTutorial switches it off again.
			uiButton.allowLocalColorChange = true;
		}

		mask.gameObject.SetActive(true);
		mask.transform.position = pos;

		pos.z = -6.0f;
		handPointer.transform.parent.position = pos;
	}

	/// <summary>
	/// Enables the tutorial view.
	/// </summary>
	private void EnableTutorialView()
	{
		tutorialView.SetActive(true);
		handPointer.Play();
	}

	/// <summary>
	/// Delays the tutorial.
	/// </summary>
	private System.Collections.IEnumerator DelayTutorial()
	{
		// Runs as a coroutine on this component. The view is shown after tutorialDelay seconds
		// (0.5 by default) unless the object is deactivated or destroyed first.
		yield return new WaitForSeconds(tutorialDelay);

		EnableTutorialView();
	}

	void OnDestroy()
	{
		_instance = null;
	}
}
