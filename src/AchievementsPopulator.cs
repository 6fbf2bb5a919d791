/*
 * Drives the achievement list screen. A button asks IxrarexGameCenter to load achievements; when
 * the results arrive through OnLoadAchievement, the old rows are destroyed and one
 * AchievementsUIContainer row is created per achievement. Reset buttons go through
 * IxrarexGameCenter and then refresh every row, and progress is synchronised whenever the
 * application is paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsPopulator : MonoBehaviour, LoadAchievementReceiver {
	[SerializeField]
	private Transform contentParent;

	[SerializeField]
	private GameObject loadingObject;

	[SerializeField]
	private AchievementsUIContainer achievementsUI;

	private List<AchievementsUIContainer> uiContainerList = new List<AchievementsUIContainer>();

	// Use this for initialization
	private void Start () {
		// Registering here is what lets OnLoadAchievement receive results.
		IxrarexGameCenter.Instance.RegisterAchievementReceiver(this);
		loadingObject.SetActive(false);
	}
	
	private void OnApplicationPause(bool paused) {
		if (paused) {
			IxrarexGameCenter.Instance.SynchronizeAchievementData();
		}
	}

	private void ClearChildren() {
		foreach (Transform child in contentParent) {
			Destroy(child.gameObject);  
		}
	}

	public void OnShowUIClicked() {
		// The loading indicator stays visible until OnLoadAchievement hides it.
		loadingObject.SetActive(true);
		IxrarexGameCenter.Instance.LoadAchievementData();
	}

	public void OnResetLocallyClicked() {
		IxrarexGameCenter.Instance.ResetAllAchievementsLocally();
		for (int i = 0; i < uiContainerList.Count; i++) {
			uiContainerList[i].RefreshProgress();
		}
	}

	public void OnResetServerClicked() {
		// The rows refresh once the server reset finishes, whatever its result, since success is
		// not checked.
		IxrarexGameCenter.Instance.ResetAllAchievements(delegate(bool success) {
			for (int i = 0; i < uiContainerList.Count; i++) {
				uiContainerList[i].RefreshProgress();
			}
		});
	}

	public void OnLoadAchievement(LocalAchievement[] achievementList) {
		Debug.Log("Achievement desc length: " + achievementList.Length);
		// Destroy takes effect at the end of the frame. The list is cleared so that resets no
		// longer reach the old rows.
		ClearChildren();
		uiContainerList.Clear();
		loadingObject.SetActive(false);
		for (int i = 0; i < achievementList.Length; i++) {
			AchievementsUIContainer container = Instantiate(achievementsUI, Vector3.zero, Quaternion.identity) as AchievementsUIContainer;
			// Setting parent keeps the world position, so local position and scale are reset
			// afterwards to place the row inside the content.
			container.transform.parent = contentParent;
			container.transform.localPosition = Vector3.zero;
			container.transform.localScale = Vector3.one;
			container.UpdateDiplay(achievementList[i].GetAchievementDescription());
			uiContainerList.Add(container);
		}
	}
}
