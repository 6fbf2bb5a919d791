using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// A UI screen that contains all available levels that the player can
/// select to visit. This is shown in the Adventure Map.
/// 
/// Also acts as a base class for the DCSpectateScreen, which contains
/// all available levels which the individual player can spectate.
/// </summary>
public class DCChapterSelectScreen : uGUIScreen {
	//------------------------------------------
	// SERIALIZED FIELDS
	//------------------------------------------
	
	/// <summary>
	/// The <c>RectTransform</c> that is tweened when the screen
	/// enters and exits.
	/// </summary>
	[SerializeField] private RectTransform uiRect = null;

	/// <summary>
	/// A <c>List</c> of gameobjects responsible for displaying the 
	/// number of available gates that the player has unlocked.
	/// </summary>
	[SerializeField] private List<DCChapterSelectScreenButton> chapterButtons = null;

	//------------------------------------------
	// CLASS VARIABLES
	//------------------------------------------
	
	/// <summary>
	/// The selected chapter.
	/// </summary>
	private int selectedChapter;
	
	//------------------------------------------
	// CLASS PROPERTIES
	//------------------------------------------
	
	/// <summary>
	/// Gets or sets the selected chapter.
	/// </summary>
	/// <value>The selected chapter number.</value>
	public int SelectedChapter {
		get {
			return this.selectedChapter;	
		}
		set {
			this.selectedChapter = value;

			for (int i = 0; i < chapterButtons.Count; i++) {
				if (chapterButtons[i].ChapterNumber == value) {
					chapterButtons[i].SetSelected(true);
				} else {
					chapterButtons[i].SetSelected(false);
				}
			}
		}
	}
	
	//------------------------------------------
	// MEMBER METHODS
	//------------------------------------------

	public void UpdateDisplay() {
		for (int i = 0; i < chapterButtons.Count; i++) {
			chapterButtons[i].ChapterNumber = i + 1;
		}

		this.SelectedChapter = PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs;
	}

	public void ConfirmChapterSelection() {

		if (SelectedChapter == PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs) {
			Close();
			return;
		}

		// save data before changing chapters
		PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs = this.SelectedChapter;

		// hide navigational buttons
		DCMapCanvas.GetInstance().StatusLayer.DisableButtons();
		DCMapCanvas.GetInstance().StatusLayer.HideStatusLayer();

		BCTransitionHandler.Instance.ShowCutsceneScreen(new Action(ChangeChapters), "CutsceneChapter" + PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs, true);
	}
	
	/// <summary>
	/// Closes this screen and loads the chapter where the player
	/// currently is.
	/// </summary>
	public void ChangeChapters() {
		Close();
		AdventureMapController.enteredMap = false;
		AdventureMapController.GetInstance().LoadChapterWhereThePlayerCurrentlyIsBenzopyreneDiolepoxyde(delegate {
			BCTransitionHandler.Instance.HideActiveScreen();
		});
	}

    protected override void OnBackButtonPressed ()
    {
        Close();
    }

	/// <summary>
	/// Hides this screen and shows the MapHUD.
	/// </summary>
	public void Close() {
        Hide();

        uGUIScreenManager.GetInstance().Show("MapHUD");

    }

    public override void EntranceAnimation()
    {
        isAnimating = true;
        UpdateDisplay();
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
        rectTransform.pivot = new Vector2(.5f, .5f);

        TweenParms tp = new TweenParms();
        tp.Prop("offsetMax", Vector2.zero);
        tp.Prop("offsetMin", Vector2.zero);
        tp.Ease(EaseType.EaseOutBack);
        tp.OnComplete(OnShowCompleted);
        HOTween.To(uiRect, .5f, tp);
    }

    protected override void ExitAnimation()
    {
        isAnimating = true;

        TweenParms tp = new TweenParms();
        tp.Prop("offsetMax", hideOffsetMax);
        tp.Prop("offsetMin", hideOffsetMin);
        tp.Ease(EaseType.EaseOutBack);
        tp.OnComplete(OnHideCompleted);
        HOTween.To(uiRect, .5f, tp);
    }
}
