/*
 * Manages UI screens that are built on demand from Resources prefabs under uiRoot, tracking which
 * screens are visible and keeping a history for going back. Show loads and caches the prefab and
 * the instance, draws it on top, then calls the screen's own Show. That call comes back into
 * ShowHidden, which hides non-modal predecessors, pushes the name onto the history and activates
 * the screen. Hide deactivates a screen at once or after its Animator outro. Back lets the top
 * screen handle the step, which ends in BackHidden or ExecuteHideCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseUIScreenManager : MonoBehaviour {

    #region comp
	/// The parent UI object that new screens will be attached to
	[SerializeField]
	protected GameObject uiRoot = null;

	/// The screen that is shown when the game starts
	[SerializeField]
	protected string firstScreen = string.Empty;
	
	/// Pull new screen prefabs from here when needed
	[SerializeField]
	protected string screenPrefabLocation = "UI/Screens";
	
	/// Stores all of the screen prefabs found in screenPrefabLocation for easier access later
	private Dictionary<string,GameObject> loadedPrefabs = new Dictionary<string,GameObject>();
	
	/// Stores all of the screens that have been loaded in. Based on name for fast access (make sure to use a unique name for this!)
	protected Dictionary<string,UIScreen> loadedScreens = new Dictionary<string,UIScreen>();
	
	/// Stores the names of all of the loaded screens in Dictionary order
	protected List<string> loadedScreenNames = new List<string>();
	
	/// Stores all of the screens that are in use. This is a List so that modal panels can be shown on top of mutliple screens at once
	protected List<UIScreen> activeScreens = new List<UIScreen>();
	
	/// Stores all of the screens that we have come from so that non-modal screens can be backtracked. This will NOT clear out modal screens that it finds
	private List<string> screenStacks = new List<string>();

	#endregion comp

	protected static BaseUIScreenManager _instance = null;
	public static BaseUIScreenManager Instance {
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
	}

	void Start () 
	{
		// Start runs after every Awake in the scene, so Instance is already set when the first
		// screen calls back into ShowHidden.
		Show(firstScreen);
	}
	
	void Update () {
	
	}

	#region screen operation
	/// <summary>
	/// Returns the cached prefab or loads screenPrefabLocation/screenName from Resources, e.g.
	/// "UI/Screens/Main" for "Main". A missing asset returns null and is not cached, so it is tried
	/// again on every call.
	/// </summary>
	public GameObject GetScreenPrefab(string screenName)
	{
		if(loadedPrefabs.ContainsKey(screenName))
		{
			return loadedPrefabs[screenName];
		}
		else
		{
			UnityEngine.Object loadedPrefab = Resources.Load(screenPrefabLocation + "/" + screenName);
			if(loadedPrefab==null)
				return null;
			GameObject prefabObject = loadedPrefab as GameObject;

			loadedPrefabs.Add(prefabObject.name ,  prefabObject);
			return prefabObject;
		}
	}

	public UIScreen GetActiveScreen(string screenName)
	{
		for(int i = 0; i < this.activeScreens.Count; i++)
		{
			if(this.activeScreens[i].name == screenName)
			{
				return this.activeScreens[i];
			}
		}
		return null;
	}

	public virtual void Show(string screenName)
	{
		GameObject screenPrefab = GetScreenPrefab(screenName);
		// The prefab is loaded before these checks. An already active screen, a missing prefab or
		// a missing uiRoot ends the call with nothing changed.
		if(GetActiveScreen(screenName) != null ||
				screenPrefab == null || 
				uiRoot == null)
			return;

		UIScreen screenInstance;
		if(!loadedScreens.ContainsKey(screenName))
		{
			GameObject panelInstance = (GameObject)GameObject.Instantiate(screenPrefab);
			// Assigning parent keeps the world pose, so the local transform is rewritten just
			// below.
			panelInstance.transform.parent = uiRoot.transform;
			// The object name becomes the key that ScreenName, IsVisible, GetActiveScreen and
			// Remove read back.
			panelInstance.name = screenName;

			screenInstance = panelInstance.GetComponent<UIScreen>();
			// IsKeepTransform keeps the prefab's own placement; otherwise the instance is reset to
			// identity with zeroed layout values.
			if(screenInstance.IsKeepTransform)
				CopyTransformData(panelInstance.transform , screenPrefab.transform);
			else
				CopyTransformData(panelInstance.transform);

			panelInstance.SetActive(false);

			screenInstance = panelInstance.GetComponent<UIScreen>();
			loadedScreens.Add(screenName, screenInstance );
			loadedScreenNames.Add(screenName);
		}
		else
		{
			screenInstance = loadedScreens[screenName];
		}

		// The last sibling is drawn over the other children of uiRoot.
		BringToFront(screenInstance);
		screenInstance.Show();
	}

	public void ShowHidden(string screenName)
	{
		if(GetActiveScreen(screenName) != null ||
				GetScreenPrefab(screenName) == null || 
				uiRoot == null)
			return;

		// Indexes loadedScreens directly, so Show must already have instantiated the screen.
		UIScreen screen = loadedScreens[screenName];

		// Check to see if the screen is modal
		// If it isn't modal, there are no cap on the number of modals
		//	that can come before it.
		if(!screen.IsModal)
			ClearScreen();
		
		// A root screen starts a fresh history and destroys every other loaded screen instance.
		if(screen.IsRootScreen)
			ClearStacks(screenName);

		// A name appears at most once in the history; showing a screen again moves it back to the
		// front.
		if(screenStacks.Contains(screenName) == true)
			screenStacks.Remove(screenName);

		//Set Screen is Active
		activeScreens.Insert((0), screen );
		// Index 0 of both lists is the current screen, and Back, GetScreenComponent and BackHidden
		// read it there.
		screenStacks.Insert(0 , screenName);

		screen.gameObject.SetActive(true);
		if(screen.GetComponent<Animator>() != null)
			screen.GetComponent<Animator>().SetTrigger("Intro");
	}

	public virtual void Hide(string screenName)	
	{
		Hide(screenName, null);
	}

	public virtual void Hide(string screenName, System.Action hideCallback)
	{
		if(!loadedScreens.ContainsKey(screenName))
			return;

		UIScreen screen = loadedScreens[screenName];
		// The screen leaves the active list at once, even while an outro still plays, so IsVisible
		// already reports false.
		activeScreens.Remove(screen);

		if(screen.GetComponent<Animator>() != null)
		{
			// With an Animator the object stays active until DelayHideScene sees the finish state,
			// and only then does the callback run.
			StartCoroutine(DelayHideScene(screen.gameObject, hideCallback));
		}
		else
		{
			screen.gameObject.SetActive(false);
			if(hideCallback != null)
				hideCallback();
		}
	}

	/// <summary>
	/// Fires the screen's outro trigger hash and polls once per frame until layer 0 is in the state
	/// whose hash is finishState. If the controller never reaches that state, the panel stays
	/// active and the callback never runs.
	/// </summary>
	protected IEnumerator DelayHideScene(GameObject panelObject, System.Action hideCallback)
	{	
		Animator currentAnimator = panelObject.GetComponent<Animator>();
		UIScreen screen = panelObject.GetComponent<UIScreen>();
		currentAnimator.SetTrigger(screen.outroTrigger);
			
		while(currentAnimator.GetCurrentAnimatorStateInfo(0).nameHash != screen.finishState){
			yield return null;
		}	
		
		panelObject.SetActive(false);
		if(hideCallback != null)
			hideCallback();

	}

	public bool IsVisible(string screenName)
	{
		for(int i = 0; i < activeScreens.Count; i++)
		{
			if(activeScreens[i].ScreenName == screenName)
				return true;
		}
		return false;
	}

	public void Back()
	{
		if(activeScreens.Count > 0)
			activeScreens[0].OnBack();
	}

	public T GetScreenComponent<T>() where T : Component
	{
		if(activeScreens.Count == 0)
			return null;
		
		return activeScreens[0].gameObject.GetComponent<T>();
	}
	//Screen Operation
	public void BackHidden()
	{
		// Needs an earlier entry to go back to. Example: with history [Options, Main], Options is
		// hidden, then the callback drops it and shows Main, and ShowHidden moves Main to the
		// front again, leaving [Main].
		if(screenStacks.Count > 1)
		{
			Hide(screenStacks[0] , delegate {
				screenStacks.RemoveAt(0);
				Show(screenStacks[0]);
			});
		}
	}

	/// <summary>
	/// Does the same pop-and-show as BackHidden but does not hide the current screen; PlayExitAnim
	/// calls it while its exit clip still plays.
	/// </summary>
	public void ExecuteHideCallback()
	{
		if(screenStacks.Count > 1)
		{
			screenStacks.RemoveAt(0);
			Show(screenStacks[0]);
		}
	}

	/// <summary>
	/// Empties the history and destroys every loaded screen except screenName. i steps back after
	/// each RemoveAt so the entry shifted into that index is still checked.
	/// </summary>
	public void ClearStacks(string screenName)
	{
		screenStacks.Clear();
	
		for(int i = 0; i < loadedScreenNames.Count; i++)
		{
			if(!loadedScreenNames[i].Equals(screenName) && loadedScreens.ContainsKey(loadedScreenNames[i]))
			{
				UIScreen screen = loadedScreens[loadedScreenNames[i]];
				loadedScreens.Remove(screen.ScreenName);
				Destroy(screen.gameObject);
				loadedScreenNames.RemoveAt(i);
				i--;
			}
		}
	}

	protected virtual void ClearScreen()
	{
		// The loop ends only because each UIScreen.Hide routes to Hide(string), which removes that
		// entry from activeScreens.
		while(this.activeScreens.Count > 0)
			this.activeScreens[0].Hide();
	}

	#endregion

	public void Remove(UIScreen uiScreen)
	{
		loadedScreens.Remove(uiScreen.gameObject.name);
		if(activeScreens.Contains(uiScreen))
			activeScreens.Remove(uiScreen);
	}

	#region static utilities
	/// Copies the parameters of positional and rotation data to the 'dest' transform from the 'src'
	public static void CopyTransformData(Transform dest, Transform src=null)
	{
		// Copy the position, rotation, and scale
		if(src)
		{
			dest.transform.localScale = src.transform.localScale;
			dest.transform.localPosition = src.transform.localPosition;
			dest.transform.localRotation = src.transform.localRotation;

			// When dest has a RectTransform, src is expected to have one too; its anchors,
			// offsets, pivot and size are copied so the layout matches the prefab.
			RectTransform destRT = dest.GetComponent<RectTransform>();

			if(destRT)
			{
				RectTransform srcRT = src.GetComponent<RectTransform>();
				destRT.anchoredPosition = srcRT.anchoredPosition;
				destRT.anchorMax = srcRT.anchorMax;
				destRT.anchorMin = srcRT.anchorMin;
				destRT.offsetMax = srcRT.offsetMax;
				destRT.offsetMin =  srcRT.offsetMin;
				destRT.pivot = srcRT.pivot;
				destRT.sizeDelta = srcRT.sizeDelta;
			}
		}
		else
		{
			// Without a source, the local pose resets to identity and any RectTransform gets zero
			// anchors, offsets, pivot and size.
			dest.transform.localScale = Vector3.one;
			dest.transform.localPosition = Vector3.zero;
			dest.transform.localRotation = Quaternion.identity;

			RectTransform destRT = dest.GetComponent<RectTransform>();

			if(destRT)
			{
				destRT.anchorMax = Vector2.zero;
				destRT.anchorMax = Vector2.zero;
				destRT.anchorMin = Vector2.zero;
				destRT.offsetMax = Vector2.zero;
				destRT.offsetMin =  Vector2.zero;
				destRT.pivot = Vector2.zero;
				destRT.sizeDelta = Vector2.zero;
			}
		}
		
	}

	private void BringToFront(UIScreen screen)
	{
		screen.transform.SetSiblingIndex(uiRoot.transform.childCount - 1);
	}
	#endregion

	/// <summary>
	/// Base component for screen prefabs. Its Show, Hide and OnBack go through the manager's
	/// Instance, and it can play legacy enter and exit clips on an Animation component it adds to
	/// itself.
	/// </summary>
	public class UIScreen : MonoBehaviour
	{
		private const string CLIP_ENTER_NAME = "ClipEnter";
		private const string CLIP_EXIT_NAME = "ClipExit";
		

		#region mecanim
		protected const string MECANIM_ENTER_TRIGGER = "Intro";
		protected const string MECANIM_EXIT_TRIGGER = "Outro";
		protected const string MECANIM_FINISH_STATE = "Base Layer.Finish";
		#endregion mecanm


		[SerializeField]
		protected bool isModal = false;
		public string ScreenName
		{ get { return this.gameObject.name; } }
		public bool IsModal
		{ get { return isModal; } }

		[SerializeField]
		protected bool isRootScreen = false;
		public bool IsRootScreen
		{ get { return isRootScreen; } }
		[SerializeField]
		protected bool isKeepTransform = false;
		public bool IsKeepTransform
		{ get { return isKeepTransform; } }

		[SerializeField]
		private AnimationClip enterClip = null;

		[SerializeField]
		private AnimationClip exitClip = null;
		
		private Animation assignedAnimation = null;
		
		[HideInInspector]
		public int introTrigger;
		[HideInInspector]
		public int outroTrigger;
		[HideInInspector]
		public int finishState;
				
		/// <summary>
		/// Set while PlayExitAnim runs, so further OnBack calls are ignored until the clip ends.
		/// </summary>
		private bool isExiting = false;


		protected virtual void Awake() 
		{
			introTrigger = Animator.StringToHash(MECANIM_ENTER_TRIGGER);
			outroTrigger = Animator.StringToHash(MECANIM_EXIT_TRIGGER);
			finishState = Animator.StringToHash(MECANIM_FINISH_STATE);
		}

		protected virtual void OnDestroy() 
		{
			if(BaseUIScreenManager.Instance!=null)
				BaseUIScreenManager.Instance.Remove(this);
		}

		public virtual void Show()
		{
			// Add this.screen to the BaseUIScreenManager
			BaseUIScreenManager.Instance.ShowHidden(ScreenName);

			// Play the intro clip (in a mecanim-friendly way)
			if(enterClip != null)
			{
				PlayEnterAnim();
			}

		}

		public virtual void Hide()
		{
			BaseUIScreenManager.Instance.Hide(ScreenName);
		}
		
		public virtual void Hide(System.Action hideCallback)
		{
			BaseUIScreenManager.Instance.Hide(ScreenName, hideCallback);
		}

		public virtual void OnBack()
		{
			// With an exit clip, the back step happens inside PlayExitAnim; without one, it goes
			// straight to BackHidden.
			if(this.exitClip != null && !this.isExiting)
			{
				StartCoroutine("PlayExitAnim");
				this.isExiting = true;
			}
			else if(!this.isExiting)
			{
				BaseUIScreenManager.Instance.BackHidden();
			}
		}

		#region utilities
		private void PlayEnterAnim()
		{
			VerifyAnimationComponent();
			AttachClipIfNeeded(enterClip, CLIP_ENTER_NAME);
			this.animation.Play(CLIP_ENTER_NAME);
		}
		
		/// <summary>
		/// Starts the exit clip and at once shows the previous screen from the history. It then
		/// waits until the clip stops, clears isExiting and hides this screen.
		/// </summary>
		private IEnumerator PlayExitAnim()
		{
			VerifyAnimationComponent();
			AttachClipIfNeeded(exitClip, CLIP_EXIT_NAME); 
			this.animation.Play(CLIP_EXIT_NAME);
			BaseUIScreenManager.Instance.ExecuteHideCallback();
			while(this.animation != null && this.animation.isPlaying)
			{
				yield return null;
			}
			this.isExiting = false;
			BaseUIScreenManager.Instance.Hide(ScreenName);
		}
		
		private void VerifyAnimationComponent()
		{
			if(assignedAnimation == null)
				assignedAnimation = gameObject.AddComponent<Animation>();
		}
		/// <summary>
		/// Each clip is registered once under a fixed name, so later plays reuse it.
		/// </summary>
		private void AttachClipIfNeeded(AnimationClip clip, string clipName)
		{
			if(assignedAnimation.GetClip(clipName) == null)
				assignedAnimation.AddClip(clip, clipName);
		}	
		#endregion utilities
	}
}
