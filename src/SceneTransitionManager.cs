/*
 * Static scene switching that records the requested target and previous scene, then always loads a
 * scene named ResourceDestroyer, either directly or as the transition handler's loading-screen
 * callback.
 */
using UnityEngine;

public class SceneTransitionManager {

	static string prevSceneName;
	static string targetSceneName;

	public static string PrevSceneName{
		get{ return prevSceneName; }
	}

	public static string TargetSceneName{
		get{ return targetSceneName; }
	}

	static Color cameraColor = Color.black;
	public static Color CameraColor{
		get{ return cameraColor; }
		set{ cameraColor = value; }
	}

	static bool showFirstCutscene = false;
	public static bool ShowFirstCutscene{
		get{ return showFirstCutscene; }
	}

	public static void ChangeScene(string target, bool toCutscene = false){
		showFirstCutscene = toCutscene;
		// The previous scene is whatever target was last requested here, so it is null before the
		// first call.
		prevSceneName = targetSceneName;
		targetSceneName = target;
		
		if(BCTransitionHandler.Instance != null)
			BCTransitionHandler.Instance.ShowLoadingScreen(() => { LoadResourceDestroyer(); });
		else
			LoadResourceDestroyer();
	}

	/// <summary>
	/// Sets the previous scene explicitly and leaves ShowFirstCutscene unchanged.
	/// </summary>
	public static void ChangeScene(string target, string previous){
		prevSceneName = previous;
		targetSceneName = target;
		
		if(BCTransitionHandler.Instance != null)
			BCTransitionHandler.Instance.ShowLoadingScreen(() => { LoadResourceDestroyer(); });
		else
			LoadResourceDestroyer();
	}

	private static void LoadResourceDestroyer()
	{
		// Async loading is used only when a Pro license is reported.
		if (Application.HasProLicense())
			Application.LoadLevelAsync("ResourceDestroyer");
		else 
			Application.LoadLevel("ResourceDestroyer");
	}
	
}
