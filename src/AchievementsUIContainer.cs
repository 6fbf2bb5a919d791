/*
 * One row of the achievement list. It keeps its achievement's local ID and both description texts;
 * each time RefreshProgress runs, it looks up the live LocalAchievement through IxrarexGameCenter
 * to show the percentage and the matching description.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementsUIContainer : MonoBehaviour {
	[SerializeField]
	private Text achievementTitle;

	[SerializeField]
	private Text achievementDesc;

	[SerializeField]
	private Text progress;

	[SerializeField]
	private RawImage imageLogo;

	private string achievementLocalID;
	private string unachievedDescString;
	private string achievedDescString;

	private void Start () {
	
	}

	public void UpdateDiplay(ConcreteAchievementDescription achievementDescription) {
		achievementLocalID = achievementDescription.GetLocalID();
		achievementTitle.text = achievementDescription.title;
		unachievedDescString = achievementDescription.unachievedDescription;
		achievedDescString = achievementDescription.achievedDescription;
		// This achieved text is replaced straight away by RefreshProgress below.
		achievementDesc.text = achievedDescString;
		imageLogo.texture = achievementDescription.image;
		RefreshProgress();
	}

	/// <summary>
	/// The achievement must be known to IxrarexGameCenter under the stored ID, since the lookup
	/// result is used without a check. A count of 1 out of 3 shows "33.333 %".
	/// </summary>
	public void RefreshProgress() {
		LocalAchievement localAchievement = IxrarexGameCenter.Instance.FindAchievementByLocalId(achievementLocalID);
		progress.text = localAchievement.GetPercentCompleted().ToString() + " %";
		// At 100 percent or more the achieved text is shown, otherwise the unachieved one.
		achievementDesc.text = localAchievement.GetPercentCompleted() >= 100 ? achievedDescString : unachievedDescString;
	}

	public void OnReportProgressClicked() {
		LocalAchievement localAchievement = IxrarexGameCenter.Instance.FindAchievementByLocalId(achievementLocalID);
		// Each click adds 3 to the counter, and the row refreshes only when the callback reports
		// success.
		IxrarexGameCenter.Instance.IncrementProgress(achievementLocalID, 3, OnSuccessReportProgress);
	}

	public void OnResetClicked() {
		IxrarexGameCenter.Instance.ResetAchievement(achievementLocalID);
		RefreshProgress();
	}

	private void OnSuccessReportProgress(bool success, LocalAchievement localAchievement) {
		if (success) {
			RefreshProgress();
		}
	}
}
