/*
 * Lets the player drag from a gachapon icon onto the game board to pick target tiles, and spends
 * mana to activate the gachapon on release. Each frame, Update runs an input state machine. A tap
 * whose raycast hits this object's collider while the board is idle starts a drag. While dragging,
 * the pointer is converted to board coordinates, the gachapon's target system fills its target
 * list, matching tiles, cubes and blockers are scaled up with particles, and an arrow stretches
 * from the icon to the pointer. On release the highlights are cleared and the gachapon is
 * activated if targets exist and mana suffices. Initialize must run first: it sets the gachapon,
 * loads the level-specific fish prefab and builds the animation object, while UpdateChargeFill
 * toggles the ready display and the collider by comparing mana with cost.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class uGachaponView : MonoBehaviour
{
	[SerializeField] private Image redLight;

    /// <summary>
    /// Container whose children are replaced by the level-specific prefab in LoadGachaponFishView;
    /// it is tweened to local zero when the charge display turns full.
    /// </summary>
    [SerializeField] private GameObject		fishView;
    public GameObject FishView { get { return fishView; } }

    /// <summary>
    /// Replaced on load by the Animator found at view_offset/main in the loaded prefab; its speed
    /// is raised to 5 when charged and set back to 1 when not.
    /// </summary>
    [SerializeField] private Animator		fishViewAnimator;
    public Animator FishViewAnimator { get { return fishViewAnimator; } }

    [SerializeField]
    private ParticleSystem fullChargeParticleSystem;

    [SerializeField]
    private ParticleSystem selectionParticleSystem;

    /// <summary>
    /// World units per screen pixel of the main camera, computed in Start.
    /// </summary>
    private float pixelRatio = 1f;
    /// <summary>
    /// Tiles currently scaled up; every tile added here by HighlightSelectedArea also gets an entry
    /// in particleInstances, and both are emptied together by RemoveAllHighlights.
    /// </summary>
    private List<GameTile<Transform>> highlightedTiles = new List<GameTile<Transform>>();
    private Dictionary<GameTile<Transform>, ParticleInstance> particleInstances = new Dictionary<GameTile<Transform>, ParticleInstance>();

    [SerializeField]
    private GameObject animation;

    [SerializeField]
    private Text manaCostText;

	[SerializeField]
	private GameObject manaCostParent;

    [SerializeField]
    private Image manaCircle;

    private Tweener fillTween;
    /// <summary>
    /// Built in InitializeGachaponAnimationEffects; IsAnimationDone and PlayAnimation dereference
    /// it, so they throw while it is still null.
    /// </summary>
    private DCGachaponAnimation gachaponAnimation;
    private DCGachapon gachapon;
    public bool IsAnimationDone { get { return gachaponAnimation.isAnimationDone; } }
    /// <summary>
    /// Set by EndSelection; it is otherwise only read or written through the EndSelectState
    /// property.
    /// </summary>
    private bool endSelectState = false;
    /// <summary>
    /// Incremented only when UnleashTheGacha actually spends mana.
    /// </summary>
    private int numberOfTimesUsed = 0;

    public DCGachapon Gachapon { get { return gachapon; } }
    public bool EndSelectState { get { return endSelectState; } set { endSelectState = value; } }
    public int NumberOfTimesUsed { get { return numberOfTimesUsed; } }

    [SerializeField]
    private RectTransform arrow;
    /// <summary>
    /// Taken from the arrow in Awake and may be null, so each use below is guarded.
    /// </summary>
    DCTargetArrowAnimation targetArrow;

	[SerializeField]
    private Animation reminderTextAnimation;

    /// <summary>
    /// Before Initialize sets NoInput this holds FirstTap, the enum's zero value, which the outer
    /// switch in ProcessInput does not handle, so no input is processed until then.
    /// </summary>
    private PetInputState inputState;
    /// <summary>
    /// These five fields are written by FetchInputPos and read later in the same frame by the drag,
    /// highlight and release steps.
    /// </summary>
    private Vector3 uguiWorldPos;
    private Vector3 boardWorldPos;
    private Vector2 screenInputPos;
    private int boardX;
    private int boardY;

	/// <summary>
	/// Static, so it is shared by every view; LoadGachaponFishView places the container at this
	/// local position after loading.
	/// </summary>
	[NonSerialized]
	public static Vector3 fishViewHideLocalPosition = new Vector3(0f, 0f, 0f);

	private void Awake()
	{
        // Fetched in Awake so it is ready before Update can start a drag.
        targetArrow = arrow.GetComponent<DCTargetArrowAnimation>();
	}

	private void Start()
	{
		// An orthographic size is half the visible height in world units, so 2 × size /
		// pixelHeight gives units per pixel; for example size 5 at 1000 pixels gives 0.01.
		pixelRatio = DiggyCubesGameScene.Instance.MainCamera.orthographicSize * 2f / DiggyCubesGameScene.Instance.MainCamera.pixelHeight;
	}

	private void Update()
	{
		// Input is handled when there is no tutorial, or during a tutorial that is not forcing a
		// button tap; while a button tap is forced, gachapon input is ignored.
		if (TutorialSystem.Instance != null &&
			TutorialSystem.Instance.IsInTutorial &&
			TutorialSystem.Instance.IsInTutorial &&
			!TutorialSystem.Instance.IsForceTapBtn)
			ProcessInput();
		else if(TutorialSystem.Instance == null || !TutorialSystem.Instance.IsInTutorial)
			ProcessInput();
	}

	/// <summary>
	/// State machine for processing input
	/// </summary>
	private void ProcessInput()
	{

		// Only Dragging and NoInput are handled here; Released is handled inside
		// ProcessDragControl, and after ProcessRelease the state always ends as NoInput.
		switch (this.inputState)
		{
			case PetInputState.Dragging:
				{
					FetchInputPos();
					ProcessDragControl();
				}
				break;

			case PetInputState.NoInput:
				{
                    // A touch that began this frame is checked before the mouse; with neither,
                    // break keeps the state at NoInput.
                    if (Input.touches.Length > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        this.inputState = PetInputState.FirstTap;
                    }
                    else if (Input.GetMouseButtonDown(0))
                    {
                        this.inputState = PetInputState.FirstTap;
                    }
                    else
                    {
                        break;
                    }

                    // Handles the FirstTap that was just set, in the same frame as the press.
                    switch (this.inputState)
                    {
                        case PetInputState.FirstTap:
                            {
                                // Check if user is tapping on this gachapon first.
                                FetchInputPos();

                                // Casts from the UI camera against 3D physics, and a drag starts
                                // only if the first collider hit within 1000 units is this
                                // object's own collider.
                                Ray ray = DiggyCubesGameScene.Instance.UGuiHUD.UGuiCamera.ScreenPointToRay(screenInputPos);
                                RaycastHit hit;
                                bool bHit = Physics.Raycast(ray, out hit, 1000f);
                                if (bHit && hit.collider == this.collider)
                                {
                                    // The drag is refused while cubes are moving, the board is
                                    // switching, or the game flow is not waiting for user input.
                                    if (DiggyCubesGameScene.Instance.CheckIfCubesAreMoving() ||
                                        DiggyCubesGameScene.Instance.BoardSwitchAnimation.IsBoardMoving ||
                                        DiggyCubesGameScene.Instance.DiggyGameFlow.CurrentState.Id != (int)DiggyCubesFlow.GameState.WaitForUserInput)
                                    {
                                        this.inputState = PetInputState.NoInput;
                                    }
                                    else
                                    {
                                        this.inputState = PetInputState.Dragging;

                                        // Registers this view as the one in use;
                                        // CheckGachaTargetsForTutorial needs it set, and
                                        // ResetPUBView clears it.
                                        DiggyCubesGameScene.Instance.usedGachaponView = this;

                                        // The arrow is anchored at the icon and is stretched
                                        // toward the pointer on each drag frame.
                                        this.arrow.position = this.transform.position;
                                        this.arrow.gameObject.SetActive(true);
										if (targetArrow != null)
											targetArrow.ActivateTarget();

                                        // The tutorial drag hint is paused here and resumed in
                                        // ProcessRelease when the release is cancelled.
                                        TutorialSystem.Instance.PauseDragAnimation();
                                    }
                                }
                                else
                                {
                                    this.inputState = PetInputState.NoInput;
                                }

                                if (this.inputState == PetInputState.Dragging)
                                {
                                    // Runs the first drag step in the same frame so the arrow and
                                    // highlights appear at once.
                                    ProcessDragControl();
                                }
                            }
                            break;
                    }
                }
                break;
        }
	}
    public PetInputState GetInputState { get { return inputState; } }

	/// <summary>
	/// Fetches the input position in world space.
	/// </summary>
	private void FetchInputPos()
	{
		this.screenInputPos = Vector2.zero;

		// The first touch takes priority over the mouse position.
		if (Input.touches.Length > 0)
		{
			this.screenInputPos = Input.GetTouch(0).position;
		}
		else
		{
			this.screenInputPos = Input.mousePosition;
		}

		// The same screen point goes into both camera spaces: UI space for the arrow and
		// main-camera space for the board.
		this.uguiWorldPos = DiggyCubesGameScene.Instance.UGuiHUD.UGuiCamera.ScreenToWorldPoint(screenInputPos);
		this.boardWorldPos = DiggyCubesGameScene.Instance.MainCamera.ScreenToWorldPoint(screenInputPos);

		// The board column is the rounded world x.
		this.boardX = Mathf.RoundToInt(boardWorldPos.x);
		// The board row counts downward from BoardYOffset; for example, a world y of BoardYOffset
		// − 3.2 rounds to −3, giving row 3.
		this.boardY = -Mathf.RoundToInt(boardWorldPos.y - DiggyCubesGameScene.Instance.BoardYOffset);
	}

	/// <summary>
	/// State machine processing dragging.
	/// </summary>
	private void ProcessDragControl()
	{
		// The touch phase decides the next state: Began or Canceled leave it unchanged, a held
		// mouse keeps Dragging, and a mouse released this frame gives Released.
		if (Input.touches.Length > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Stationary ||
				Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				this.inputState = PetInputState.Dragging;
			}
			else if (Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				this.inputState = PetInputState.Released;
			}
		}
		else if (Input.GetMouseButton(0))
		{
			this.inputState = PetInputState.Dragging;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			this.inputState = PetInputState.Released;
		}

		switch (this.inputState)
		{
			case PetInputState.Dragging:
				{
                    #region Arrow Position, Rotation and Size Calculations
                    // The pointer is moved to the fish view's depth so the distance below is
                    // measured in the xy plane only.
                    Vector3 adjustedUguiWorldPos = new Vector3(uguiWorldPos.x, uguiWorldPos.y, fishView.transform.position.z);
                    float xDiff = this.arrow.position.x - adjustedUguiWorldPos.x;
                    float yDiff = this.arrow.position.y - adjustedUguiWorldPos.y;

                    // Atan2 gives the direction from the pointer to the arrow; adding 90° makes
                    // the arrow rect's local up point toward the pointer, so a pointer straight to
                    // the right gives angle 180 and a rotation of 270.
                    float angle = Mathf.Atan2(yDiff, xDiff) * 180f / Mathf.PI;
                    this.arrow.localEulerAngles = new Vector3(0f, 0f, angle + 90f);
                    // The height is the world distance multiplied by a fixed factor, while the
                    // width stays as it was.
                    float yArrowScale = Mathf.Abs(Vector3.Magnitude(adjustedUguiWorldPos - this.arrow.position)) * 53.32798f;
                    this.arrow.sizeDelta = new Vector2(this.arrow.rect.width, yArrowScale);
                    #endregion


                    #region Tile Highlighting Code

                    // Continually highlight and unhighlight.

                    bool isValidHighlight = HighlightSelectedArea(boardWorldPos);

					// For a valid highlight, the bounding box of the highlighted tiles is
					// computed; for tiles (2,3), (4,3) and (3,5) that is x 2–4 and y 3–5, and the
					// target snaps to the corner tiles (2,3), (4,3), (2,5) and (4,5), which need
					// not be highlighted themselves.
					if (targetArrow != null)
					{
						if (isValidHighlight &&
						    this.highlightedTiles != null)
						{
							List<int> xList = new List<int>();
							List<int> yList = new List<int>();
							for (int i = 0; i < this.highlightedTiles.Count; i++)
							{
								GameTile<Transform> tile = this.highlightedTiles[i];
								xList.Add((int)tile.X);
								yList.Add((int)tile.Y);
							}

							int yMin = Mathf.Min(yList.ToArray());
							int yMax = Mathf.Max(yList.ToArray());
							int xMin = Mathf.Min(xList.ToArray());
							int xMax = Mathf.Max(xList.ToArray());

							GameTile<Transform> minMinTile = DiggyCubesGameScene.Instance.DCGameBoardProperty[xMin, yMin];
							GameTile<Transform> maxMinTile = DiggyCubesGameScene.Instance.DCGameBoardProperty[xMax, yMin];
							GameTile<Transform> minMaxTile = DiggyCubesGameScene.Instance.DCGameBoardProperty[xMin, yMax];
							GameTile<Transform> maxMaxTile = DiggyCubesGameScene.Instance.DCGameBoardProperty[xMax, yMax];

							targetArrow.ActivateTarget();
							targetArrow.SnapToPlace(
								minMinTile.UserData.position,
								maxMinTile.UserData.position,
								minMaxTile.UserData.position,
								maxMaxTile.UserData.position);
						}
						else
						{
							targetArrow.DeactivateTarget();
						}
					}

                    #endregion
                }
                break;

            case PetInputState.Released:
                {
                    this.ProcessRelease();
                }
                break;
        }
    }

	#region Highlighting

	public List<GameTile<Transform>> HighlightedTiles { get { return highlightedTiles; } }

    /// <summary>
    /// Existing tweens on the transform are killed first so an earlier shrink cannot fight the grow
    /// to 1.25 over 0.25 seconds.
    /// </summary>
    public void HighlightTween(Transform pTargetTransform)
    {
        HOTween.Kill(pTargetTransform);
        HOTween.To(pTargetTransform, 0.25f, new TweenParms().Prop("localScale", new Vector3(1.25f, 1.25f, 1.25f)).Ease(EaseType.EaseInOutCubic));
    }

    /// <summary>
    /// Every tweener on the target is killed before it is scaled back to one over 0.25 seconds.
    /// </summary>
    public void UnhighlightTween(Transform pTargetTransform)
    {
        List<Tweener> tweens = HOTween.GetTweenersByTarget(pTargetTransform, false);
        tweens.ForEach(t => HOTween.Kill(t));
        HOTween.To(pTargetTransform, 0.25f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInOutCubic));
    }

    /// <summary>
    /// Updates highlights by difference: tiles no longer targeted are shrunk and lose their
    /// particle, new targets grow and get one, and tiles still targeted are left alone so their
    /// tweens do not restart. It returns true only when targets were found.
    /// </summary>
    private bool HighlightSelectedArea(Vector3 pBoardWorldPos)
    {
        List<GameTile<Transform>> removeTiles = new List<GameTile<Transform>>();
        // The validity check reads the boardX and boardY fields set by FetchInputPos.
        if (!DiggyCubesGameScene.Instance.DCGameBoardProperty.IsPositionValid(boardX, boardY))
        {
            RemoveAllHighlights();
            return false;
        }

        // Fills gachapon.targets as a side effect; ProcessRelease and PlayAnimation later read
        // that same list.
        gachapon.TargetSystem.FindTargetsFromBoardWorldPosition(boardWorldPos);
        if (gachapon.targets == null || gachapon.targets.Count == 0)
        {
            RemoveAllHighlights();
            return false;
        }

        // Removals are collected and applied in the next loop so the indices in this loop stay
        // valid.
        for (int j = 0; j < highlightedTiles.Count; j++)
        {
            GameTile<Transform> tile = highlightedTiles[j];
            if (!gachapon.targets.Contains(tile))
            {
                DCCube cube = GameScene.GetCubeFromGameTile(tile, 1) as DCCube;
                DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(tile);
                DCTile gTile = GameScene.GetTileFromObject(tile.UserData) as DCTile;

                UnhighlightTween(gTile.ViewGameObject[gTile.CurrentViewIndex].transform);

                if (cube != null)
                {
                    UnhighlightTween(cube.transform);
                }

                if (blocker != null)
                {
                    UnhighlightTween(blocker.transform);
                }
                if (particleInstances.ContainsKey(tile))
                {
                    ParticleManager.Instance.StopParticleInstance(particleInstances[tile]);
                    particleInstances[tile].Instance.gameObject.SetActive(false);
                    particleInstances.Remove(tile);
                }
                removeTiles.Add(tile);
            }
        }
        for (int i = 0; i < removeTiles.Count; i++)
        {
            highlightedTiles.Remove(removeTiles[i]);
        }
        removeTiles.Clear();

        // Holds every current target; the loop after this one adds any that are not yet in
        // highlightedTiles.
        List<GameTile<Transform>> appendHighlightedTiles = new List<GameTile<Transform>>();
        for (int i = 0; i < gachapon.targets.Count; i++)
        {
            GameTile<Transform> targetGameTile = gachapon.targets[i];
            appendHighlightedTiles.Add(targetGameTile);
            DCTile tile = GameScene.GetTileFromObject(targetGameTile.UserData) as DCTile;
            if (!highlightedTiles.Contains(targetGameTile))
            {
                DCCube cube = GameScene.GetCubeFromGameTile(targetGameTile, 1) as DCCube;
                DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(targetGameTile);

                HighlightTween(tile.ViewGameObject[tile.CurrentViewIndex].transform);

                if (cube != null)
                {
                    HighlightTween(cube.transform);
                }

                if (blocker != null)
                {
                    HighlightTween(blocker.transform);
                }

                // The particle is placed at the tile's column and negated row plus BoardYOffset,
                // reversing the conversion in FetchInputPos, and has no parent.
                ParticleInstance instance = ParticleManager.Instance.PlayParticle(
					ParticleData.ParticleType.GachaponTarget, 
					(int)targetGameTile.X, 
					-(int)targetGameTile.Y, 
					DiggyCubesGameScene.Instance.BoardYOffset, 
					(Transform)null);
                // Dictionary.Add throws on a duplicate key; the Contains check above prevents that
                // because the keys follow highlightedTiles.
                particleInstances.Add(targetGameTile, instance);
                highlightedTiles.Add(targetGameTile);
            }
        }

        foreach (GameTile<Transform> tile in appendHighlightedTiles)
        {
            if (!highlightedTiles.Contains(tile))
            {
                highlightedTiles.Add(tile);
            }
        }

        return (gachapon.targets.Count > 0);
    }

    /// <summary>
    /// State machine for processing release state after dragging
    /// </summary>
    private void ProcessRelease()
    {
        // Hides the arrow, then decides whether the release uses the gachapon or cancels it.
        this.arrow.gameObject.SetActive(false);

		if (targetArrow != null)
			targetArrow.DeactivateTarget();

        // Released lasts only for this call: both UnleashTheGacha and ResetPUBView set NoInput
        // before returning.
        this.inputState = PetInputState.Released;

        // Outside a tutorial, any release counts; inside one, every highlighted tile must be a
        // tile the tutorial highlights. This must run before RemoveAllHighlights, which empties
        // the list it reads.
        bool bIsValidHighlight =
            !TutorialSystem.Instance.IsInTutorial ||
            (TutorialSystem.Instance.IsInTutorial &&
             TutorialSystem.Instance.IsInTutorial &&
             CheckGachaTargetsForTutorial());

        RemoveAllHighlights();
        // The release point comes from FetchInputPos earlier in the frame, so releasing off the
        // board cancels even when targets exist.
        if (DiggyCubesGameScene.Instance.DCGameBoardProperty.IsPositionValid(boardX, boardY) &&
            bIsValidHighlight &&
            gachapon.targets.Count > 0)
        {
            if (TutorialSystem.Instance.IsInTutorial &&
                TutorialSystem.Instance.ForceUseGacha)
            {
                TutorialSystem.Instance.OnGachaUsed();
            }

            UnleashTheGacha();
        }
        else
        {
            // On the cancel path the tutorial hint resumes, a reminder animation plays, and the
            // targets are cleared so they do not carry over to the next drag.
            TutorialSystem.Instance.ResumeDragAnimation();
            this.reminderTextAnimation.Play();
            ResetPUBView();
			this.gachapon.targets.Clear();
        }
    }

	/// <summary>
	/// Returns false when no view is registered; with no highlighted tiles it returns true.
	/// </summary>
	private bool CheckGachaTargetsForTutorial()
	{
		if (DiggyCubesGameScene.Instance.usedGachaponView == null)
			return false;

		foreach (GameTile<Transform> tile in this.highlightedTiles)
		{
			if (!TutorialSystem.Instance.IsTileHighlighted(tile))
				return false;
		}
		return true;
	}

	/// <summary>
	/// First stops every particle of the GachaponTarget type through the manager, then each tracked
	/// instance, then shrinks each highlighted tile, cube and blocker.
	/// </summary>
	public void RemoveAllHighlights()
	{
		ParticleManager.Instance.StopParticleOfType(ParticleData.ParticleType.GachaponTarget);
        foreach (GameTile<Transform> tile in particleInstances.Keys)
        {
            if (!particleInstances.ContainsKey(tile))
                continue;
            if (particleInstances[tile] == null)
                continue;
            particleInstances[tile].StopParticle();
            particleInstances[tile].Instance.gameObject.SetActive(false);

        }
        particleInstances.Clear();
        for (int i = 0; i < highlightedTiles.Count; i++)
		{
			DCTile gTile = GameScene.GetTileFromObject(highlightedTiles[i].UserData) as DCTile;
			DCCube cube = GameScene.GetCubeFromGameTile(highlightedTiles[i], 1) as DCCube;
			DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(highlightedTiles[i]);

			if (gTile != null)
			{
				UnhighlightTween(gTile.ViewGameObject[gTile.CurrentViewIndex].transform);
			}

			if (cube != null)
			{
				UnhighlightTween(cube.transform);
			}

			if (blocker != null)
			{
				UnhighlightTween(blocker.transform);
			}
		}
		highlightedTiles.Clear();
	}
	#endregion

	/// <summary>
	/// Check if the Mana level is enough, then activate the gachapon.
	/// </summary>
	private void UnleashTheGacha()
	{
		// Mana is reduced by the cost and increased by the return; for example, mana 10 with cost
		// 6 and return 2 leaves 6. On success, usedGachaponView stays set.
		if (this.gachapon.IsManaRequirementMet)
		{
            this.gachapon.activated = true;
            this.inputState = PetInputState.NoInput;
            // gachapon is activated. change mana
			DiggyCubesGameScene.Instance.Mana -= this.gachapon.GetCurrentManaCost();
            DiggyCubesGameScene.Instance.Mana += this.gachapon.GetCurrentManaReturn();
            numberOfTimesUsed++;
        }
        else
        {
			ResetPUBView();
		}
	}

	/// <summary>
	/// Resets the PUB view.
	/// </summary>
	private void ResetPUBView()
	{
        // Returns the view to idle, unregisters it from the scene and clears activated.
        this.inputState = PetInputState.NoInput;
		DiggyCubesGameScene.Instance.usedGachaponView = null;
        this.gachapon.activated = false;
	}

    

    /// <summary>
    /// Children are gathered first so the hierarchy is not changed while it is enumerated; Destroy
    /// takes effect at the end of the frame.
    /// </summary>
    public static void DestroyAllChilds(GameObject go)
    {
        List<GameObject> allChilds = new List<GameObject>();
        foreach (Transform child in go.transform)
        {
            allChilds.Add(child.gameObject);
        }

        allChilds.ForEach(child => Destroy(child));
    }

    private void LoadGachaponFishView(string gachaponId)
    {
        // Loads from Resources at "Prefabs/Gachapon/<id>_<level>", for example level 2 gives a
        // suffix of "_2"; the prefab needs a child at view_offset/main that has an Animator.
        string fishViewPath = "Prefabs/Gachapon/" + gachaponId;
        // Load data
        int level = PlayerProfile.GetInstance().GetGachaponLevel(gachaponId);

        fishViewPath += "_" + level;

        // loading based on level
        GameObject fishViewPrefab = Resources.Load(fishViewPath) as GameObject;
        // This local shadows the field: the local is the new instance, and this.fishView is the
        // container it is parented under.
        GameObject fishView = Instantiate(fishViewPrefab) as GameObject; // gameobject fishview from prefab
        DestroyAllChilds(this.fishView);
        fishView.transform.parent = this.fishView.transform;
        fishView.transform.localScale = Vector3.one;
        fishView.transform.localPosition = Vector3.zero;

        this.fishView.transform.localPosition = fishViewHideLocalPosition;
        // Put on this object's layer so the same camera renders it.
        MapHud.SetLayerRecursively(fishView, this.gameObject.layer);

        // Get fishViewAnimator
        GameObject mainModel = fishView.transform.Find("view_offset/main").gameObject;
        Animator mainModelAnimator = mainModel.GetComponent<Animator>();
        fishViewAnimator = mainModelAnimator;
    }
  
    /// <summary>
    /// Sets the gachapon before anything reads it, loads its view, configures the display for
    /// active or passive types, resets input, and builds the animation last.
    /// </summary>
    public void Initialize(DCGachapon pGachapon)
    {
        this.gachapon = pGachapon;
        LoadGachaponFishView(this.gachapon.GachaponId);

        if (this.gachapon.GetCurrentTargetType() == GachaponTargetType.None)
        {
            manaCostParent.SetActive(false);
            SetDisplayToFull(false, false);
            // Disabled after SetDisplayToFull, which enables the collider, so a passive gachapon
            // cannot be dragged.
            this.collider.enabled = false;
        }
        else
        {
            int manaCost = this.gachapon.GetCurrentManaCost();
            this.manaCostText.text = manaCost.ToString();
        }

        // For a passive gachapon this returns early and changes nothing.
        UpdateChargeFill(true);
        this.inputState = PetInputState.NoInput;

        InitializeGachaponAnimationEffects();
    }

    /// <summary>
    /// Activates the pre game time passive effect.
    /// </summary>
    public void ActivatePreGamePassiveEffects()
    {
        // Only passive gachapons, with no target type, apply an effect here; AddMoves adds the
        // action modifier to the moves, and other behaviours do nothing.
        if (this.gachapon == null)
        {
            return;
        }

        if (this.gachapon.GetCurrentTargetType() != GachaponTargetType.None)
        {
            return;
        }

        PassiveGachaponBehavior passive = this.gachapon.PassiveBehavior;
        switch (passive)
        {
            case PassiveGachaponBehavior.AddMoves:
                DiggyCubesGameScene.Instance.AddMoves(gachapon.GetCurrentActionModifier());
                break;

            default:
                break;
        }

    }

    private void InitializeGachaponAnimationEffects()
    {
        // The previous animation is cleaned up before it is replaced; an AnimationCode with no
        // case leaves the field unchanged.
        if (this.gachaponAnimation != null)
        {
            this.gachaponAnimation.CleanUp();
        }

        switch (this.gachapon.AnimationCode)
        {
            case GachaponAnimationCode.ShootSpikes:
                gachaponAnimation = new DCShootSpikesAnimationScript(this.transform, DiggyCubesGameScene.Instance, gachapon, this.fishView);
                break;
            case GachaponAnimationCode.ShootPlunger:
                gachaponAnimation = new DCShootPlungerAnimationScript(this.transform, DiggyCubesGameScene.Instance, gachapon, this.fishView);
                break;
            case GachaponAnimationCode.ShootBubbles:
                gachaponAnimation = new DCShootBubblesAnimationScript(this.transform, DiggyCubesGameScene.Instance, gachapon, this.fishView);
                break;
            case GachaponAnimationCode.RainbowFish:
                gachaponAnimation = new DCRainbowAnimationScript(this.transform, DiggyCubesGameScene.Instance, gachapon, this.fishView);
                break;

            case GachaponAnimationCode.LightOrb:
                gachaponAnimation = new DCLightOrbAnimationScript(this.transform, DiggyCubesGameScene.Instance, gachapon, this.fishView);
                break;

            case GachaponAnimationCode.Starfish:
                gachaponAnimation = new DCStarfishAnimationScript(this.transform, DiggyCubesGameScene.Instance, gachapon, this.fishView);
                break;

            case GachaponAnimationCode.SamuraiSlash:
                gachaponAnimation = new DCSamuraiSlashAnimationScript(this.transform, DiggyCubesGameScene.Instance, gachapon, this.fishView);
                break;

            case GachaponAnimationCode.ShurikenToss:
                gachaponAnimation = new DCShootShurikenAnimationScript(this.transform, DiggyCubesGameScene.Instance, gachapon, this.fishView);
                break;
			case GachaponAnimationCode.Ink:
				gachaponAnimation = new DCInkSplashAnimationScript(this.transform, DiggyCubesGameScene.Instance, gachapon, this.fishView);
				break;
			case GachaponAnimationCode.ShootTomahawks:
				gachaponAnimation = new DCShootTomahawksAnimationScript(this.transform, DiggyCubesGameScene.Instance, gachapon, this.fishView);
				break;

        }

    }

    public bool UpdateChargeFill(bool setDisplayRegardless = false)
    {
        // Returns false when the level disables charged bombs, when there is no gachapon, or when
        // it is passive; a null level data does not stop the check.
        if (DiggyCubesGameScene.Instance.DCLevelDataProperty != null && !DiggyCubesGameScene.Instance.DCLevelDataProperty.isChargedBombEnabled)
        {
            return false;
        }

        if (this.gachapon == null)
        {
            return false;
        }

        if (this.gachapon.GetCurrentTargetType() == GachaponTargetType.None)
        {
            return false;
        }

        int gachaManaCost = this.gachapon.GetCurrentManaCost();

        int playerMana = DiggyCubesGameScene.Instance.Mana;
        bool isDisplayFull = false;
        // For example, mana 8 against cost 10 shows not full. setDisplayRegardless forces the
        // display to be applied again; otherwise only a change of state does any work.
        if (playerMana >= gachaManaCost)
        {
            SetDisplayToFull(setDisplayRegardless, true);
            isDisplayFull = true;
        }
        else
        {
            SetDisplayToNotFull(setDisplayRegardless);
            isDisplayFull = false;
        }

        return isDisplayFull;
    }

    /// <summary>
    /// Tracks the displayed state so repeated calls with setDisplayRegardless false do nothing;
    /// UpdateChargeFill has a local of the same name.
    /// </summary>
    private bool isDisplayFull = false;
    private void SetDisplayToFull(bool setDisplayRegardless, bool increaseSpeed)
    {
        if (this.isDisplayFull && !setDisplayRegardless)
            return;
        
        this.isDisplayFull = true;
        fullChargeParticleSystem.enableEmission = true; 
        fullChargeParticleSystem.Play();
        animation.SetActive(true);

		HOTween.To(manaCircle, .5f, 
			new TweenParms().Prop("color", Color.white));

		if (increaseSpeed)
			this.fishViewAnimator.speed = 5f;
		
		HOTween.To(fishView.transform, .5f, 
           new TweenParms().Prop("localPosition", Vector3.zero));

        // Enabling the collider is what lets the raycast in ProcessInput start a drag.
        this.collider.enabled = true;

		// Passive gachapons get the full display without the ready sound.
		if (this.gachapon.GetCurrentTargetType() != GachaponTargetType.None)
		{
			DCSoundManager.GetInstance().PlaySfx("PUBReady", false, 0f);
		}
    }

    public void SetDisplayToNotFull(bool setDisplayRegardless)
    {
        if (!this.isDisplayFull && !setDisplayRegardless)
            return;

        this.isDisplayFull = false;

        Color c = Color.white;
        c.a = 0f;
		HOTween.To(manaCircle, .5f, 
            new TweenParms().Prop("color", c));

        // Stops the charge particles and disables the collider, so a drag cannot start without
        // enough mana.
        this.fullChargeParticleSystem.Stop();
        this.fullChargeParticleSystem.enableEmission = false;
        this.animation.SetActive(false);
		
		TweenParms tp = new TweenParms ();
		tp.Prop ("localScale", Vector3.one);
		HOTween.To(fishView.transform, .5f, 
			tp);
        this.fishViewAnimator.speed = 1f;

        Sequence sequence = new Sequence();
        sequence.Play();

        this.collider.enabled = false;

    }

    public void PlayAnimation()
    {
        gachaponAnimation.isAnimationDone = false;
        // With no targets the animation is marked done at once, but PlayAnimation is still called.
        if (gachapon.targets.Count <= 0) { gachaponAnimation.isAnimationDone = true; }
        gachaponAnimation.PlayAnimation();
    }

	public void EndSelection()
	{
        endSelectState = true;
        gachapon.activated = false;
	}

    public void ToggleEnableEmissionsOfParticles(bool pEnable)
    {
        fullChargeParticleSystem.enableEmission = pEnable;
        selectionParticleSystem.enableEmission = pEnable;
    }

    /// <summary>
    /// FirstTap exists only within the NoInput handling of a single frame, and Released only within
    /// ProcessRelease.
    /// </summary>
    public enum PetInputState
    {
        FirstTap,
        Dragging,
        Released,
        NoInput
    }
}
