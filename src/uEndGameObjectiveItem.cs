/*
 * Shows one objective result as an icon, an achieved/target count and an optional check or fail
 * mark. UpdateCount stores both counts, writes the text and then refreshes the marks.
 */
using UnityEngine;
using UnityEngine.UI;

public class uEndGameObjectiveItem : MonoBehaviour {
	[SerializeField]
	private Image spriteIcon;
	
	[SerializeField]
	private Text objectiveCount;

	[SerializeField]
	private Image checkMark;

	[SerializeField]
	private Image failMark;
	
	private int achievedCount;
	private int targetCount;

	// Use this for initialization
	void Start () {
	
	}

	public void ChangeSpriteIcon2D(Sprite newSprite) {
		spriteIcon.sprite = newSprite;
	}

	public void UpdateCount(int achievedCount, int targetCount) {
		// Using the value as its own maximum only lifts negatives to 0, so -2 of 5 shows as 0/5.
		this.achievedCount = Mathf.Clamp(achievedCount, 0, achievedCount);
		this.targetCount = targetCount;

		objectiveCount.text = this.achievedCount + "/" + this.targetCount;

		UpdateMarkIcon();
	}

	private void UpdateMarkIcon() {
		// Without both marks assigned, only the text updates.
		if(checkMark == null || failMark == null) return;

		checkMark.gameObject.SetActive(false);
		failMark.gameObject.SetActive(false);
		
		// Reaching or passing the target shows the check, as in 5/5 or 6/5.
		if(achievedCount >= targetCount) {
			checkMark.gameObject.SetActive(true);
		} else {
			failMark.gameObject.SetActive(true);
		}
	}

	void OnDestroy() {
		spriteIcon = null;
		objectiveCount = null;
		checkMark = failMark = null;
	}
}
