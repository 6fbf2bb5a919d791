/*
 * Switches scenes by loading the next one additively, then tearing down the old one. The current
 * camera and scene holder are first renamed with a Prev prefix, so GameObject.Find afterwards
 * returns the new scene's objects while the held references still reach the old ones. A loader
 * prefab covers the switch, and the state field refuses further loads until the coroutine ends.
 */
using System;
using System.Collections;

using UnityEngine;

public class M3SceneManager : MonoBehaviour {
	/// <summary>
	/// Every loaded scene must contain objects with exactly these names, because the new scene's
	/// camera and holder are located by GameObject.Find after loading.
	/// </summary>
	public string CameraName = "Camera";
	public string SceneHolderName = "SceneHolder";
	
	//transform of a miniloader, autohide when swithing scene is finish
	public Transform MiniLoaderPerfab;
	public bool removeUnusedAssetsWhenSwitchingScenes = true;
	private Transform miniLoader;
	private string currentSceneName;
	private string prevSceneName;
	//makes sure that only one scene is loaded at a time.
	private State state = State.Normal;

	private static M3SceneManager instance;

	public delegate int GetLastUnlocedkWorldIdDelegate();

	private GetLastUnlocedkWorldIdDelegate getLastUnlocedkWorldIdDelegate;

	public void SetGetLastUnlockedWorldIdCallback (GetLastUnlocedkWorldIdDelegate getLastUnlockedWorldId) {
		this.getLastUnlocedkWorldIdDelegate = getLastUnlockedWorldId;
	}

	/// <summary>
	/// Each Awake overwrites instance, so the latest awakened manager is the one GetInstance
	/// returns.
	/// </summary>
	void Awake () {
		instance = this;
	}

	
	public static M3SceneManager GetInstance () {
		if (instance == null) {
			throw new MissingReferenceException ("M3SceneManager instance does not exist");
		}
		return instance; 
	}

	public static bool HasInstance () {
		return instance != null;
	}

	/// <summary>
	/// Does nothing before a second scene has loaded. The stored name is already resolved, so going
	/// back to AdvScene3 loads it directly without another world lookup.
	/// </summary>
	public void LoadPreviousScene (string parameter = null) {
		if (string.IsNullOrEmpty (prevSceneName)) {
            return;
        }

		LoadScene (prevSceneName, parameter);
    }
	
	/// <summary>
	/// A call made while a switch is running is dropped, not queued.
	/// </summary>
	public void LoadScene (string sceneName, string param = null) {
		if (this.state != State.Normal) {
			return;
		}

		this.state = State.Loading;
		prevSceneName = currentSceneName;
		currentSceneName = sceneName;

		// AdvScene gets a world id appended: a selected level in world 2 loads AdvScene2; with no
		// selected level the id comes from the callback, which must have been registered first.
		if (currentSceneName == "AdvScene") {
			if (LevelDataManager.GetSelectedLevelData() != null) {
				currentSceneName = currentSceneName + LevelDataManager.GetWorldIdByLevelId(LevelDataManager.GetSelectedLevelData().id);
			} else {
				currentSceneName = currentSceneName + getLastUnlocedkWorldIdDelegate();
			}
		}
		StartCoroutine (loadSceneCoroutine (currentSceneName, param));
	}

	private IEnumerator loadSceneCoroutine (string targetSceneName, string param = null) {
		//using visible game object as the destroy mark
		GameObject camera = GameObject.Find (CameraName);
		GameObject sceneHolder = GameObject.Find (SceneHolderName);

		if (camera) {
			camera.name = "Prev" + CameraName;
		}

		if (sceneHolder) {
			sceneHolder.name = "Prev" + SceneHolderName;
		}
		// The loader appears at the old camera's x and y, or the origin without a camera, and its
		// one-second wait runs before loading starts.
		yield return StartCoroutine (instantiateMiniLoader (camera ? camera.transform.position : Vector3.zero));

		if (Application.HasProLicense ()) {
			AsyncOperation async = Application.LoadLevelAdditiveAsync (targetSceneName);
			yield return async;
		} else {
			Application.LoadLevelAdditive (targetSceneName);
			yield return 0;
		}
		
		// The new scene's camera is activated and handed to the input manager before the old scene
		// is destroyed.
		GameObject scene = GameObject.Find (SceneHolderName);
		M3BaseScene baseScene = scene.GetComponent<M3BaseScene>();
		baseScene.MainCamera.gameObject.SetActive(true);
		M3InputManager.GetInstance().Init(baseScene.MainCamera);
		
		// The old scene hears AboutToDestroy before its objects go, and the new scene's Init runs
		// only after that cleanup and its 0.1 second wait.
		if (sceneHolder) {
			sceneHolder.GetComponent<M3BaseScene> ().AboutToDestroy ();
		}
		yield return StartCoroutine (deleteObjectsAndUnloadResuoruce (camera, sceneHolder));
		
		baseScene.Init (param);
		
		yield return StartCoroutine (removeMiniLoader ());
		// Fixed waits add 2.1 seconds (1 + 0.1 + 1) to each switch, during which LoadScene refuses
		// new requests.
		this.state = State.Normal;
	}

	// Delete gameobjects and all its children 
	// and let Mono GC and Unity unload unused resources
	private IEnumerator deleteObjectsAndUnloadResuoruce (params GameObject[] destroyObjects) {

		foreach (GameObject obj in destroyObjects) {
			if (obj == null) {
				continue;
			}

			foreach (Transform children in obj.transform) {
				GameObject.Destroy (children.gameObject);
			}
			GameObject.Destroy (obj);
		}

		if (removeUnusedAssetsWhenSwitchingScenes) {
			Resources.UnloadUnusedAssets ();
			GC.Collect();
		}

		yield return new WaitForSeconds (0.1f);
	}

	private IEnumerator instantiateMiniLoader (Vector3 cameraPosition) {
		Vector3 pos = new Vector3(cameraPosition.x, cameraPosition.y, 0);
		miniLoader = Instantiate (MiniLoaderPerfab, pos, Quaternion.identity) as Transform;
		yield return new WaitForSeconds (1f);
	}

	private IEnumerator removeMiniLoader () {
		yield return new WaitForSeconds (1f);
		Destroy(miniLoader.gameObject);
	}

	private void setMiniLoaderPosition (Vector3 postion, float scale) {
		Vector3 newPosition = new Vector3 (postion.x, postion.y, 0);
		miniLoader.position = newPosition;
		miniLoader.localScale = new Vector3 (scale, scale, 1);
	}
	
	private void resetMiniLoaderLocalPosition () {
		miniLoader.localPosition = new Vector3 (0, 0, 10);
	}

	enum State {
		Normal,
		Loading,
		WaitingForUserResponse
	}
}
