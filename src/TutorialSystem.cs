/*
 * Runs in-game tutorials as a scene-wide singleton. A level, event or map tutorial is loaded only
 * when the player profile does not yet mark it complete and no other tutorial is loaded. Once
 * started, it advances only when the input its current step's ActionClose waits for arrives (tap,
 * match, button click, window close, timeout and so on). While a step runs, the flow calls back
 * into the public presentation methods to place masks, throb board pieces, show mascots, messages,
 * hand and drag animations, and pan cameras; Clear undoes that visual state and returns pooled
 * masks and animations to their inactive stacks. EndTutorial resets everything, can load a
 * follow-up event tutorial and fires the completion callback, while game input code queries the
 * Is... properties and tile checks to decide which moves and clicks are allowed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake stores each new component in the static instance, so the one that woke most recently is
/// what Instance returns until OnDestroy sets it back to null.
/// </summary>
public class TutorialSystem : MonoBehaviour
{
	//Prefabs path
	private const string MASCOTS_PATH = "Prefabs/PUBMascots/";

	//Mask overlay
	private const float MASK_DEPTH = -1f;

	//Tutorial
	private static TutorialSystem instance = null;
	/// <summary>
	/// Null when no tutorial is loaded. The Check*Tutorial methods and StartMapPUBDialog set it,
	/// and EndTutorial and OnDestroy clear it. While it is non-null, CheckForTutorial and
	/// StartMapPUBDialog refuse to load another tutorial.
	/// </summary>
	private ATutorialFlow currentTutorial = null;

	//Mask
	[SerializeField] private GameObject dim = null;
	/// <summary>
	/// Every mask handed out by GetMask is parented here, and ApplyMaskToUI copies this object's
	/// layer onto UI masks so they render with the other masks.
	/// </summary>
	[SerializeField] private GameObject maskParent = null;
	[SerializeField] private GameObject animParent = null;
	/// <summary>
	/// These prefabs are instantiated only when the matching inactive pool is empty; after that,
	/// masks are reused through the stack pairs below.
	/// </summary>
	[SerializeField] private GameObject roundMaskPrefab = null;
	[SerializeField] private GameObject tileMaskPrefab = null;
	[SerializeField] private GameObject noDimHighlightPrefab = null;
	[SerializeField] private DiggyCubesGameScene gameScene = null;
	[SerializeField] private Camera tutorialCamera = null;
	[SerializeField] private Camera animCamera = null;
	[SerializeField] private Camera uGuiCamera = null;
	[SerializeField] private Camera markersCamera = null;
	[SerializeField] private Camera upperUICamera = null;

	//Banner/Bubble
	[SerializeField] private BCCinematicsBanner banner = null;
	[SerializeField] private GameObject speakerBubble = null;
	[SerializeField] private Text speakerName = null;
	[SerializeField] private GameObject textBubble = null;
	[SerializeField] private Text text = null;


	//Mascot
	[SerializeField] private Dictionary<string, BCMascot> mascotPool = null;
	/// <summary>
	/// Each mascot slot points into mascotPool. The pooled GameObject is renamed to its pool key,
	/// which lets UseMascotGeneric compare mascot.name with the requested name to tell whether the
	/// slot already shows that mascot.
	/// </summary>
	[SerializeField] private BCMascot currentMascot;
	/// <summary>
	/// These are local positions under animParent: a mascot slides from its hide position to its
	/// show position when it enters, and back to hide when it is cleared.
	/// </summary>
	[SerializeField] private Vector3 mascotHidePos;
	[SerializeField] private Vector3 mascotShowPos;
	[SerializeField] private BCMascot currentMascot2;
	[SerializeField] private Vector3 mascot2HidePos;
	[SerializeField] private Vector3 mascot2ShowPos;

	//Animations
	[SerializeField] private GameObject[] animationPrefabs = null;

	/// <summary>
	/// Set by ActionSkipped and reset by StartTutorial and by every Clear. If it is still true when
	/// Clear runs with isEnd, DCWaitForInputState.ActionSkipTutorialEnded is called first.
	/// </summary>
	private bool actionSkipped = false;

	//Masks
	private Stack<GameObject> inactiveTileMasks = null;
	/// <summary>
	/// Each mask kind keeps an inactive/active stack pair. GetMask pops from inactive (or
	/// instantiates) and pushes onto active, and Clear deactivates every active mask and pushes it
	/// back onto inactive. The stacks stay null until first use.
	/// </summary>
	private Stack<GameObject> activeTileMasks = null;

	private Stack<GameObject> inactiveRoundMasks = null;
	private Stack<GameObject> activeRoundMasks = null;

	private Stack<GameObject> inactiveNoDimHighlight = null;
	private Stack<GameObject> activeNoDimHighlight = null;

	//UI
	private Tweener cameraCenterMovement = null;

	//Animation
	private Dictionary<string, Stack<GameObject>> inactiveAnimations;
	/// <summary>
	/// Both dictionaries are keyed by animation name, which is also the prefab name in
	/// animationPrefabs. Clear moves every active instance into the inactive stack of the same name
	/// so CreateAnimation can reuse it.
	/// </summary>
	private Dictionary<string, Stack<GameObject>> activeAnimations;

	//Raycasters
	[SerializeField] private GraphicRaycaster uiRaycaster = null;
	[SerializeField] private GraphicRaycaster markersRaycaster = null;
	[SerializeField] private GraphicRaycaster upperUiRaycaster = null;

	//Map drag
	[SerializeField] private DCMapCameraPan mapDrag = null;

	//Drag anim.
	[SerializeField] private GameObject dragGO = null;
	[SerializeField] private TutorialDragAnimation dragArrow;
	/// <summary>
	/// Holds only the newest drag sequence. CreateDragAnimation and Clear kill it if it has
	/// started, and Pause/ResumeDragAnimation act on it.
	/// </summary>
	private Sequence dragSequence = null;
	/// <summary>
	/// Kept so Clear can stop a pending repeat of a non-looping drag animation.
	/// </summary>
	private IEnumerator dragRepeater = null;

	//Throbs
	private Stack<DCCube> throbbingCubes = null;
	/// <summary>
	/// Every piece that ThrobMe was called on is pushed here so Clear can call StopThrob on each
	/// one; a piece throbbed twice is pushed twice.
	/// </summary>
	private Stack<DCTile> throbbingTiles = null;
	private Stack<DCBlocker> throbbingBlockers = null;

	//Tap to continue
	private TapButtonData currentTapData;
	/// <summary>
	/// Kept so Clear can stop a pending timeout before it advances the tutorial.
	/// </summary>
	private IEnumerator timeoutRoutine = null;
	[SerializeField] private GameObject handTapAnimation = null;

	/// <summary>
	/// Invoked at most once, by EndTutorial, which then sets it to null.
	/// </summary>
	private Action onTutorialComplete;

	[SerializeField] private int focusLayerOffset = 50;
	public static TutorialSystem Instance { get { return instance; } }

	/// <summary>
	/// A tutorial loaded by CheckForTutorial but not yet started counts as active here, yet
	/// TutorialStarted and IsInTutorial are still false for it.
	/// </summary>
	public bool HasActiveTutorial { get { return currentTutorial != null; } }

	//Check if tutorial functions started but not necessarily ended.
	public bool TutorialStarted { get { return currentTutorial != null && currentTutorial.HasStarted(); } }

	/// <summary>
	/// Most gates below build on this. When it is false, input checks fall back to their permissive
	/// answers so normal play is not blocked.
	/// </summary>
	public bool IsInTutorial { get { return currentTutorial != null && currentTutorial.HasStarted() && !currentTutorial.HasEnded(); } }

	/// <summary>
	/// KEEP counts both as a match step here and as a tap step in IsTapToContinue.
	/// </summary>
	public bool IsActionMatch { get { return IsInTutorial && (currentTutorial.GetActionClose() == ActionClose.MATCH || currentTutorial.GetActionClose() == ActionClose.KEEP); } }

	public bool ForceUseGacha { get { return IsInTutorial && currentTutorial.GetActionClose() == ActionClose.USE_GACHA; } }

	/// <summary>
	/// Returns true whenever no tutorial step is running, so taps outside tutorials are always
	/// valid; the IsInTutorial inside the second operand is already implied by the first.
	/// </summary>
	public bool IsTapToContinue { get { return !IsInTutorial || (IsInTutorial && (currentTutorial.GetActionClose() == ActionClose.TAP || currentTutorial.GetActionClose() == ActionClose.KEEP || currentTutorial.GetActionClose() == ActionClose.TAP_OR_TIMEOUT)); } }
	/// <summary>
	/// Like IsTapToContinue, this returns true outside tutorials and, inside one, only for
	/// ANY_INPUT steps.
	/// </summary>
	public bool IsAnyInputValid { get { return !IsInTutorial || (IsInTutorial && currentTutorial.GetActionClose() == ActionClose.ANY_INPUT); } }

	/// <summary>
	/// Casts to LevelTutorialFlow for any non-MAP type, which covers LEVEL and EVENT, both of which
	/// the Check methods build as LevelTutorialFlow.
	/// </summary>
	public bool EnterPauseBoard { get { return IsInTutorial && currentTutorial.GetType() != TutorialType.MAP && ((LevelTutorialFlow)currentTutorial).EnterPauseBoard; } }

	public bool IsInTimeOut { get { return IsInTutorial && (currentTutorial.GetActionClose() == ActionClose.TIMEOUT || currentTutorial.GetActionClose() == ActionClose.TAP_OR_TIMEOUT); } }

	public bool IsForceTapBtn { get { return IsInTutorial && currentTutorial.GetActionClose() == ActionClose.BUTTON_CLICK; } }

	public bool IsWindowClosed { get { return IsInTutorial && currentTutorial.GetActionClose () == ActionClose.ON_WINDOW_CLOSED; } }

	/// <summary>
	/// Only LEVEL tutorials report their last close action; EVENT tutorials return NONE even though
	/// they share the LevelTutorialFlow class.
	/// </summary>
	public ActionClose GetLastAction { get { if(!HasActiveTutorial)return ActionClose.NONE; if(currentTutorial.GetType() != TutorialType.LEVEL) return ActionClose.NONE; return ((LevelTutorialFlow)currentTutorial).LastActionClose;}}

	/// <summary>
	/// Defaults to true with no tutorial or a non-LEVEL one, so the UI only waits when a level
	/// tutorial asks for it.
	/// </summary>
	public bool ImmediatelyShowUI { get { if(!HasActiveTutorial)return true; if(currentTutorial.GetType() != TutorialType.LEVEL) return true; return ((LevelTutorialFlow)currentTutorial).ImmediatelyShowUI;}}

	/// <summary>
	/// Returns an empty string unless a tutorial step is running.
	/// </summary>
	public string TutorialTarget {
		get {
			if (!IsInTutorial) {
				return string.Empty;
			} else {
				return currentTutorial.GetTutorialId ();
			}
		}
	}

	/// <summary>
	/// Advances only for steps that close on ON_INPUTSTATE_ENTER; every other call is ignored.
	/// </summary>
	public void OnWaitForInputEnter (){
		if (!IsInTutorial) {
			return;
		}
		if (currentTutorial.GetActionClose () != ActionClose.ON_INPUTSTATE_ENTER) {
			return;
		}
		currentTutorial.ProgressTutorial ();
	}

	/// <summary>
	/// Taps are also ignored while HighlightUI is still tweening the camera, because the mask for
	/// that step is only placed when the tween completes.
	/// </summary>
	public void OnTap()
	{
		if(!IsInTutorial)
		{
			return;
		}
		if(currentTutorial.GetActionClose() != ActionClose.TAP && currentTutorial.GetActionClose() != ActionClose.TAP_OR_TIMEOUT)
		{
			return;
		}
		if(cameraCenterMovement != null && !cameraCenterMovement.isComplete)
		{
			return;
		}

		currentTutorial.ProgressTutorial();
	}

    /// <summary>
    /// Only LEVEL tutorials advance here; a MATCH step in an EVENT tutorial is not advanced by this
    /// method.
    /// </summary>
    public void OnMatch()
    {
        if (!IsInTutorial)
        {
            return;
        }
		if(currentTutorial.GetType() != TutorialType.LEVEL)
		{
			return;
		}
        if (currentTutorial.GetActionClose() != ActionClose.MATCH)
        {
            return;
        }

        currentTutorial.ProgressTutorial();
    }

    /// <summary>
    /// Advances only while the running step waits for USE_GACHA.
    /// </summary>
    public void OnGachaUsed()
    {
        if(!IsInTutorial)
        {
            return;
        }
        if(currentTutorial.GetActionClose() != ActionClose.USE_GACHA)
        {
            return;
        }
        currentTutorial.ProgressTutorial();
    }

		/// <summary>
		/// Advances only while the running step waits for ON_WINDOW_CLOSED.
		/// </summary>
		public void OnWindowClosed()
		{
				if(!IsInTutorial)
				{
					return;
				}
				if(currentTutorial.GetActionClose() != ActionClose.ON_WINDOW_CLOSED)
				{
					return;
				}
				currentTutorial.ProgressTutorial();
		}

	/// <summary>
	/// The return value tells the caller whether the click may go ahead. Outside tutorials every
	/// click is allowed. During a step that does not wait for BUTTON_CLICK, every click is refused.
	/// During a BUTTON_CLICK step with no tap data, clicks pass without advancing.
	/// </summary>
	public bool OnButtonClick(string className, string methodName)
	{
		if(!IsInTutorial)
		{
			return true;
		}
		if(currentTutorial.GetActionClose() !=  ActionClose.BUTTON_CLICK)
		{
			return false;
		}
		if(currentTapData == null)
		{
			return true;
		}
		// Both names must match exactly: with componentName "A" and methodName "B", a click
		// ("A","B") advances and returns true, while ("A","C") returns false.
		bool validClick = currentTapData.componentName == className && currentTapData.methodName == methodName;

		if(validClick)
		{
			currentTutorial.ProgressTutorial();
			return true;
		}
		else
		{
			return false;
		}
	}

    /// <summary>
    /// Advances only for ANY_INPUT steps; once IsInTutorial has passed, IsAnyInputValid reduces to
    /// that check.
    /// </summary>
    public void OnAnyInput()
    {
        if (!IsInTutorial)
        {
            return;
        }

        if (!IsAnyInputValid)
        {
            return;
        }

        currentTutorial.ProgressTutorial();
    }

    /// <summary>
    /// Advances whatever the current step waits for, as long as a step is running.
    /// </summary>
    public void ForceProgressTutorial()
    {
        if (!IsInTutorial)
        {
            return;
        }

        currentTutorial.ProgressTutorial();
    }

	/// <summary>
	/// Registers the singleton; nothing here loads a tutorial.
	/// </summary>
	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Destroys the pooled mascot GameObjects, kills any camera-centering tween, empties the mask
	/// and animation stacks and drops the references, so nothing can reach this component through
	/// Instance afterwards.
	/// </summary>
	void OnDestroy()
	{
		instance = null;
		currentTutorial = null;

		dim = maskParent = animParent = roundMaskPrefab = tileMaskPrefab = null;
		gameScene = null;
		tutorialCamera = uGuiCamera = markersCamera = upperUICamera = null;

		text = null;

		currentMascot = null;
		if(mascotPool != null)
		{
			foreach (KeyValuePair<string, BCMascot> pair in mascotPool)
			{
				Destroy(pair.Value.gameObject);
			}
			mascotPool.Clear();
			mascotPool = null;
		}

		if(inactiveTileMasks != null)
		{
			inactiveTileMasks.Clear();
		}
		if(activeTileMasks != null)
		{
			activeTileMasks.Clear();
		}
		if (inactiveRoundMasks != null){
			inactiveRoundMasks.Clear();
		}
		if(activeRoundMasks != null)
		{
			activeRoundMasks.Clear();
		}
		if (inactiveNoDimHighlight != null){
			inactiveNoDimHighlight.Clear();
		}
		if(activeNoDimHighlight != null)
		{
			activeNoDimHighlight.Clear();
		}
		inactiveTileMasks = inactiveRoundMasks = activeTileMasks = activeRoundMasks = inactiveNoDimHighlight = activeNoDimHighlight = null;

		if(cameraCenterMovement != null)
		{
			cameraCenterMovement.Kill();
		}
		cameraCenterMovement = null;

		if(inactiveAnimations != null){
			foreach (KeyValuePair<string, Stack<GameObject>> pair in inactiveAnimations)
			{
				pair.Value.Clear();
			}
			inactiveAnimations.Clear();
		}
		if(activeAnimations != null){
			foreach (KeyValuePair<string, Stack<GameObject>> pair in activeAnimations)
			{
				pair.Value.Clear();
			}
			activeAnimations.Clear();
		}
		inactiveAnimations = activeAnimations = null;

		uiRaycaster = markersRaycaster = upperUiRaycaster = null;
		mapDrag = null;
	}

	// Update is called once per frame
	void Update ()
	{
		// Only MAP tutorials read raw input here; level and event tutorials are advanced only
		// through the public On... methods.
		if (!IsInTutorial) {
			return;
		}

        if (currentTutorial.GetType() != TutorialType.MAP)
        {
            return;
        }

        if(!IsTapToContinue)
        {
            return;
        }

        // A release that reaches here is forwarded to OnTap, which applies the step and
        // camera-tween checks again.
        bool inputReleased = GetInputReleased();
        if (inputReleased)
        {
            OnTap();
        }
	}

	/// <summary>
	/// In the editor, a release of mouse button 0 counts. On devices only the first touch is read,
	/// so another finger lifting does not count as a release.
	/// </summary>
	private bool GetInputReleased()
	{
		if (Application.isEditor) {
			return Input.GetMouseButtonUp (0);
		} else {
			if (Input.touches.Length == 0) {
				return false;
			}
			return Input.touches [0].phase == TouchPhase.Ended;
		}
	}

	/// <summary>
	/// Does nothing if the tutorial is not in the pool or the profile already marks tutoId
	/// complete, so each funnel event is sent at most once per id.
	/// </summary>
	public void SetTutorialComplete (TutorialType tType, string target, string tutoId)
	{
		// LEVEL targets are looked up among level tutorials; every other type is looked up among
		// event tutorials.
		LevelTutorial tuto = tType == TutorialType.LEVEL ? TutorialPool.Instance.GetLevelTutorial (target) : TutorialPool.Instance.GetEventTutorial (target);
		if (tuto != null && !PlayerProfile.GetInstance ().IsTutorialComplete (tutoId)) {
			//Tutorial complete
			PlayerProfile.GetInstance ().SetTutorialComplete (tutoId);
			//Check if we are at the target level
			int targetLevel = tType == TutorialType.LEVEL ? int.Parse (tuto.target) : 0;
			// Only LEVEL tutorials whose target parses to 1 through 8 send a funnel event. Event
			// tutorials use 0 and fall to default, and int.Parse throws if a LEVEL target is not
			// an integer.
			switch (targetLevel) {
			case 1:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel1Tutorial ();
				break;
			case 2:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel2Tutorial ();
				break;
			case 3:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel3Tutorial ();
				break;
			case 4:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel4Tutorial ();
				break;
			case 5:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel5Tutorial ();
				break;
			case 6:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel6Tutorial ();
				break;
			case 7:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel7Tutorial ();
				break;
			case 8:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel8Tutorial ();
				break;
			default:
				break;
			}
		}
	}

        
	/// <summary>
	/// Ignored while any tutorial is loaded. Unlike CheckMapTutorial, it does not consult the
	/// profile, so the dialog can run again after completion.
	/// </summary>
	public void StartMapPUBDialog(MapTutorialData mapData, Action onDialogComplete = null)
	{
		if (HasActiveTutorial)
		{
			return;
		}

		// The flow is built and started in one call, so the map dialog runs at once.
		currentTutorial = new MapTutorialFlow(mapData, this);
		StartTutorial(onDialogComplete);
	}

	/// <summary>
	/// Only loads the tutorial into currentTutorial; nothing runs until StartTutorial is called. A
	/// type outside the three cases leaves nothing loaded.
	/// </summary>
	public void CheckForTutorial(TutorialType tutorialType, string target)
	{
		if (currentTutorial != null) {
			Debug.LogWarning ("Tutorial is still running.");
			return;
		}
		switch (tutorialType) {
		case TutorialType.LEVEL:
			CheckLevelTutorial (target);
			break;
		case TutorialType.EVENT:
			CheckEventTutorial (target);
			break;
		case TutorialType.MAP:
			CheckMapTutorial (target);
			break;
		}
	}

	/// <summary>
	/// Level completion is keyed with a "Level_" prefix, for example target "3" becomes "Level_3",
	/// while event and map tutorials use their target or id as is.
	/// </summary>
	private void CheckLevelTutorial(string target)
	{
		if (PlayerProfile.GetInstance().IsTutorialComplete("Level_" + target))
		{
			return;
		}
		LevelTutorial lvlData = TutorialPool.Instance.GetLevelTutorial(target);
		if (lvlData != null)
		{
			this.currentTutorial = new LevelTutorialFlow (lvlData, this);
		}
	}

        /// <summary>
        /// Event tutorials are keyed by the raw target string and also run through
        /// LevelTutorialFlow.
        /// </summary>
        private void CheckEventTutorial(string target)
        {
                if (PlayerProfile.GetInstance ().IsTutorialComplete (target)) {
                        return;
                }

                LevelTutorial lvlData = TutorialPool.Instance.GetEventTutorial (target);
                if (lvlData != null) {
                        this.currentTutorial = new LevelTutorialFlow (lvlData, this);
                }
        }

	/// <summary>
	/// Skips map tutorials already marked complete and leaves nothing loaded if the pool has no
	/// entry for the id.
	/// </summary>
	private void CheckMapTutorial(string id)
	{
		if (PlayerProfile.GetInstance().IsTutorialComplete(id))
		{
			return;
		}

		MapTutorialData mapData = TutorialPool.Instance.GetMapTutorial(id);
		if (mapData != null)
		{
			this.currentTutorial = new MapTutorialFlow(mapData, this);
		}
	}



	/// <summary>
	/// The callback and skip flag are reset before mascots are preloaded. With no tutorial loaded,
	/// only the callback is stored and nothing starts.
	/// </summary>
	public void StartTutorial(Action onComplete = null)
	{
		this.onTutorialComplete = onComplete;
		this.actionSkipped = false;
		// Mascots are loaded before the flow starts so that UseMascot, called during steps, only
		// has to look them up in the pool.
		this.PreCreateMascots();

		if (this.currentTutorial != null){
			this.currentTutorial.StartTutorial();
		}
	}

	/// <summary>
	/// Visits every action of the loaded tutorial once, before any of them runs.
	/// </summary>
	void PreCreateMascots()
	{
		if (currentTutorial == null)
			return;

		// Each action is checked separately, and the pool check inside PreCreateMascot loads a
		// mascot named by several actions only once.
		currentTutorial.ForEach(PreCreateMascot);
	}

	/// <summary>
	/// An action may name a primary and a secondary mascot. It is skipped only when both names are
	/// empty.
	/// </summary>
	void PreCreateMascot(TutorialAction action)
	{
		string mascot = String.Empty;
		string mascot2 = String.Empty;

		if(action.mascot != null)
			mascot = action.mascot.mascotToUse;
		if(action.mascot2 != null)
			mascot2 = action.mascot2.mascotToUse;

		if(String.IsNullOrEmpty(mascot) && String.IsNullOrEmpty(mascot2))
		{
			return;
		}

		// The name is loaded only when the pool is missing or lacks that key, which also keeps
		// Dictionary.Add from throwing on a duplicate.
		if(mascotPool == null || (mascotPool != null && !mascotPool.ContainsKey(mascot)))
		{
			PreCreateMascot(mascot);
		}

		if(mascotPool == null || (mascotPool != null && !mascotPool.ContainsKey(mascot2)))
		{
			PreCreateMascot(mascot2);
		}
	}

	/// <summary>
	/// Loads the prefab from Resources under MASCOTS_PATH (name "X" loads "Prefabs/PUBMascots/X"),
	/// parents it inactive under animParent and names it after its pool key. A missing prefab is
	/// logged and nothing is added.
	/// </summary>
	void PreCreateMascot(string mascotToUse)
	{
		UnityEngine.Object obj = Resources.Load(MASCOTS_PATH + mascotToUse) as GameObject;
		if (obj == null)
		{
			Debug.LogError("PUB " + mascotToUse + " NOT FOUND.");
			return;
		}
		GameObject newMascot = UnityEngine.Object.Instantiate(obj) as GameObject;
		newMascot.transform.SetParent (animParent.transform);
		newMascot.SetActive(false);
		newMascot.name = mascotToUse;
		BCMascot mascotComponent = newMascot.GetComponent<BCMascot>();
		if(mascotPool == null)
		{
			mascotPool = new Dictionary<string, BCMascot>();
		}
		// The pool is created lazily on the first successful load.
		mascotPool.Add(mascotToUse, mascotComponent);
	}

	/// <summary>
	/// Ends the running tutorial and tears down its state. The step order matters: visuals are
	/// cleared first, then the tutorial's id and type are read, then currentTutorial is set to
	/// null, and only then can a follow-up tutorial be loaded.
	/// </summary>
	public void EndTutorial ()
	{
		// isEnd lets Clear report a skipped action. Mascots are not dismissed there because they
		// are switched off without a tween just below.
		Clear (false, true);
		if (mascotPool != null) {
			foreach (KeyValuePair<string, BCMascot> pair in mascotPool) {
				pair.Value.SetActive (false);
			}
			currentMascot = currentMascot2 = null;
		}
		banner.HideBanner (null);
		if (currentTutorial == null) {
			return;
		}
			
		// For example, id "Level_5" gives eventId "5", so the follow-up check looks for event
		// "OnTutorialCompleteLevel5".
		string eventId = currentTutorial.GetTutorialId ().Replace ("Level_", string.Empty);
		TutorialType endType = currentTutorial.GetType ();
		ActionClose actionClose = currentTutorial.GetActionClose (); 

		// This must happen before CheckForTutorial, which refuses to load anything while
		// currentTutorial is non-null.
		currentTutorial = null;

		// The follow-up event tutorial is only loaded; it does not start here.
		if (endType == TutorialType.LEVEL) {
			//Trigger first event
			CheckForTutorial (TutorialType.EVENT, "OnTutorialCompleteLevel" + eventId);
            
		}

		// The callback runs after the follow-up event may have been loaded, so it can see and
		// start it. It is cleared so it runs only once.
		if (onTutorialComplete != null) {
			onTutorialComplete ();
			onTutorialComplete = null;
		}

		// Once every event and level tutorial is complete, this event is sent at the end of each
		// tutorial that finishes.
		if (AreEventsCompleted () && AreLevelsCompleted ()) {
			AnalyticsManager.GetInstance ().GetAnalytics ().AppsFlyerFinishTutorialEvent ();
		}
	}

	/// <summary>
	/// Event tutorials are keyed by target as is. An empty pool leaves the result true.
	/// </summary>
	private bool AreEventsCompleted ()
	{
		bool tutorialsComplete = true;
		TutorialPool.Instance.ForEachEventTutorial ((LevelTutorial evt) => {
			if (!PlayerProfile.GetInstance().IsTutorialComplete(evt.target)) {
				tutorialsComplete = false;
			}
		});
		return tutorialsComplete;
	}

	private bool AreLevelsCompleted ()
	{
		bool tutorialsComplete = true;
		TutorialPool.Instance.ForEachLevelTutorial ((LevelTutorial lvl) => {
			if (!PlayerProfile.GetInstance ().IsTutorialComplete ("Level_" + lvl.target)) {
				tutorialsComplete = false;
			}
		});
		return tutorialsComplete;
	}

	/// <summary>
	/// Map tutorials are keyed by their id; the result starts true and turns false on the first
	/// incomplete one.
	/// </summary>
	private bool AreMapsCompleted ()
	{
		bool tutorialsComplete = true;
		TutorialPool.Instance.ForEachMapTutorial ((MapTutorialData map) => {
			if (!PlayerProfile.GetInstance ().IsTutorialComplete (map.id)) {
				tutorialsComplete = false;
			}
		});
		return tutorialsComplete;
	}

	public void ActionSkipped ()
	{
		this.actionSkipped = true; 
	}

	/// <summary>
	/// Checks whether the scripted swap makes a valid move on the live board, read through
	/// DiggyCubesGameScene.Instance: a colour bomb swapped with a non-item cube, two non-normal
	/// cubes, or every highlighted cell except the swap target holding a cube of the picked type.
	/// Missing data returns false.
	/// </summary>
	public bool VerifyMatch(BoardHighlights highlights)
	{
		if(DiggyCubesGameScene.Instance == null)
		{
			Debug.LogError("Verify Match: Game Scene is null");
			return false;
		}
		if(highlights.pickedTile == null)
		{
			Debug.LogError("Verify Match: Tutorial has no picked tile");
			return false;
		}
		if(highlights.tileToSwap == null)
		{
			Debug.LogError("Verify Match: Tutorial has no tile to swap");
			return false;
		}
		if(highlights.grids == null)
		{
			Debug.LogError("Verify Match: Grid is empty");
			return false;
		}
		GameTile<Transform> pickedTile = DiggyCubesGameScene.Instance.DCGameBoardProperty[highlights.pickedTile.x, highlights.pickedTile.y];
		DCCube pickedCube = GameScene.GetCubeFromGameTile(pickedTile) as DCCube;

		GameTile<Transform> tileToSwap = DiggyCubesGameScene.Instance.DCGameBoardProperty[highlights.tileToSwap.x, highlights.tileToSwap.y];
		DCCube tileToSwapCube = GameScene.GetCubeFromGameTile(tileToSwap) as DCCube;

		if(pickedCube == null)
		{
			Debug.LogError("Verify Match: Tile picked has no cube");
			return false;
		}

		//Color bomb check
		if(pickedCube.CubeStatusProperty == CubeStatus.BombColor && tileToSwapCube != null && !tileToSwapCube.IsAnItem)
		{
			// A colour bomb is accepted against any cube that is not an item, whatever the
			// highlighted cells hold.
			Debug.LogError("Color bomb match");
			return true;
		}

		//Double bomb check
		if(pickedCube.CubeStatusProperty != CubeStatus.Normal && tileToSwapCube != null && tileToSwapCube.CubeStatusProperty != CubeStatus.Normal)
		{
			// Two non-normal cubes are accepted without checking the highlighted cells.
			Debug.LogError("Both cubes are bombs");
			return true;
		}

		// Cells with no cube pass the check. Only a cube of a different type makes the match fail.
		foreach(GridPosition grid in highlights.grids)
		{
			//Skip own tile to swap from validation
			if(grid.x == highlights.tileToSwap.x && grid.y == highlights.tileToSwap.y)
			{
				// The cube on the swap target is left out because the picked cube is what moves
				// onto that cell.
				continue;
			}

			GameTile<Transform> cell = DiggyCubesGameScene.Instance.DCGameBoardProperty[grid.x, grid.y];

			DCCube cube = GameScene.GetCubeFromGameTile(cell) as DCCube;
			// For example, if the picked cube's type differs from the cube at one highlighted
			// cell, the method returns false at that cell, even when the other cells match.
			if(cube != null && cube.Type != pickedCube.Type)
			{
				Debug.LogError("Cubes does not match. Picked Cube [ " + pickedTile.X + ", " + pickedTile.Y + " ] Type : " + pickedCube.Type + " != Cube [ " + cell.X + ", " + cell.Y + " ] Type : " + cube.Type);
				return false;
			}
		}
		Debug.LogError("All cubes in grid highlight matches the picked cube");
		return true;
	}

	/// <summary>
	/// Places one pooled mask over a board cell. Map tutorials have no gameScene and return after a
	/// warning, so UI elements are highlighted through HighlightUI instead.
	/// </summary>
	public void HighlightTile(GridPosition grid, bool roundMask = false)
	{
		if(gameScene == null)
		{
			Debug.LogWarning("GameScene not found. If this is a Map tutorial, please use UIHighlight instead.");
			return;
		}

		GameTile<Transform> gameTile = gameScene.DCGameBoardProperty[grid.x, grid.y];
		if(gameTile == null)
		{
			Debug.LogWarning("Invalid grid position for tile masking. No game tile found at " + grid.x + ", " + grid.y);
			return;
		}
		
		Vector3 pos = gameTile.UserData.position;

		GameObject newMask = null;
		if(roundMask)
		{
			// Round masks are scaled 1.5 in x and y, while tile masks are reset to unit scale
			// because pooled masks keep the scale from their last use.
			newMask = GetMask(ref inactiveRoundMasks, ref activeRoundMasks, roundMaskPrefab);
			newMask.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
		}
		else
		{
			newMask = GetMask(ref inactiveTileMasks, ref activeTileMasks, tileMaskPrefab);
			newMask.transform.localScale = Vector3.one;
		}
		newMask.transform.parent = maskParent.transform;
		// Every mask is placed at the fixed depth MASK_DEPTH, whatever z the tile has.
		pos.z = MASK_DEPTH;

		newMask.transform.position = pos;
	}

	/// <summary>
	/// Covers an arbitrary rectangle with a tile mask. For example, posX 0, posY 2, scale 3x4 with
	/// a BoardYOffset of 0.5 gives position (0, 2.5, -1) and scale (3, 4, 1).
	/// </summary>
	public void HighlightBoard(float posX, float posY, float scaleX, float scaleY)
	{
		GameObject newMask = GetMask(ref inactiveTileMasks, ref activeTileMasks, tileMaskPrefab);
		newMask.transform.parent = maskParent.transform;

		// gameScene is used without a null check here, so this is only for level scenes.
		Vector3 pos = new Vector3(posX, posY + gameScene.BoardYOffset, MASK_DEPTH);
		Vector3 scale = new Vector3(scaleX, scaleY, 1f);

		newMask.transform.localScale = scale;

		newMask.transform.position = pos;
	}

	/// <summary>
	/// Throbs whatever occupies the cell, trying a cube first, then a tile, then a blocker, and
	/// only the first one found throbs.
	/// </summary>
	public void ThrobCubeTarget(GridPosition grid)
	{
		if(gameScene == null)
		{
			Debug.LogWarning("GameScene not found. If this is a Map tutorial.");
			return;
		}

		GameTile<Transform> gameTile = gameScene.DCGameBoardProperty[grid.x, grid.y];
		if(gameTile == null)
		{
			Debug.LogWarning("Invalid grid position for throb animation. No game tile found at " + grid.x + ", " + grid.y);
			return;
		}

		// A cell without a cube falls through to the tile and blocker checks.
		DCCube cubeTarget = GameScene.GetCubeFromGameTile(gameTile) as DCCube;
		if(cubeTarget == null) //this is a power up or blocker or tile
		{
			ThrobTileTarget(gameTile);
			return;
		}

		cubeTarget.ThrobMe();
		if(throbbingCubes == null)
		{
			throbbingCubes = new Stack<DCCube>();
		}
		throbbingCubes.Push(cubeTarget);
	}

	/// <summary>
	/// Reached only when the cell has no cube; a cell without a tile goes on to the blocker check.
	/// </summary>
	private void ThrobTileTarget(GameTile<Transform> t)
	{
		DCTile tile = GameScene.GetTileFromObject(t.UserData) as DCTile;
		if(tile == null) //this is a blocker
		{
			ThrobBlockerTarget(t);
			return;
		}
		tile.ThrobMe();
		if(throbbingTiles == null)
		{
			throbbingTiles = new Stack<DCTile>();
		}
		throbbingTiles.Push(tile);
	}

	/// <summary>
	/// The last fallback: a cell with no cube, tile or blocker is only logged.
	/// </summary>
	private void ThrobBlockerTarget(GameTile<Transform> t)
	{
		DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(t);
		if(blocker == null) 
		{
			Debug.LogWarning("Please check the tutorial or level data. No tile, cube or blocker found at : " + t.X + ", " + t.Y);
			return;
		}
		blocker.ThrobMe();
		if(throbbingBlockers == null)
		{
			throbbingBlockers = new Stack<DCBlocker>();
		}
		throbbingBlockers.Push(blocker);
	}

	/// <summary>
	/// On each board cell, an objective cube, tile and blocker can each throb independently, so one
	/// cell can push up to three entries.
	/// </summary>
	public void ThrobObjectives()
	{
		gameScene.DCGameBoardProperty.ForEachGameTile ((GameTile<Transform> gameTile) => {
			DCCube c = GameScene.GetCubeFromGameTile(gameTile) as DCCube;
			if (c != null && gameScene.CollectibleHelper.IsCubeAnObjective(c))
			{
				c.ThrobMe();
				if (throbbingCubes == null)
				{
					throbbingCubes = new Stack<DCCube>();
				}
				throbbingCubes.Push(c);
			}

			// Tiles count as objectives when their objective id, as a string, is a key of the
			// level's objectiveTileGoals.
			DCTile b = GameScene.GetTileFromObject(gameTile.UserData) as DCTile;
			if (b != null && gameScene.DCLevelDataProperty.objectiveTileGoals.ContainsKey(b.ObjectiveIdProperty.ToString()))
			{
				b.ThrobMe();
				if (throbbingTiles == null)
				{
					throbbingTiles = new Stack<DCTile>();
				}
				throbbingTiles.Push(b);
			}

			DCBlocker bl = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
			// Multiplying blockers are left out even when their id is an objective.
			if (bl != null && !bl.IsMultiplying && gameScene.DCLevelDataProperty.objectiveTileGoals.ContainsKey(bl.ObjectiveIdProperty.ToString()))
			{
				bl.ThrobMe();
				if (throbbingBlockers == null)
				{
					throbbingBlockers = new Stack<DCBlocker>();
				}
				throbbingBlockers.Push(bl);
			}
		});
	}

	/// <summary>
	/// Turns on the dim and places one tile mask per cell holding any objective piece. Unlike
	/// ThrobObjectives, this includes multiplying blockers.
	/// </summary>
	public void HighlightGameObjectives()
	{
		dim.SetActive(true);
		gameScene.DCGameBoardProperty.ForEachGameTile((GameTile<Transform> gameTile) => {
			bool isCube = false, isTile = false, isBlocker = false;
			DCCube c = GameScene.GetCubeFromGameTile(gameTile) as DCCube;
			if (c != null && gameScene.CollectibleHelper.IsCubeAnObjective(c))
			{
				isCube = true;
			}

			DCTile b = GameScene.GetTileFromObject(gameTile.UserData) as DCTile;
			if (b != null && gameScene.DCLevelDataProperty.objectiveTileGoals.ContainsKey(b.ObjectiveIdProperty.ToString()))
			{
				isTile = true;
			}

			DCBlocker bl = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
			if (bl != null && gameScene.DCLevelDataProperty.objectiveTileGoals.ContainsKey(bl.ObjectiveIdProperty.ToString()))
			{
				isBlocker = true;
			}
			// One mask per cell, even when a cube, a tile and a blocker there are all objectives.
			if(isCube || isTile || isBlocker)
			{
				GridPosition grid = new GridPosition();
				grid.x = (int)gameTile.X;
				grid.y = (int)gameTile.Y;
				HighlightTile (grid, false);
			}
		});
	}

	/// <summary>
	/// Masks every cell whose tile or blocker objective id string equals target. Cubes are not
	/// checked here.
	/// </summary>
	public void HighlightTargetObject(string target)
	{
		gameScene.DCGameBoardProperty.ForEachGameTile((GameTile<Transform> gameTile) => {
			DCTile t = GameScene.GetTileFromObject(gameTile.UserData) as DCTile;
			bool isTile = t != null && t.ObjectiveIdProperty.ToString() == target;

			DCBlocker bl = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
			bool isBlocker = bl != null && bl.ObjectiveIdProperty.ToString() == target;
			if(isTile || isBlocker)
			{
				GridPosition grid = new GridPosition();
				grid.x = (int)gameTile.X;
				grid.y = (int)gameTile.Y;
				HighlightTile (grid, false);
			}
		});
	}

	/// <summary>
	/// Tiles throb only when their objective id string equals target, while blockers throb whenever
	/// one is present on the cell.
	/// </summary>
	public void ThrobTarget(string target)
	{
		gameScene.DCGameBoardProperty.ForEachGameTile((GameTile<Transform> gameTile) => {
			DCTile t = GameScene.GetTileFromObject(gameTile.UserData) as DCTile;
			if(t != null && t.ObjectiveIdProperty.ToString() == target)
			{
				t.ThrobMe();
				if (throbbingTiles == null)
				{
					throbbingTiles = new Stack<DCTile>();
				}
				throbbingTiles.Push(t);
			}

			DCBlocker bl = DiggyCubesGameScene.GetBlockerFromGameTile(gameTile);
			if(bl != null)
			{
				bl.ThrobMe();
				if (throbbingBlockers == null)
				{
					throbbingBlockers = new Stack<DCBlocker>();
				}
				throbbingBlockers.Push(bl);
			}
		});
	}

	/// <summary>
	/// Finds the UI object by name, picks the camera that renders it, and either masks it at once
	/// or first centers that camera on it.
	/// </summary>
	public void HighlightUI(TutorialUIData uiData)
	{
		GameObject target = GameObject.Find(uiData.uiName);
		if(target == null)
		{
			Debug.LogWarning("UI " + uiData.uiName + " not found. Please check the spelling and the name of the UI.");
			return;
		}

		// An unfinished centering tween is jumped to its end first, which runs its OnComplete and
		// places the previous step's mask before the new one.
		if (cameraCenterMovement != null && !cameraCenterMovement.isComplete)
		{
			cameraCenterMovement.Complete();
			cameraCenterMovement.Kill();
			cameraCenterMovement = null;
		}
			

		// markersCamera is the default and is also used for the UpperUI layer; only OverlayUI
		// targets are projected through uGuiCamera.
		Camera cam = markersCamera;
		if(target.gameObject.layer == LayerMask.NameToLayer("UpperUI"))
		{
			cam = markersCamera;
		}
		else if(target.gameObject.layer == LayerMask.NameToLayer("OverlayUI"))
		{
			cam = uGuiCamera;
		}
		// Without centering, the mask is placed at once. With centering, it waits for the tween,
		// because the target's screen position changes as the camera moves.
		if (uiData.centerToCamera == MapCameraType.NONE)
		{
			ApplyMaskToUI(target, uiData, cam);
		}
		else {
			// The camera keeps its own z and moves to the target's x and y over 1 second with an
			// EaseOutBack curve.
			Vector3 newCamPos = new Vector3 (target.transform.position.x, target.transform.position.y, cam.transform.position.z);

			TweenParms cameraMoveParameters = new TweenParms();
			cameraMoveParameters.Prop("position", newCamPos);
			cameraMoveParameters.Ease(EaseType.EaseOutBack);
			// Resetting the field on completion lets OnTap accept taps again.
			cameraMoveParameters.OnComplete (delegate {
				ApplyMaskToUI (target, uiData, cam);
				this.cameraCenterMovement = null;
			});

			this.cameraCenterMovement = HOTween.To (cam.transform, 1.0f, cameraMoveParameters);
		}
	}

	/// <summary>
	/// Places a UI mask by projecting the target into tutorialCamera space. uiData.position is an
	/// offset added after projection, and scale and rotation are applied locally.
	/// </summary>
	private void ApplyMaskToUI(GameObject target, TutorialUIData uiData, Camera cam)
	{
		string maskType = uiData.mask;
		GameObject newMask = null;
		// The match ignores case: "tile" picks a tile mask, "enforcer" picks the no-dim highlight,
		// and any other value picks a round mask.
		if (maskType.ToLower () == "tile") {
			newMask = GetMask (ref inactiveTileMasks, ref activeTileMasks, tileMaskPrefab);
		}
		else if(maskType.ToLower () == "enforcer") {
			newMask = GetMask (ref inactiveNoDimHighlight, ref activeNoDimHighlight, noDimHighlightPrefab);
		}
		else {
			newMask = GetMask (ref inactiveRoundMasks, ref activeRoundMasks, roundMaskPrefab);
		}
		Vector3 pos = uiData.position.VectorValue;
		Vector3 scale = uiData.scale.VectorValue;
		Vector3 rot = uiData.rotation.VectorValue;

		// The layer is set on every child so the whole mask renders with maskParent's camera.
		BCAssetUtils.SetLayerRecursively (newMask, maskParent.layer);

		newMask.transform.parent = maskParent.transform ;

		newMask.transform.localScale = scale;
		newMask.transform.localRotation = Quaternion.Euler (rot);

		// The two conversions carry the same screen pixel across cameras. For example, a button at
		// screen (400, 300) under its UI camera becomes the world point tutorialCamera shows at
		// (400, 300).
		Vector3 newPos = target.transform.position;
		//Convert world pos to screen pos
		newPos = cam.WorldToScreenPoint(newPos);
		//Convert screen pos to event camera world pos
		newPos = tutorialCamera.ScreenToWorldPoint(newPos);
		// The offset is added in tutorialCamera world units, after the depth has been used for
		// projection and before it is replaced by MASK_DEPTH.
		newPos += pos;
		newPos.z = MASK_DEPTH;

		newMask.transform.position = newPos;
	}

	/// <summary>
	/// The stacks are passed by ref so that stacks created here are written back into the caller's
	/// fields.
	/// </summary>
	private GameObject GetMask(ref Stack<GameObject> inactive, ref Stack<GameObject> active, GameObject prefab)
	{
		GameObject newMask = null;
		if (inactive == null){
			inactive = new Stack<GameObject>();
		}

		// A new instance is made only when no released mask of this kind is waiting.
		if(inactive.Count == 0)
		{
			newMask = UnityEngine.Object.Instantiate (prefab) as GameObject;
		}
		else
		{
			newMask = inactive.Pop();
		}

		if(active == null)
		{
			active = new Stack<GameObject>();
		}
		// Every mask handed out is recorded as active so Clear can take it back. The caller still
		// has to set parent, scale and position.
		active.Push(newMask);

		newMask.SetActive(true);

		return newMask;
	}

	/// <summary>
	/// The secondary mascot uses its own positions and is mirrored horizontally.
	/// </summary>
	public void UseMascot(MascotData mascotData, bool isPrimaryMascot = true)
	{
		if(isPrimaryMascot)
		{
			UseMascotGeneric(mascotData, ref currentMascot, mascotHidePos, mascotShowPos);
		}
		else
		{
			UseMascotGeneric(mascotData, ref currentMascot2, mascot2HidePos, mascot2ShowPos, true); //flip 2nd mascot
		}
	}

	/// <summary>
	/// The slot is passed by ref so the chosen pool entry is stored back in currentMascot or
	/// currentMascot2.
	/// </summary>
	private void UseMascotGeneric(MascotData mascotData, ref BCMascot mascot, Vector3 mHidePos, Vector3 mShowPos, bool flip = false)
	{
		// This is computed before the slot is replaced, so the slide-in below runs only when a
		// different mascot takes the slot.
		bool isSameMascot = mascot != null && mascot.name == mascotData.mascotToUse;

		//First, if we have mascot
		if(mascot != null && mascot.name != mascotData.mascotToUse)
		{
			mascot.SetActive(false);
		}

		//If mascot is not in pool
		if(mascotPool == null || !mascotPool.ContainsKey(mascotData.mascotToUse))
		{
			Debug.LogError("Mascot is not in pool : " + mascotData.mascotToUse);
			return;
		}
		mascot = mascotPool[mascotData.mascotToUse];
		if(mascot == null)
		{
			Debug.LogError("Mascot " + mascotData.mascotToUse + " is in pool but is null.");
			return;
		}

		//Ensure no flip
		mascot.ResetFlip();

		// Reparenting under animParent and copying its layer puts the mascot back where the
		// animation camera renders it.
		BCAssetUtils.SetLayerRecursively(mascot.gameObject, animParent.layer);
		mascot.transform.SetParent(animParent.transform);

		mascot.SetActive(true);

		// The flip negates the x scale after ResetFlip, so repeated calls leave the mascot
		// mirrored once instead of flipping it back.
		if(flip)
		{
			Vector3 scale = mascot.transform.localScale;
			scale.x = -scale.x;
			mascot.transform.localScale = scale;
		}

		mascot.SetFocus (mascotData.isFocus);

		// A new mascot starts at its hide position and slides to its show position over 0.3 s. A
		// mascot already in the slot stays where it is, with only its focus updated.
		if(!isSameMascot)
		{
			mascot.transform.localPosition = mHidePos;
			TweenParms moveMascot = new TweenParms();
			moveMascot.Prop("localPosition", mShowPos);
			moveMascot.Ease(EaseType.EaseOutCubic);
			HOTween.To(mascot.transform, 0.3f, moveMascot);
		}
	}

	/// <summary>
	/// The slot field is set to null right after the slide-out tween starts, and the tween goes on
	/// running.
	/// </summary>
	public void ClearMascot(bool isPrimaryMascot = true)
	{
		if(isPrimaryMascot)
		{
			ClearMascot(ref currentMascot, mascotHidePos, true);
			currentMascot = null;
		}
		else
		{
			ClearMascot(ref currentMascot2, mascot2HidePos, false);
			currentMascot2 = null;
		}
	}

	/// <summary>
	/// Does nothing for an empty slot or a mascot that is already inactive; otherwise it slides the
	/// mascot to its hide position over 1.25 s.
	/// </summary>
	private void ClearMascot(ref BCMascot mascot, Vector3 mHidePos, bool isPrimaryMascot)
	{
		if(mascot == null || !mascot.gameObject.activeInHierarchy)
		{
			return;
		}

		TweenParms moveMascot = new TweenParms();
		moveMascot.Prop("localPosition", mHidePos);
		moveMascot.Ease(EaseType.EaseOutCubic);
		moveMascot.OnComplete (delegate {
			OnClearComplete(isPrimaryMascot);
		});
		HOTween.To(mascot.transform, 1.25f, moveMascot);
	}

	/// <summary>
	/// Runs when the slide-out tween ends and deactivates whatever mascot the slot holds at that
	/// moment, if any.
	/// </summary>
	private void OnClearComplete(bool isPrimaryMascot)
	{
		if (isPrimaryMascot && currentMascot != null){
			currentMascot.SetActive (false);
		}else if (!isPrimaryMascot && currentMascot2 != null){
			currentMascot2.SetActive (false);
		}
	}

	/// <summary>
	/// Reuses an inactive instance of the named animation if one exists, otherwise instantiates the
	/// prefab of that name. An unknown name returns without creating anything.
	/// </summary>
	public void CreateAnimation(TutorialAnimationData animData)
	{
		GameObject newAnim = null;
		if (inactiveAnimations != null && inactiveAnimations.ContainsKey(animData.animationName) && inactiveAnimations[animData.animationName].Count > 0) {
			newAnim = inactiveAnimations[animData.animationName].Pop ();
		} else {
			// The loop does not stop at the first match, so if two prefabs share a name, the last
			// one is instantiated.
			foreach (GameObject obj in animationPrefabs) {
				if(obj.name == animData.animationName) {
					newAnim = UnityEngine.Object.Instantiate (obj) as GameObject;
				}
			}
		}

		if (newAnim == null) {
			return;
		}
		newAnim.SetActive (true);

		newAnim.transform.parent = animParent.transform;

		if(activeAnimations == null)
		{
			activeAnimations = new Dictionary<string, Stack<GameObject>>();
		}

		if(!activeAnimations.ContainsKey(animData.animationName))
		{
			activeAnimations.Add(animData.animationName, new Stack<GameObject>());
		}

		activeAnimations[animData.animationName].Push(newAnim);

		// A clip that cannot be played falls back to the default clip through the catch block.
		Animation anim = newAnim.GetComponentInChildren<Animation> ();
		if(anim != null)
		{
			try
			{
				anim.Play (animData.clipName);
			}
			catch(System.Exception)
			{
				anim.Play ();
			}
		}

		Vector3 pos = animData.position.VectorValue;

		// There are three placement modes. centerScreen puts the animation at the middle of
		// tutorialCamera's view plus the offset. A UI target with a camera projects that target
		// through animCamera. Otherwise the position is used directly as world coordinates.
		if (animData.position.centerScreen) {
			// Viewport (0.5, 0.5) is the centre of the tutorial camera's view, taken at
			// MASK_DEPTH.
			Vector3 newPos = tutorialCamera.ViewportToWorldPoint (new Vector3 (0.5f, 0.5f, MASK_DEPTH));
			newPos.z = MASK_DEPTH;

			newPos += animData.position.VectorValue;
			pos = newPos;
		} else if (!String.IsNullOrEmpty (animData.uiTarget) && !String.IsNullOrEmpty (animData.uiCamera)) {
			// Both the target and its camera are looked up by GameObject name. If either one, or
			// the Camera component, is missing, the raw position is kept.
			GameObject target = GameObject.Find (animData.uiTarget);
			GameObject uiCamera = GameObject.Find (animData.uiCamera);

			if (target != null && uiCamera != null) {
				Camera camera = uiCamera.GetComponent<Camera> ();
				if (camera != null) {
					Vector3 newPos = target.transform.position;
					//Convert world pos to screen pos
					newPos = camera.WorldToScreenPoint (newPos);
					//Convert screen pos to event camera world pos
					newPos = animCamera.ScreenToWorldPoint (newPos);
					newPos = newPos + pos;
					newPos.z = MASK_DEPTH;
					pos = newPos;
				}
			}
		}

		newAnim.transform.localScale = animData.scale.VectorValue;

		newAnim.transform.localRotation = Quaternion.Euler (animData.rotation.VectorValue);
		newAnim.transform.position = pos;
	}

	/// <summary>
	/// The speaker bubble and name are shown only when a narrator is given; the text bubble is
	/// always shown.
	/// </summary>
	public void CreateMessage(TutorialMessage message)
	{
		if(speakerBubble != null && speakerName != null)
		{
			speakerBubble.SetActive(!String.IsNullOrEmpty(message.narrator));
			speakerName.gameObject.SetActive(!String.IsNullOrEmpty(message.narrator));
			speakerName.text = message.narrator;
		}


		textBubble.SetActive(true);
		text.gameObject.SetActive(true);
		text.text = message.text;
	}

	public void EnableDim()
	{
		dim.SetActive(true);
	}

	public void UpdateMarkersRaycaster()
	{
		// The canvas is found by this exact name. If it is not found, the previous raycaster
		// reference is kept.
		GameObject markers = GameObject.Find ("Map Markers Canvas");
		if(markers != null)
		{
			markersRaycaster = markers.GetComponent<GraphicRaycaster>();
		}
	}

	/// <summary>
	/// One flag, enableMarkerTap, drives the marker raycaster, the upper UI camera and the upper UI
	/// raycaster together. Clear re-enables all of them.
	/// </summary>
	public void UpdateMapDisabledComponents(TutorialMapDisable disabler)
	{
		if(markersRaycaster == null)
		{
			UpdateMarkersRaycaster();
		}
		if(uiRaycaster != null)
		{
			uiRaycaster.enabled = disabler.enableUIInteraction;
		}
		if(markersRaycaster != null)
		{
			markersRaycaster.enabled = disabler.enableMarkerTap;
		}
		// Switching the upper UI camera off hides that layer as well as blocking taps on it.
		if(upperUICamera != null)
		{
			upperUICamera.enabled = disabler.enableMarkerTap;
		}
		if(upperUiRaycaster != null)
		{
			upperUiRaycaster.enabled = disabler.enableMarkerTap;
		}
		if(mapDrag != null)
		{
			mapDrag.enabled = disabler.enableMapScroll;
		}
	}

	public void BeginEndOnTimeOut(float timeOut)
	{
		// The routine is stored so Clear can stop it. For example, a timeOut of 3 advances the
		// tutorial 3 s of game time later unless Clear runs first.
		timeoutRoutine = ProgressTutorialOnTimeout (timeOut);
		StartCoroutine (timeoutRoutine);
	}

	/// <summary>
	/// At the end of the wait it advances whatever tutorial is loaded then, without checking its
	/// step type.
	/// </summary>
	IEnumerator ProgressTutorialOnTimeout (float timeOut)
	{
		yield return new WaitForSeconds (timeOut);
		if (currentTutorial != null) {
			currentTutorial.ProgressTutorial ();
		}
	}

	public void AnimateHandOnPickedTile(int direction, GridPosition pickedTile)
	{
		// A direction of -1 shows no hand.
		if(direction == -1)
		{
			return;
		}
		TutorialAnimationData animData = new TutorialAnimationData();
		animData.animationName = "HandPointer_Static";
		// The clip name encodes the direction; for example, 2 selects "HandPointer_Static_Clip_2".
		animData.clipName = "HandPointer_Static_Clip_" + direction;
		GameTile<Transform> board = gameScene.DCGameBoardProperty [pickedTile.x, pickedTile.y];
		Vector3 pos = board.UserData.position;
		// The tile's position is taken through the board's main camera to screen space, then into
		// animCamera world space, so the hand lines up with the tile on screen.
		pos = gameScene.MainCamera.WorldToScreenPoint (pos);
		pos = animCamera.ScreenToWorldPoint (pos);
		animData.position = new TutorialVector();
		animData.position.x = pos.x;
		animData.position.y = pos.y;
		animData.position.z = pos.z;
		animData.scale = new TutorialVector ();
		animData.scale.x = 1; animData.scale.y = 1; animData.scale.z = 1;
		animData.rotation = new TutorialVector ();
		animData.rotation.x = 0; animData.rotation.y = 0; animData.rotation.z = 0;
		CreateAnimation(animData);
	}

	/// <summary>
	/// Builds the drag-hint tween. If a previous sequence has started, it is killed first, so only
	/// one drag hint runs at a time.
	/// </summary>
	public void CreateDragAnimation(DragAnimation dragAnimation)
	{
		if(dragSequence != null && dragSequence.hasStarted)
		{
			dragSequence.Kill();
		}

		// Offsets are optional and are added after the targets have been turned into animCamera
		// positions.
		Vector3 startPos = GetDragPosition(dragAnimation.from) + (dragAnimation.fromOffset != null ? dragAnimation.fromOffset.VectorValue : Vector3.zero);
		Vector3 finishPos = GetDragPosition (dragAnimation.to) + (dragAnimation.toOffset != null ? dragAnimation.toOffset.VectorValue : Vector3.zero);


		dragGO.SetActive (true);
		dragSequence = new Sequence ();
		// A loop value of -1 repeats forever. A non-looping hint hides itself when it ends and, if
		// repeatEveryNSecs is above 0, rebuilds itself after that many seconds.
		if (dragAnimation.loop) {
			dragSequence.loops = -1;
		} else {
			dragSequence.ApplyCallback (CallbackType.OnComplete, () => {
				dragGO.SetActive(false);
				dragArrow.StopDragAnimation();
				dragArrow.gameObject.SetActive(false);
				if(dragAnimation.repeatEveryNSecs > 0)
				{
					dragRepeater = RepeatDragAnimation(dragAnimation, dragAnimation.repeatEveryNSecs);
					StartCoroutine(dragRepeater);
				}
			});
		}
		// The sequence runs 1.5 s toward startPos, 1.0 s toward finishPos and another 1.5 s toward
		// finishPos, 4 s per cycle. Since dragGO is already at startPos, the first and last parts
		// leave it in place.
		TweenParms moveParms = new TweenParms ();
		moveParms.Prop ("position", startPos);
		dragSequence.Append (HOTween.To (dragGO.transform, 1.5f, moveParms));

		moveParms.NewProp ("position", finishPos);
		// The object is placed at startPos before the sequence plays, so each run begins at the
		// start point.
		dragGO.transform.position = startPos;
		dragSequence.Append (HOTween.To (dragGO.transform, 1.0f, moveParms));
		dragSequence.Append (HOTween.To (dragGO.transform, 1.5f, moveParms));

		dragSequence.Play ();

		dragArrow.gameObject.SetActive (true);
		dragArrow.AnimateDrag (startPos, finishPos);
	}

	/// <summary>
	/// Waits the given seconds of game time, then rebuilds the whole drag animation, which can
	/// schedule the next repeat.
	/// </summary>
	IEnumerator RepeatDragAnimation (DragAnimation dragAnimation, float delay)
	{
		yield return new WaitForSeconds (delay);
		CreateDragAnimation (dragAnimation);
	}

	/// <summary>
	/// Pauses the sequence and hides the hand and arrow. It does nothing outside a running tutorial
	/// step.
	/// </summary>
	public void PauseDragAnimation()
	{
		if(!IsInTutorial)
		{
			return;
		}
		if(dragSequence != null)
		{
			dragSequence.Pause();
		}
		dragArrow.PauseAnimation();
		dragGO.SetActive(false);
		dragArrow.gameObject.SetActive(false);
	}

	public void ResumeDragAnimation()
	{
		if(!IsInTutorial)
		{
			return;
		}
		if(dragSequence != null && dragSequence.isPaused)
		{
			dragGO.SetActive(true);
			dragArrow.gameObject.SetActive(true);
			dragArrow.ResumeAnimation();
			// Restart plays the sequence from its beginning instead of from where it was paused.
			dragSequence.Restart();
		}
	}

	/// <summary>
	/// Turns a drag target into an animCamera position with z 0. Targets of the form
	/// "USEBOARD-x-y", for example "USEBOARD-3-4", name a board cell; any other string names a UI
	/// GameObject projected through uGuiCamera.
	/// </summary>
	private Vector3 GetDragPosition(string target)
	{
		string[] boardTarget = target.Split('-');
		// The check uses Contains plus exactly three parts, and int.Parse throws if x or y is not
		// a number.
		if(target.Contains("USEBOARD") && boardTarget.Length == 3)
		{
			int x = int.Parse(boardTarget[1]);
			int y = int.Parse(boardTarget[2]);
			GameTile<Transform> board = gameScene.DCGameBoardProperty[x, y];
			Vector3 pos = board.UserData.position;
			pos = gameScene.MainCamera.WorldToScreenPoint (pos);
			pos = animCamera.ScreenToWorldPoint (pos);
			pos.z = 0;
			return pos;
		}
		else
		{
			GameObject uiObject = GameObject.Find(target);
			if (uiObject == null)
			{
				// A missing UI object returns the fixed vector (-1000, -1000, -1000) instead of
				// throwing.
				return new Vector3(-1000, -1000, -1000);
			}
			Vector3 pos = uiObject.transform.position;
			pos = uGuiCamera.WorldToScreenPoint (pos);
			pos = animCamera.ScreenToWorldPoint (pos);
			pos.z = 0;
			return pos;

		}
	}

	public void PanCameraAction(GameObject cam, Vector3 targetWorldPosition, float duration, Action onStartAction = null, Action onCompleteAction = null)
	{
		// The camera keeps its own depth and moves only in x and y.
		targetWorldPosition.z = cam.transform.position.z;

		TweenParms cameraMoveParameters = new TweenParms();
		if(onStartAction != null)
		{
			cameraMoveParameters.OnStart (delegate{
				onStartAction();
			});
		}

		if(onCompleteAction != null)
		{
			cameraMoveParameters.OnComplete (delegate{
				onCompleteAction();
			});
		}
		cameraMoveParameters.Prop("position", targetWorldPosition);
		cameraMoveParameters.Ease(EaseType.EaseInOutQuad);
		HOTween.To(cam.transform, duration, cameraMoveParameters);

		// Map dragging is switched off as soon as the pan starts; only Clear or
		// UpdateMapDisabledComponents switches it back on.
		mapDrag.enabled = false;
	}

	/// <summary>
	/// Resolves the camera and target by GameObject name and pans to the target's current position.
	/// Either lookup failing is logged and nothing moves.
	/// </summary>
	public void PanCameraAction(PanCamera panCamera, Action onStartAction = null, Action onCompleteAction = null)
	{
		GameObject cam = GameObject.Find(panCamera.cameraName);
		if (cam == null){
			Debug.LogWarning("Camera with name " + panCamera.cameraName + " not found.");
			return;
		}
		GameObject target = GameObject.Find(panCamera.target);
		if (target == null){
			Debug.LogWarning("Pan Camera target not found : " + panCamera.target);
			return;
		}

		PanCameraAction(cam, target.transform.position, panCamera.duration, onStartAction, onCompleteAction);
	}

	public void TriggerMethodAction(TriggerMethod trigger)
	{
		GameObject target = GameObject.Find(trigger.GameObjectName);
		if (target == null){
			Debug.LogWarning("GameObject " + trigger.GameObjectName + " not found.");
			return;
		}
		// The component is looked up by its type name as a string, so it must be a MonoBehaviour
		// on that exact GameObject.
		MonoBehaviour comp = target.GetComponent(trigger.ComponentName) as MonoBehaviour;
		if (comp == null){
			Debug.LogWarning("Component " + trigger.ComponentName + " not attached to " + trigger.GameObjectName);
			return;
		}

		// The method is called by name after 0.1 s of game time, not during this call.
		comp.Invoke(trigger.MethodName, 0.1f);
	}

	public void TapButtonAction(TapButtonData tapData)
	{
		// The tap data is stored before any lookup, so OnButtonClick checks against it even if the
		// hand cannot be placed.
		this.currentTapData = tapData;
		GameObject buttonTapObj = GameObject.Find(tapData.buttonTarget);
		if (buttonTapObj == null){
			Debug.LogWarning("Tap button target not found : " + tapData.buttonTarget);
			return;
		}

		GameObject cameraObj = GameObject.Find(tapData.cameraName);

		if(cameraObj == null){
			Debug.LogWarning("Camera with name " + tapData.cameraName + " not found.");
			return;
		}

		Camera cam = cameraObj.GetComponent<Camera>();
		if (cam == null){
			Debug.LogWarning("Camera Component not found in game object : " + cameraObj.name);
			return;
		}
		handTapAnimation.SetActive (true);

		// The button is projected through the named camera into animCamera space so the hand
		// overlaps it on screen. z is then set to 0 and the optional offset added.
		Vector3 pos = buttonTapObj.transform.position;
		pos = cam.WorldToScreenPoint (pos);
		pos = animCamera.ScreenToWorldPoint (pos);

		pos.z = 0;

		pos += (tapData.offset == null) ? Vector3.zero : tapData.offset.VectorValue;

		handTapAnimation.transform.position = pos;

		// Without an orientation, the hand's rotation is reset, because the same hand object is
		// reused between steps.
		if (tapData.orientation != null) {
			Quaternion rot = Quaternion.Euler (tapData.orientation.VectorValue);
			handTapAnimation.transform.localRotation = rot;
		} else {
			handTapAnimation.transform.localRotation = Quaternion.Euler (Vector3.zero);
		}
	}

	/// <summary>
	/// Both banner methods pass the callback straight to the banner.
	/// </summary>
	public void ShowCinematicsBanner(Action onComplete = null)
	{
		banner.ShowBanner(onComplete);
	}

	public void HideCinematicsBanner(Action onComplete = null)
	{
		banner.HideBanner(onComplete);
	}

	/// <summary>
	/// Resets the visual state between steps. dismissMascot slides both mascots out; without it
	/// they stay on screen. isEnd is passed only by EndTutorial.
	/// </summary>
	public void Clear(bool dismissMascot = false, bool isEnd = false)
	{
		if(actionSkipped && isEnd)
		{
			DCWaitForInputState.ActionSkipTutorialEnded();
		}

		// The flag is reset here, so the skip is reported at most once.
		actionSkipped = false;


		// Pending timeout and drag-repeat coroutines are stopped so they cannot act on the next
		// step.
		if(this.timeoutRoutine != null)
		{
			StopCoroutine (this.timeoutRoutine);
		}

		if(this.dragRepeater != null)
		{
			StopCoroutine(dragRepeater);
		}

		this.dim.SetActive(false);

		if(speakerBubble != null && speakerName != null)
		{
			this.speakerBubble.SetActive(false);
			speakerName.gameObject.SetActive(false);
		}

		this.textBubble.SetActive(false);
		text.gameObject.SetActive(false);

		if(dismissMascot)
		{
			ClearMascot (true);
			ClearMascot (false);
		}

		// Active animations are deactivated and moved into the inactive stack of the same name
		// rather than destroyed.
		if(this.activeAnimations != null)
		{
			if(this.inactiveAnimations == null)
			{
				this.inactiveAnimations = new Dictionary<string, Stack<GameObject>>();
			}
			foreach (KeyValuePair<string, Stack<GameObject>> pair in this.activeAnimations)
			{
				if(!inactiveAnimations.ContainsKey(pair.Key))
				{
					inactiveAnimations.Add(pair.Key, new Stack<GameObject>());
				}
				while(pair.Value.Count > 0)
				{
					GameObject anim = pair.Value.Pop();
					anim.SetActive(false);
					inactiveAnimations[pair.Key].Push(anim);
				}
			}
		}

		// Masks are returned only when both stacks of the pair exist, which GetMask ensures once
		// it has been used.
		if(this.inactiveTileMasks != null && this.activeTileMasks != null)
		{
			while(this.activeTileMasks.Count > 0)
			{
				GameObject mask = activeTileMasks.Pop();
				mask.SetActive(false);
				this.inactiveTileMasks.Push(mask);
			}
		}

		if(this.inactiveRoundMasks != null && this.activeRoundMasks != null)
		{
			while(this.activeRoundMasks.Count > 0)
			{
				GameObject mask = activeRoundMasks.Pop();
				mask.SetActive(false);
				this.inactiveRoundMasks.Push(mask);
			}
		}

		if(this.inactiveNoDimHighlight != null && this.activeNoDimHighlight != null)
		{
			while(this.activeNoDimHighlight.Count > 0)
			{
				GameObject mask = activeNoDimHighlight.Pop();
				mask.SetActive(false);
				this.inactiveNoDimHighlight.Push(mask);
			}
		}

		// Everything UpdateMapDisabledComponents or PanCameraAction switched off is switched back
		// on.
		if(uiRaycaster != null)
		{
			uiRaycaster.enabled = true;
		}
		if(markersRaycaster != null)
		{
			markersRaycaster.enabled = true;
		}

		if(upperUICamera != null)
		{
			upperUICamera.enabled = true;
		}
		if(upperUiRaycaster != null)
		{
			upperUiRaycaster.enabled = true;
		}

		if(mapDrag != null)
		{
			mapDrag.enabled = true;
		}

		// The drag hint is killed and hidden even if no drag animation was ever created.
		if(dragSequence != null && dragSequence.hasStarted)
		{
			dragSequence.Kill();
		}

		dragGO.SetActive(false);
		dragArrow.StopDragAnimation();
		dragArrow.gameObject.SetActive(false);
		// Each stack is drained, so every recorded throb is stopped once and the stacks are empty
		// for the next step.
		if(throbbingCubes != null)
		{
			while(throbbingCubes.Count > 0)
			{
				DCCube c = throbbingCubes.Pop();
				c.StopThrob();
			}
		}

		if(throbbingTiles != null)
		{
			while(throbbingTiles.Count > 0)
			{
				DCTile t = throbbingTiles.Pop();
				t.StopThrob();
			}
		}

		if(throbbingBlockers != null)
		{
			while(throbbingBlockers.Count > 0)
			{
				DCBlocker b = throbbingBlockers.Pop();
				b.StopThrob();
			}
		}

		// Clearing the tap data ends button filtering; with no tap data, OnButtonClick lets
		// BUTTON_CLICK steps through without advancing.
		handTapAnimation.SetActive(false);
		currentTapData = null;
	}

	/// <summary>
	/// Returns whether the tile may be picked: always true outside a running step or for tutorials
	/// other than LEVEL and EVENT. Otherwise the flow decides.
	/// </summary>
	public bool IsPickedTile(int _x, int _y)
	{
		if(!IsInTutorial)
		{
			return true;
		}
		// EVENT tutorials are checked here, while IsTileToSwap and IsTileHighlighted consult the
		// flow only for LEVEL, so in EVENT tutorials those two always return true.
		if (currentTutorial.GetType() != TutorialType.LEVEL && currentTutorial.GetType() != TutorialType.EVENT)
		{
			return true;
		}
		return ((LevelTutorialFlow)currentTutorial).IsPickedTile(_x, _y);
	}

	/// <summary>
	/// Returns true unless a LEVEL tutorial step is running, in which case the flow decides.
	/// </summary>
	public bool IsTileToSwap(int _x, int _y)
	{
		if(!IsInTutorial)
		{
			return true;
		}
		if(currentTutorial.GetType() != TutorialType.LEVEL)
		{
			return true;
		}
		return ((LevelTutorialFlow)currentTutorial).IsTileToSwap(_x, _y);
	}

	/// <summary>
	/// Like IsTileToSwap, this returns true unless a LEVEL tutorial step is running.
	/// </summary>
	public bool IsTileHighlighted(GameTile<Transform> gameTile)
	{
		if(!IsInTutorial)
		{
			return true;
		}
		if(currentTutorial.GetType() != TutorialType.LEVEL)
		{
			return true;
		}
		return ((LevelTutorialFlow)currentTutorial).IsTileHighlighted(gameTile);
	}

	/// <summary>
	/// Sets the map camera interaction.
	/// </summary>
	/// <param name="isMapInteractionActive">If set to <c>true</c> is map camera interaction active.</param>
	/// <param name="isUiActive">If set to <c>true</c> is UI active.</param>
	public void SetActiveMapCameraInteraction(bool isMapInteractionActive, bool isUiActive)
	{
		// Map scrolling and marker taps share one flag, and UI interaction has its own. The result
		// is applied through the static Instance rather than this component.
		TutorialMapDisable newDisabler = new TutorialMapDisable();

		newDisabler.enableMapScroll = isMapInteractionActive;
		newDisabler.enableMarkerTap = isMapInteractionActive;
		newDisabler.enableUIInteraction = isUiActive;

		TutorialSystem.Instance.UpdateMapDisabledComponents(newDisabler);
	}
}
