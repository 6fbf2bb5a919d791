/*
 * One chapter in the chapter select screen. The screen numbers its buttons in order; a button
 * shows its chapter number, can be pressed only once the chapter's first level is unlocked, and
 * pressing it makes its chapter the screen's selected one, which lights this button.
 */
using UnityEngine;
using UnityEngine.UI;

public class DCChapterSelectScreenButton : MonoBehaviour {

	[SerializeField] private DCChapterSelectScreen chapterSelectScreen;
	[SerializeField] private Button button;
	[SerializeField] private Text chapterLabel;
	[SerializeField] private GameObject selectedView;

	private int chapterNumber;

	public int ChapterNumber {
		get {
			return chapterNumber;
		}
		set {
			chapterNumber = value;
			chapterLabel.text = chapterNumber.ToString();
			button.interactable = IsChapterUnlocked();
		}
	}

	public void SetSelected(bool isSelected) {
		selectedView.SetActive(isSelected);
	}

	public void OnClick() {
		if(IsChapterUnlocked()) {
			chapterSelectScreen.SelectedChapter = chapterNumber;
		}
	}

	private bool IsChapterUnlocked() {
		AdventureData adventureData = LevelDataManager.adventureData;
		if(adventureData == null) {
			return false;
		}

		foreach(ChapterData chapter in adventureData) {
			if(chapter.ChapterId == chapterNumber) {
				return PlayerProfile.GetInstance().GetLastUnlockedLevel() >= chapter.FirstLevelId;
			}
		}
		return false;
	}
}
