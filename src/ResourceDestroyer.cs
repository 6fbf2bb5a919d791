using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceDestroyer : MonoBehaviour
{
	private void Start ()
	{
		base.StartCoroutine (CleanupRoutine ());
	}

	IEnumerator CleanupRoutine ()
	{
		yield return new WaitForSeconds (0.2f);

		GC.Collect ();

		yield return 0; // skip one frame

		yield return Resources.UnloadUnusedAssets ();

		if (!DiggyCubesGameScene.DISABLE_LOGS) {
			Debug.Log ("Passing by Resource Destroyer.");
		}

		if (SceneTransitionManager.ShowFirstCutscene) {
			// show the introduction cutscene
			BCTransitionHandler.Instance.ShowCutsceneScreen (LoadNextScene, "CutsceneChapter1", true);
		} else {
			LoadNextScene ();
		}
	}

	void LoadNextScene ()
	{
		if (Application.HasProLicense ()) {
			// allow async loading if on Unity Pro
			Application.LoadLevelAsync (SceneTransitionManager.TargetSceneName);
		} else {
			// fallback to regular loading, causing slight pause
			Application.LoadLevel (SceneTransitionManager.TargetSceneName);
		}
	}
}
