using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class serve as manager class that holds all the screens of our UI
/// </summary>
public class UIScreenManager : MonoBehaviour {
	/// <summary>
	/// Base class for a screen type in our UI structure. 
	/// This class handles transitions in and out of the screen. 
	/// All screens in the system must inherit from here.
	/// </summary>
	public abstract class UIScreen : MonoBehaviour {
		[SerializeField] private bool isModal;
		[SerializeField] private bool isRootScreen;
		
		/// <summary>
		/// Gets the name of the screen.
		/// This is always the same as the GameObject's name
		/// </summary>
		public string ScreenName { get { return name; } }
		
		/// <summary>
		/// Gets a value indicating whether this instance is modal.
		/// Modal screens are shown on top of the active screens without hiding them.
		/// </summary>
		public bool IsModal { get { return isModal; } }
		
		/// <summary>
		/// Gets a value indicating whether this instance is root screen.
		/// Root screens clear out the stack of screens when shown.
		/// </summary>
		public bool IsRootScreen { get { return isRootScreen; } }
		
		/// <summary>
		/// Raises the destroy event.
		/// This also need to be called in any derived class.
		/// </summary>
		protected virtual void OnDestroy () {
			if (UIScreenManager.Instance != null) {
				UIScreenManager.Instance.Remove(this);
			}
		}
		
		/// <summary>
		/// Shows this instance.
		/// </summary>
		public virtual void Show () {
			UIScreenManager.Instance.ShowHidden(this.ScreenName);
		}
		
		/// <summary>
		/// Hides this instance.
		/// </summary>
		public virtual void Hide () {
			UIScreenManager.Instance.Hide(this.ScreenName);
		}
		
		/// <summary>
		/// Hide this instance with a call back that will be called after the hide animation is completed.
		/// </summary>
		/// <param name="hideCallback">Hide callback.</param>
		public virtual void Hide (System.Action hideCallback) {
			UIScreenManager.Instance.Hide(this.ScreenName, hideCallback);
		}
		
		/// <summary>
		/// Goes back.
		/// </summary>
		public virtual void OnBack () {
			UIScreenManager.Instance.BackHidden();
		}
	}
	
	private static UIScreenManager _instance = null;
	
	/// <summary>
	/// Gets the static instance of this class
	/// </summary>
	public static UIScreenManager Instance { get { return _instance; } }
	
	[SerializeField] private UIRoot uiRoot;
	[SerializeField] private string firstScreen;
	[SerializeField] private string screenPrefabLocation = "UI/Screens";
	
	private Dictionary<string, GameObject> loadedPrefabs = new Dictionary<string, GameObject>();
	private Dictionary<string, UIScreen> loadedScreens = new Dictionary<string, UIScreen>();
	private List<string> loadedScreenNames = new List<string>();
	private List<UIScreen> activeScreens = new List<UIScreen>();
	private List<string> screenStacks = new List<string>();
	
	
	#region Unity Methods
	void Awake () {
		_instance = this;
	}
	
	void Start () {
		Show(firstScreen);
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Back();
		}
	}
	#endregion Unity Methods
	
	#region Local Methods
	
	/// <summary>
	/// Checks if the screen is already loaded in memory.
	/// If it is not, it will load it from disk and return it.
	/// </summary>
	/// <returns>The loaded prefab reference.</returns>
	/// <param name="screenName">Screen name.</param>
	private GameObject GetScreenPrefab (string screenName) {
		if (loadedPrefabs.ContainsKey(screenName)) {
			// existing loaded, just return it
			return loadedPrefabs[screenName];
		}
		
		// try to load the prefab from the default screen prefab location
		Object screen = Resources.Load(screenPrefabLocation + "/" + screenName);
		if (screen == null) {
			// the prefab does not exist, return nothing
			return null;
		} else {
			GameObject go = screen as GameObject;
			loadedPrefabs.Add(screenName, go);
			return go;
		}
	}
	
	/// <summary>
	/// Gets the active screen instance, if there is any.
	/// </summary>
	/// <returns>The active screen.</returns>
	/// <param name="screenName">Screen name.</param>
	private UIScreen GetActiveScreen (string screenName) {
		for (int i = 0; i < activeScreens.Count; i++) {
			if (activeScreens[i].name == screenName) {
				return activeScreens[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Loads a screen from disk and shows it.
	/// </summary>
	/// <param name="screenName">Screen name.</param>
	public void Show (string screenName) {
		if (GetActiveScreen(screenName) != null
			|| GetScreenPrefab(screenName) == null
			|| uiRoot == null
		) {
			return;
		}
		
		UIScreen uiScreen;
		
		// prepare the screen, load it from disk if it is not yet loaded into memory
		if (!loadedScreens.ContainsKey(screenName)) {
			// create the object from the prefab
			GameObject go = Instantiate(GetScreenPrefab(screenName)) as GameObject;
			
			// parent to UIRoot
			go.transform.parent = uiRoot.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.name = screenName;
			
			// inactivate the object to hide from view
			go.SetActive(false);
			
			// store data
			uiScreen = go.GetComponent<UIScreen>();
			loadedScreens.Add(screenName, uiScreen);
			loadedScreenNames.Add(screenName);
		} else {
			uiScreen = loadedScreens[screenName];
		}
		
		// show it
		uiScreen.Show();
	}
	
	/// <summary>
	/// Shows the hidden screen.
	/// </summary>
	/// <param name="screenName">Screen name.</param>
	private void ShowHidden (string screenName) {
		if (GetActiveScreen(screenName) != null
			|| GetScreenPrefab(screenName) == null
			|| uiRoot == null
		) {
			return;
		}
		
		UIScreen uiScreen =  loadedScreens[screenName];
		
		// enable Screen Modality
		if (!uiScreen.IsModal) {
			ClearScreen();
		}
		
		if (uiScreen.IsRootScreen) {
			ClearStacks(screenName);
		}
		
		// store data
		if (screenStacks.Contains(screenName)) {
			screenStacks.Remove(screenName);
		}
		activeScreens.Insert(0, uiScreen);
		screenStacks.Insert(0, screenName);
		
		// activate
		uiScreen.gameObject.SetActive(true);

		if (uiScreen.gameObject.GetComponent<Animator>() != null) {
			uiScreen.gameObject.GetComponent<Animator>().SetTrigger("Intro");
		}
	}
	
	/// <summary>
	/// Hides the specified screen.
	/// </summary>
	/// <param name="screenName">Screen name.</param>
	public void Hide (string screenName) {
		Hide(screenName, null);
	}
	
	/// <summary>
	/// Hides the specified screen, and execute the given callback afterwards.
	/// </summary>
	/// <param name="screenName">Screen name.</param>
	/// <param name="hideCallback">The callback to execute after hiding this screen.</param>
	public void Hide (string screenName, System.Action hideCallback) {
		if (!loadedScreens.ContainsKey(screenName)) {
			return;
		}
        UIScreen uiScreen = loadedScreens[screenName];
		activeScreens.Remove(uiScreen);
        if (uiScreen.gameObject.GetComponent<Animator>() != null) {
            StartCoroutine(DelayHideScene(uiScreen.gameObject, hideCallback));
        } else {
            uiScreen.gameObject.SetActive(false);
            if (hideCallback != null) {
                hideCallback();
            }
        }
	}
	
	/// <summary>
	/// Routine that hides the panel after waiting for animation are finished
	/// </summary>
	/// <returns>The hide scene.</returns>
	/// <param name="panelObject">The panel gameObject key</param>
	private IEnumerator DelayHideScene(GameObject panelObject, System.Action hideCallback) {
		Animator currentAnimator = panelObject.GetComponent<Animator>();
		currentAnimator.SetTrigger("Outro");
		
		while(!currentAnimator.GetCurrentAnimatorStateInfo(0).IsName("IdleOutro")) {
			yield return null;
		}
		
        panelObject.SetActive(false);
        if (hideCallback != null) {
            hideCallback();
        }
    }
	
	
	/// <summary>
	/// Determines whether the specified screen is active
	/// </summary>
	/// <returns><c>true</c> if this instance is visible the specified screenName; otherwise, <c>false</c>.</returns>
	/// <param name="screenName">Screen name.</param>
	public bool IsVisible (string screenName) {
		for (int i = 0; i < activeScreens.Count; i++) {
			if (activeScreens[i].ScreenName == screenName) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Goes back.
	/// </summary>
	public void Back () {
		if (activeScreens.Count > 0) {
			activeScreens[0].OnBack();
		}
	}
	
	/// <summary>
	/// Returns a component of a given type from the Active (Top Stack) Screen.
	/// </summary>
	/// <typeparam name="T">The type of component being searched for.</typeparam>
	public T GetScreenComponent<T> () where T : Component {
		if(activeScreens.Count == 0) { return null; }
		
		// accessing the first element in the list only to retrieve the Active Screen from the Active Screen Stack
		Component thisComp = activeScreens[0].gameObject.GetComponent( typeof(T) );
		return thisComp as T;
	}
	
	/// <summary>
	/// Goes back and show the previously displayed screen.
	/// </summary>
	private void BackHidden () {
		// allow back to previous screen in the stack, do not allow if the current screen is the first to be shown
		if (screenStacks.Count > 1) {
			Hide(screenStacks[0], delegate() {
				// remove the current screen from the stack
				screenStacks.RemoveAt(0);
				// show the previous screen
				Show( screenStacks[0] );
			} );
		}
	}
	
	/// <summary>
	/// Clears the stacks and destroys every other loaded screen.
	/// </summary>
	private void ClearStacks (string screenName) {
		screenStacks.Clear();
		
		for (int i = 0; i < loadedScreenNames.Count; i++) {
			string lsn = loadedScreenNames[i];
			if (!lsn.Equals(screenName) && loadedScreens.ContainsKey(lsn)) {
				UIScreen uiScreen = loadedScreens[lsn];
				loadedScreens.Remove(uiScreen.ScreenName);
				Destroy(uiScreen.gameObject);
				loadedScreenNames.RemoveAt(i);
				i--;
			}
		}
	}
	
	/// <summary>
	/// Clear the active screens.
	/// </summary>
	private void ClearScreen () {
		while (activeScreens.Count > 0) {
			activeScreens[0].Hide();
		}
	}
	
	private void Remove (UIScreen uiScreen) {
		loadedScreens.Remove(uiScreen.gameObject.name);
		if (activeScreens.Contains(uiScreen)) {
			activeScreens.Remove(uiScreen);
		}
	}
	#endregion Local Methods
}
