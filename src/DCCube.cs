/*
 * Drives one board cube: its special status, its tweened movement and scale, its death, its status
 * bubble, an idle flip and an optional cage. Status changes go through SetCubeStatus, which calls
 * one private setter per status; assigning CubeStatusProperty then runs AssignParticle to play the
 * matching conversion visual. Every movement or scale tween raises OnCubeModifiedEvent on each
 * update, so listeners can follow the cube. The cube also writes two things on the game scene:
 * movingCubesCounter, raised when a translation starts and lowered when it completes, and the
 * convertingCubes list, which holds the cube while its bomb conversion animation runs. TriggerKill
 * starts a death that OnDestroyAnimationComplete finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;


/// <summary>
/// DCCube object for Dungeon of Cubes
/// </summary>
public class DCCube : Cube
{
    #region Delegates
    /// <summary>
    /// Called when the Cube is modified from a Translation or Tap&Hold
    /// </summary>
    /// <param name="cube">Cube that the event was called from</param>
    public delegate void OnCubeModified(DCCube cube);
    /// <summary>
    /// Raised from each tween's OnUpdate and, while the status is not Normal, once per frame from
    /// Update, so subscribers are called many times per animation.
    /// </summary>
    public event OnCubeModified OnCubeModifiedEvent;
    /// <summary>
    /// Callback for the float overload of AnimateTranslationTo; it receives the gTile and tile that
    /// were passed to that call, together with this cube.
    /// </summary>
    public delegate void OnCubeTranslated(GameTile<Transform> gTile, Tile tile, DCCube cube);

    #endregion

    // cube type numbers the code names (see GameConstants.RESOURCE_CUBE_PEARL and CUBE_KEY)
    public enum CubeTypes { PEARL = GameConstants.RESOURCE_CUBE_PEARL, KEY = GameConstants.CUBE_KEY }
    // the tile layers a cube or its cage sits in (GameScene.TILE_LAYER_CUBE and TILE_LAYER_TOP)
    public enum CubeLayers { Cage = GameScene.TILE_LAYER_TOP, Cubes = GameScene.TILE_LAYER_CUBE }
    public static class DCCubeType
    {
        // the one type number left between the item cubes (7-9) and the resource cubes (11, 12)
        public const int SeaShell = 10;
    }

    #region Variables
    /// <summary>
    /// Items skip the idle flip in Update, and TriggerKill plays CollectItem for them instead of
    /// CollectFish.
    /// </summary>
    [SerializeField] private bool isAnItem;
    [SerializeField] private bool allowSwappableAsItem;

    [SerializeField] private Color cubeColor;
    /// <summary>
    /// May be empty in the scene; GameSceneProperty fills it on first use. The bomb setters read
    /// this field directly.
    /// </summary>
    [SerializeField] public DiggyCubesGameScene gameScene;
    [SerializeField] private DCCubeAnimations cubeAnimations;
    [SerializeField] private GameObject swimmerCube;
    [SerializeField] protected GameObject mainViewGameObject;
    [SerializeField] private Sprite iconSprite;
    [SerializeField] private CubeStatus cubeStatus;
    
    /// <summary>
    /// Stored by TriggerKill and invoked by OnDestroyAnimationComplete.
    /// </summary>
    private Action onDestroyAnimationCompleteAction;
    /// <summary>
    /// Set by TriggerKill and cleared only in OnDestroyAnimationComplete, so a second TriggerKill
    /// before that is rejected with an error log.
    /// </summary>
    private bool alreadyInDestroyingAnimation;
    
    [SerializeField] private GameObject bubble;

    /// <summary>
    /// Shared lock for the bubble: it is set when a show or hide sequence starts and cleared when
    /// the sequence completes. While it is set, ShowBubble and HideBubble return at once and Update
    /// skips the idle check.
    /// </summary>
    private bool isAnimatingSequence = false;

    /// <summary>
    /// Type as it was in Awake; Reset puts it back. It stays -1 only until Awake runs.
    /// </summary>
    private int originalType = -1;

    private float idleTimer = 0f;
    /// <summary>
    /// Seconds between idle rolls. Start replaces this with a random value from 4 to 8.
    /// </summary>
    private float CHECK_IDLE = 5f;

    /// <summary>
    /// Set by AttachBlocker and cleared by DespawnAttachedCube. attachedBlocker itself is kept
    /// after that.
    /// </summary>
    private bool hasAttachedCage = false;
    private DCBlocker attachedBlocker;

    /// <summary>
    /// Running beat sequence from ThrobMe. Non-null means a throb is active, which stops ThrobMe
    /// from starting a second one.
    /// </summary>
    private Sequence throb = null;
    /// <summary>
    /// Scale of the main view from just before the throb started; StopThrob puts it back.
    /// </summary>
    private Vector3 originalScale;

    /// <summary>
    /// True while the main view is mirrored by AnimateIdle, so RestoreIdleFlip undoes the mirror
    /// only once.
    /// </summary>
    private bool isIdleFlipped = false;

    #endregion

    #region Properties

    public bool IsAnItem
    {
        get { return isAnItem; }
    }

    public bool AllowSwapAsItem
    {
        get { return allowSwappableAsItem; }
    }

    public Color CubeColor
    {
        get { return cubeColor; }
    }

    /// <summary>
    /// Finds the scene object with FindObjectOfType the first time it is read and caches it in
    /// gameScene.
    /// </summary>
    private DiggyCubesGameScene GameSceneProperty
    {
        get
        {
            if (gameScene == null)
            {
                gameScene = FindObjectOfType<DiggyCubesGameScene>();
            }
            return gameScene;
        }
    }

    public GameObject SwimmerCube { get { return swimmerCube; }}
    #endregion

    #region Animations

    /// <summary>
    /// Moves to (x, y) in local space and keeps the current z. movingCubesCounter goes up now and
    /// down on completion, so the scene can count translations still in flight. onTranslated runs
    /// before the decrement, so the callback still sees this cube counted.
    /// </summary>
    public void AnimateTranslationTo(float xPosition, float yPosition, float animationDuration = 1f, EaseType pEaseType = EaseType.EaseOutQuad, float pDelay = 0, OnCubeTranslated onTranslated = null, GameTile<Transform> gTile = null, Tile tile = null)
    {
        GameSceneProperty.movingCubesCounter++;
        HOTween.To(transform, animationDuration, new TweenParms()
            .Prop("localPosition", new Vector3(xPosition, yPosition, transform.localPosition.z))
            .Delay(pDelay)
            .Ease(pEaseType)
            .OnComplete(delegate
            {
                if (onTranslated != null)
                {
                    onTranslated(gTile, tile, this);
                }
                
                GameSceneProperty.movingCubesCounter--;
            })
            .OnUpdate(delegate
            {
                UpdateCubeEventListeners();
            })
        );
    }

    /// <summary>
    /// Spawn-style entrance. The cube starts at a quarter of its size, grows to full scale, spins
    /// one full turn on z (0 to 360 degrees) and moves to (x, y). The bubble is shown at full size
    /// when the tween starts and hidden when it completes.
    /// </summary>
    public void AnimateTranslationToWithStartingAnimation(float xPosition, float yPosition, float animationDuration = 1f, EaseType pEaseType = EaseType.EaseOutQuad, float pDelay = 0)
    {
        GameSceneProperty.movingCubesCounter++;
        transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);

        Vector3 target = new Vector3(0f, 0f, 360f);
        HOTween.To(transform, animationDuration, new TweenParms()
               .Prop("localPosition", new Vector3(xPosition, yPosition, transform.localPosition.z))
               .Prop("localScale", Vector3.one)
               .Prop("localEulerAngles", target)
               .Delay(pDelay)
               .Ease(pEaseType)
               .OnStart(delegate
               {
                   bubble.gameObject.SetActive(true);
                   bubble.gameObject.transform.localScale = Vector3.one;
               })
               .OnComplete(delegate
               {
                   GameSceneProperty.movingCubesCounter--;
                   // HideBubble returns without hiding if a bubble sequence is still running.
                   HideBubble();
               })
               .OnUpdate(delegate
               {
                   UpdateCubeEventListeners();
               })
        );
    }


    /// <summary>
    /// Unlike the float overload, this takes z from the argument, has no delay, and takes no
    /// completion callback.
    /// </summary>
    public void AnimateTranslationTo(Vector3 pPosition, float animationDuration = 1f, EaseType pEaseType = EaseType.EaseOutQuad)
    {
        GameSceneProperty.movingCubesCounter++;
        HOTween.To(transform, animationDuration, new TweenParms()
            .Prop("localPosition", new Vector3(pPosition.x, pPosition.y, pPosition.z))
            .Ease(pEaseType)
            .OnComplete(delegate
            {
                GameSceneProperty.movingCubesCounter--;
            })
            .OnUpdate(delegate
            {
                UpdateCubeEventListeners();
            })
        );
    }

    /// <summary>
    /// Scales to 1.3 with an elastic ease and has no completion step. The cube stays enlarged until
    /// AnimateBackToNormal or OnDestroyAnimationComplete resets its scale.
    /// </summary>
    public void AnimateTapAndHold(float holdTimeout = 1f)
    {
        HOTween.To(transform, holdTimeout, new TweenParms()
            .Prop("localScale", new Vector3(1.3f, 1.3f, 1.3f))
            .Ease(EaseType.EaseOutElastic)
            .OnUpdate(delegate
            {
                UpdateCubeEventListeners();
            })
        );
    }

    /// <summary>
    /// Kills any scale or move tweens on the transform first, so a running tap-and-hold cannot
    /// fight the 0.25 s return to scale 1.
    /// </summary>
    public void AnimateBackToNormal()
    {
        ClearAnimations();
        // Scale
        HOTween.To(transform, 0.25f, new TweenParms()
            .Prop("localScale", Vector3.one)
            .Ease(EaseType.Linear)
            .OnUpdate(delegate
            {
                UpdateCubeEventListeners();
            })
        );
    }

    /// <summary>
    /// Two tweens in sequence, 0.25 s up to 1.3 and 0.25 s back to 1, so 0.5 s in total. It does
    /// not raise OnCubeModifiedEvent.
    /// </summary>
    public void AnimateGrowBigAndShrink()
    {
        Sequence growSequence = new Sequence();
        growSequence.Append(HOTween.To(transform, .25f, new TweenParms()
            .Prop("localScale", new Vector3(1.3f, 1.3f, 1.3f))
            .Ease(EaseType.EaseOutQuad)));
        growSequence.Append(HOTween.To(transform, .25f, new TweenParms()
            .Prop("localScale", new Vector3(1f, 1f, 1f))
            .Ease(EaseType.EaseInQuad)));
        growSequence.Play();
    }
    public void UpdateCubeEventListeners()
    {
        if (OnCubeModifiedEvent != null)
        {
            OnCubeModifiedEvent(this);
        }
    }

    /// <summary>
    /// Kills every tweener HOTween holds for this transform. A failure is logged as a warning and
    /// not thrown.
    /// </summary>
    private void ClearAnimations()
    {
        if ((this.transform != null) && (HOTween.IsTweening(this.transform)))
        {
            try
            {
                var sequences = HOTween.GetTweenersByTarget(this.transform, true);
                foreach (var seq in sequences)
                {
                    if (seq != null)
                        seq.Kill();
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("Error cleaning up cube animations. " + e.Message);
            }
        }
    }

    #endregion

    #region Cube Status
    public Sprite IconSprite
    {
        get
        {
            return iconSprite;
        }
    }

    /// <summary>
    /// The private setter runs AssignParticle. Writing the cubeStatus field directly changes the
    /// status without any visual.
    /// </summary>
    public CubeStatus CubeStatusProperty
    {
        get
        {
            return this.cubeStatus;
        }
        private set
        {
            this.cubeStatus = value;
            AssignParticle();
        }
    }

    #region Setting

    private void SetNormal()
    {
        this.CubeStatusProperty = CubeStatus.Normal;
    }

    /// <summary>
    /// Does nothing when the level has area bombs turned off: the status and analytics stay
    /// unchanged. With delayVisuals the field is written directly, so no conversion animation plays
    /// until AssignParticle is called. The other setters follow the same pattern.
    /// </summary>
    private void SetBombAreaClear(bool delayVisuals = false)
    {
        if (!gameScene.DCLevelDataProperty.isAreaBombEnabled)
        {
            return;
        }

        if (delayVisuals)
        {
            this.cubeStatus = CubeStatus.BombArea;
        }
        else
        {
            this.CubeStatusProperty = CubeStatus.BombArea;
        }

        AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(CubeStatus.BombArea);
    }
    /// <summary>
    /// Gated by its own level flag, isDoubleAreaBombEnabled, not by the area bomb flag.
    /// </summary>
    private void SetDoubleAreaBomb(bool delayVisuals = false)
    {
        if (!gameScene.DCLevelDataProperty.isDoubleAreaBombEnabled)
        {
            return;
        }

        if (delayVisuals)
        {
            this.cubeStatus = CubeStatus.BombDoubleAreaBomb;
        }
        else
        {
            this.CubeStatusProperty = CubeStatus.BombDoubleAreaBomb;
        }

        AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(CubeStatus.BombDoubleAreaBomb);
    }
    /// <summary>
    /// Both line directions are gated by the same isLineBombEnabled flag.
    /// </summary>
    private void SetBombLineClearHorizontal(bool delayVisuals = false)
    {
        if (!gameScene.DCLevelDataProperty.isLineBombEnabled)
        {
            return;
        }

        if (delayVisuals)
        {
            this.cubeStatus = CubeStatus.BombLineHorizontal;
        }
        else
        {
            this.CubeStatusProperty = CubeStatus.BombLineHorizontal;
        }

        AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(CubeStatus.BombLineHorizontal);
    }

    private void SetBombLineClearVertical(bool delayVisuals = false)
    {
        if (!gameScene.DCLevelDataProperty.isLineBombEnabled)
        {
            return;
        }

        if (delayVisuals)
        {
            this.cubeStatus = CubeStatus.BombLineVertical;
        }
        else
        {
            this.CubeStatusProperty = CubeStatus.BombLineVertical;
        }

        AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(CubeStatus.BombLineVertical);
    }

    /// <summary>
    /// This setter and the other combination setters below have no level flag check. They also
    /// start the tap-and-hold enlargement.
    /// </summary>
    private void SetBombCrossClear(bool delayVisuals = false)
    {
        if (delayVisuals)
        {
            this.cubeStatus = CubeStatus.BombCross;
        }
        else
        {
            this.CubeStatusProperty = CubeStatus.BombCross;
        }

        AnimateTapAndHold();
        AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(CubeStatus.BombCross);
    }

    private void SetTripleVerticalLineClear(bool delayVisuals = false)
    {
        if (delayVisuals)
        {
            this.cubeStatus = CubeStatus.BombTripleLineClearVertical;
        }
        else
        {
            this.CubeStatusProperty = CubeStatus.BombTripleLineClearVertical;
        }

        AnimateTapAndHold();
        AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(CubeStatus.BombTripleLineClearVertical);
    }

    private void SetTripleHorizontalLineClear(bool delayVisuals = false)
    {
        if (delayVisuals)
        {
            this.cubeStatus = CubeStatus.BombTripleLineClearHorizontal;
        }
        else
        {
            this.CubeStatusProperty = CubeStatus.BombTripleLineClearHorizontal;
        }

        AnimateTapAndHold();
        AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(CubeStatus.BombTripleLineClearHorizontal);
    }

    /// <summary>
    /// The only color setter gated by a level flag; the color combinations below are not.
    /// </summary>
    private void SetBombColorClear(bool delayVisuals = false)
    {
        if (!gameScene.DCLevelDataProperty.isColorBombEnabled)
        {
            return;
        }

        if (delayVisuals)
        {
            this.cubeStatus = CubeStatus.BombColor;
        }
        else
        {
            this.CubeStatusProperty = CubeStatus.BombColor;
        }

        AnimateTapAndHold();
        AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(CubeStatus.BombColor);
    }

    private void SetBombBoardClear(bool delayVisuals = false)
    {
        if (delayVisuals)
        {
            this.cubeStatus = CubeStatus.BombBoardClear;
        }
        else
        {
            this.CubeStatusProperty = CubeStatus.BombBoardClear;
        }

        AnimateTapAndHold();
        AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(CubeStatus.BombBoardClear);
    }

    private void SetBombColorLineBombHorizontal(bool delayVisuals = false)
    {
        if (delayVisuals)
        {
            this.cubeStatus = CubeStatus.BombColorLineBombHorizontal;
        }
        else
        {
            this.CubeStatusProperty = CubeStatus.BombColorLineBombHorizontal;
        }

        AnimateTapAndHold();
        AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(CubeStatus.BombColorLineBombHorizontal);
    }

    private void SetBombColorLineBombVertical(bool delayVisuals = false)
    {
        if (delayVisuals)
        {
            this.cubeStatus = CubeStatus.BombColorLineBombVertical;
        }
        else
        {
            this.CubeStatusProperty = CubeStatus.BombColorLineBombVertical;
        }

        AnimateTapAndHold();
        AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(CubeStatus.BombColorLineBombVertical);
    }

    private void SetBombColorAreaBomb(bool delayVisuals = false)
    {
        if (delayVisuals)
        {
            this.cubeStatus = CubeStatus.BombColorAreaBomb;
        }
        else
        {
            this.CubeStatusProperty = CubeStatus.BombColorAreaBomb;
        }

        AnimateTapAndHold();
        AnalyticsManager.GetInstance().GetAnalytics().GameBoardAction(CubeStatus.BombColorAreaBomb);
    }
    #endregion

    #region Particle

    /// <summary>
    /// Stops any particle following the cube, then maps the status to one of four conversion
    /// visuals: area, horizontal line, vertical line or color. Double area, cross, triple line and
    /// color combination statuses reuse one of these four. The cube sits in convertingCubes until
    /// the animation calls back. Normal returns the view to its plain state, and any other status
    /// only unfollows.
    /// </summary>
    public void AssignParticle()
    {
        ParticleManager.Instance.UnfollowCube(this);

        switch (this.cubeStatus)
        {
            case CubeStatus.BombArea:
            case CubeStatus.BombDoubleAreaBomb: // temporarly fixed to 3x3 area bombs
                {
                    if (this.cubeAnimations != null)
                    {
                        this.GameSceneProperty.convertingCubes.Add(this);
                        this.cubeAnimations.ConvertToBombAnimation(CubeStatus.BombArea, delegate() {
                            this.GameSceneProperty.convertingCubes.Remove(this);
                        });
                    }
                    break;
                }
            case CubeStatus.BombLineHorizontal:
            case CubeStatus.BombCross:
            case CubeStatus.BombTripleLineClearHorizontal:
                {
                    if (this.cubeAnimations != null)
                    {
                        this.GameSceneProperty.convertingCubes.Add(this);
                        this.cubeAnimations.ConvertToBombAnimation(CubeStatus.BombLineHorizontal, delegate () {
                            this.GameSceneProperty.convertingCubes.Remove(this);
                        });
                    }
                    break;
                }
            case CubeStatus.BombLineVertical:
            case CubeStatus.BombTripleLineClearVertical:
                {
                    if (this.cubeAnimations != null)
                    {
                        this.GameSceneProperty.convertingCubes.Add(this);
                        this.cubeAnimations.ConvertToBombAnimation(CubeStatus.BombLineVertical, delegate () {
                            this.GameSceneProperty.convertingCubes.Remove(this);
                        });
                    }
                    break;
                }

            case CubeStatus.BombColor:
			case CubeStatus.BombColorLineBombHorizontal:
			case CubeStatus.BombColorLineBombVertical:
			case CubeStatus.BombColorAreaBomb:
            case CubeStatus.BombBoardClear:
                {
                    if (this.cubeAnimations != null)
                    {
                        this.GameSceneProperty.convertingCubes.Add(this);
                        this.cubeAnimations.ConvertToBombAnimation(CubeStatus.BombColor, delegate ()
                        {
                            this.GameSceneProperty.convertingCubes.Remove(this);
                        });
                    }
                    break;
                }
            case CubeStatus.Normal:
                {
                    if (this.cubeAnimations != null)
                    {
                        cubeAnimations.ReturnToNormal();
                    }
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

#endregion
#endregion
#region Public Methods

    /// <summary>
    /// Returns a reused cube to a fresh state: visible, not destroyed, combining or hidden, no
    /// pending combine timing, animation triggers cleared, status Normal. Type is then restored to
    /// the value from Awake.
    /// </summary>
    public override void Reset()
    {
        mainViewGameObject.SetActive(true);
        alreadyInDestroyingAnimation = false;
        IsDestroyed = false;
        IsCombining = false;
        ResetMovement();
        IsHidden = false;
        this.combineDelay = 0;
        this.combineTime = 0;
        if (this.cubeAnimations != null)
        {
            this.cubeAnimations.ResetAllTriggers();
            this.cubeAnimations.ResetToActive();
        }
        // Runs before Type is restored, so the forced-Normal rule in SetCubeStatus is checked
        // against the current Type.
        SetCubeStatus(CubeStatus.Normal);
        Type = originalType;
        ParticleManager.Instance.UnfollowCube(this);
    }

    /// <summary>
    /// Trigger the death of the cube
    /// </summary>
	public void TriggerKill(bool useAnimation = true, Action onBeginAnimationAction = null, Action onAnimationCompleteAction = null, bool fromMatch = true)
    {
        // Blocks a second kill while the first death animation has not yet reached
        // OnDestroyAnimationComplete.
        if (alreadyInDestroyingAnimation)
        {
            Debug.LogError("Caught TriggerKill Invoke after one call. Still Animating.");
            return;
        }
        alreadyInDestroyingAnimation = true;
        
        ParticleManager.Instance.UnfollowCube(this);
        HideBubble();
    	HideHighlight();
		// SetNormal drops the bomb visuals. SetCubeStatus(Normal) then also kills the transform
		// tweens and scales the cube back to 1.
		SetNormal();
        SetCubeStatus(CubeStatus.Normal);
        // Only the cage object is hidden; attachedBlocker and hasAttachedCage are left as they
        // are.
        if (HasAttachedCage)
        {
            attachedBlocker.gameObject.SetActive(false);
        }
        Kill();

		if (onBeginAnimationAction != null)
		{
			onBeginAnimationAction();
		}

		// Check if trying to double animate / delete cubes
		if (!useAnimation && onDestroyAnimationCompleteAction != null)
		{
			Debug.LogWarning("TRying to delete cube with animation");
		}

		// Stored before any branch runs, because the instant branches call
		// OnDestroyAnimationComplete straight away and it reads this field.
		this.onDestroyAnimationCompleteAction = onAnimationCompleteAction;
        mainViewGameObject.SetActive(true);
        // The death finishes at once when no animation is asked for, when there is no animation
        // component, when the view is already empty, or for a fish not killed by a match. Only the
        // CollectFish branch passes OnDestroyAnimationComplete as a callback. The item branch
        // calls CollectItem with no callback.
        if (useAnimation)
        {
            if (this.cubeAnimations != null)
            {
                // Check if we are just an empty object
                if (this.cubeAnimations.IsInEmptyState())
                {
                    OnDestroyAnimationComplete();
                }
                // Check for items
                else if (isAnItem)
                {
                    this.cubeAnimations.CollectItem();
                }
                // Check if regular fish
                else
                {
                    if(fromMatch)
                        this.cubeAnimations.CollectFish(OnDestroyAnimationComplete);
                    else
                        OnDestroyAnimationComplete();
                }
            }
            else
            {
                OnDestroyAnimationComplete();
            }
        }
        else
        {
            OnDestroyAnimationComplete();
        }
    }

    /// <summary>
    /// Ends a death. It clears the kill guard so a reset cube can die again, removes the cube from
    /// convertingCubes in case it died mid-conversion, and undoes any leftover scale such as the
    /// 1.3 from tap-and-hold. Then it invokes the stored action.
    /// </summary>
    public void OnDestroyAnimationComplete()
    {
        alreadyInDestroyingAnimation = false;
        ParticleManager.Instance.UnfollowCube(this);
        GameSceneProperty.convertingCubes.Remove(this);
        transform.localScale = Vector3.one;
		if (onDestroyAnimationCompleteAction != null)
		{
			onDestroyAnimationCompleteAction();
		}
    }

    /// <summary>
    /// Plays the fish collection visual without finishing a death: there is no callback and no
    /// state change.
    /// </summary>
    public void AnimateCollection()
    {
        this.cubeAnimations.CollectFish(null);
    }

    /// <summary>
    /// Show the behavior bubble above the cube
    /// </summary>
    /// <param name="speed">Speed the bubble appears</param>
    /// <param name="delay">How long before the bubble will appear</param>
    public void ShowBubble(float speed, float delay = 0f)
    {
        // Skipped when there is no bubble, another bubble sequence is running, or the saved
        // animatedBorders setting is off.
        if (bubble == null || isAnimatingSequence)
        {
            return;
        }
        if (!SaveDataManager.Instance.data.settings.animatedBorders)
        {
            return;
        }

        // The lock is taken in OnStart and released in OnComplete. A HideBubble call that arrives
        // during the show is ignored.
        Sequence showSequence = new Sequence(new SequenceParms()
            .OnStart(delegate ()
            {
                isAnimatingSequence = true;
                // Start hidden
                bubble.transform.localScale = new Vector3(0f, 0f, 0f);
                bubble.gameObject.SetActive(true);
            })
            .OnComplete(delegate ()
            {
                OnSequenceComplete();
            })
        );
        TweenParms scaleUp = new TweenParms()
            .Prop("localScale", new Vector3(1f, 1f, 1f))
            .Delay(delay)
            .Ease(EaseType.EaseInOutBack);
        // Scales the bubble from 0 to 1 over speed seconds, after the given delay.
        showSequence.Append(HOTween.To(bubble.transform, speed, scaleUp));
        showSequence.Play();

    }

    /// <summary>
    /// Make the bubble dissapear
    /// </summary>
    public void HideBubble()
    {
        if (bubble == null || isAnimatingSequence)
        {
            return;
        }
        // An inactive cube switches the bubble off at once instead of tweening it down.
        if (!this.isActiveAndEnabled)
        {
            bubble.SetActive(false);
            return;
        }

        // OnComplete only releases the lock; the bubble is switched off in OnKill, when the
        // sequence is killed.
        Sequence hideBubbleSequence = new Sequence(new SequenceParms()
            .OnStart(delegate ()
            {
                isAnimatingSequence = true;
            })
            .OnComplete(delegate ()
            {
                OnSequenceComplete();
            })
            .OnKill(delegate()
            {
                if (bubble != null)
                {
                    bubble.SetActive(false);
                }
            })
        );
        TweenParms scaleDown = new TweenParms()
            .Prop("localScale", new Vector3(0f, 0f, 0f))
            .Ease(EaseType.EaseInOutBack);
        hideBubbleSequence.Append(HOTween.To(bubble.transform, .2f, scaleDown));
        hideBubbleSequence.Play();
    }
    #endregion
    #region Hint

    /// <summary>
    /// Forwards to the animation component and does nothing when the cube has none.
    /// </summary>
    public void AnimateHint()
    {
        if (this.cubeAnimations != null)
        {
            cubeAnimations.AnimateHints();
        }
    }

    private void OnSequenceComplete()
    {
        isAnimatingSequence = false;
    }

    #endregion

    #region Unity Methods
    /// <summary>
    /// Records Type before Start and before any later Type change, so Reset has a value to return
    /// to.
    /// </summary>
    private void Awake()
    {
        originalType = Type;
    }

    protected override void Start()
    {
        base.Start();
        alreadyInDestroyingAnimation = false;
        // Each cube gets its own 4 to 8 second idle interval, so cubes on the board do not flip in
        // step.
        CHECK_IDLE = UnityEngine.Random.Range(4f, 8f);

        if (bubble != null)
        {
            bubble.gameObject.SetActive(false);
        }
    }

    protected override void Update()
    {
        base.Update();

        if (IsDestroyed)
        {
            return;
        }

        // While the cube holds a special status, listeners are notified every frame, not only
        // during tweens.
        if (cubeStatus != CubeStatus.Normal)
        {
            UpdateCubeEventListeners();
        }

        if (isAnimatingSequence || isAnItem)
        {
            return;
        }

        // Example: with CHECK_IDLE at 6, every 6 s an integer from 1 to 100 is drawn (the upper
        // bound of Range is exclusive), and 1 to 15 triggers the flip, a 15% chance. The timer
        // resets whether or not the flip happens.
        idleTimer += Time.deltaTime;
        if (idleTimer >= CHECK_IDLE)
        {
            idleTimer = 0f;

            int decider = UnityEngine.Random.Range(1, 101);
            if (decider <= 15)
            {
                AnimateIdle();
            }
        }
    }

    /// <summary>
    /// Mirrors the main view by negating its x and z scale, and keeps y. The flip is undone after 1
    /// s. Because the shortest interval between rolls is 4 s, a flip normally ends before the next
    /// roll.
    /// </summary>
    private void AnimateIdle()
    {
        Vector3 _scale = mainViewGameObject.transform.localScale;
        _scale.x = -_scale.x;
        _scale.z = -_scale.z;
        mainViewGameObject.transform.localScale = _scale;
        isIdleFlipped = true;
        StartCoroutine(DelayScaleReturn());
    }

    private IEnumerator DelayScaleReturn()
    {
        yield return new WaitForSeconds(1f);
        RestoreIdleFlip();
    }

    /// <summary>
    /// Negating x and z again returns them to their earlier signs. The flag stops a second call
    /// from mirroring the view again.
    /// </summary>
    private void RestoreIdleFlip()
    {
        if (!isIdleFlipped)
        {
            return;
        }
        isIdleFlipped = false;
        Vector3 _scale = mainViewGameObject.transform.localScale;
        _scale.x = -_scale.x;
        _scale.z = -_scale.z;
        mainViewGameObject.transform.localScale = _scale;
    }

    /// <summary>
    /// Deactivating the object stops the DelayScaleReturn coroutine, so the flip is undone here to
    /// avoid leaving the view mirrored.
    /// </summary>
    private void OnDisable()
    {
        RestoreIdleFlip();
    }
    #endregion

    #region Attached Cage Methods

    public bool HasAttachedCage { get { return hasAttachedCage; } }

    /// <summary>
    /// Returns null while the cage object is inactive, for example after TriggerKill or
    /// DespawnAttachedCube hid it.
    /// </summary>
    public DCBlocker AttachedCage
    {
        get
        {
            return (attachedBlocker.gameObject.activeSelf ? attachedBlocker : null);
        }
    }

    /// <summary>
    /// Parents the cage under this cube at the cube's origin, offset -0.5 on local z and at unit
    /// scale, so it moves with the cube. A null blocker is ignored.
    /// </summary>
    public void AttachBlocker(DCBlocker blocker)
    {
        if (blocker == null)
        {
            return;
        }
        hasAttachedCage = true;
        attachedBlocker = blocker;
        attachedBlocker.transform.parent = transform;
        attachedBlocker.transform.localPosition = new Vector3(0f, 0f, -0.5f);
        attachedBlocker.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Returns true if the cage is removed
    /// </summary>
    /// <returns></returns>
    public bool BreakAttachedBlocker()
    {
        if (attachedBlocker == null)
        {
            return true;
        }
        attachedBlocker.Break();
        return (attachedBlocker.Level <= 0);
    }

    /// <summary>
    /// Clears the flag even when no blocker exists. The blocker is hidden, not destroyed, and the
    /// reference is kept.
    /// </summary>
    public void DespawnAttachedCube()
    {
        hasAttachedCage = false;
        if (attachedBlocker == null)
        {
            return;
        }

        attachedBlocker.gameObject.SetActive(false);
    }

    /// <summary>
    /// Completing the tweens before killing them lets their OnComplete handlers run, such as the
    /// movingCubesCounter decrement, so the scene count stays balanced when a moving cube is
    /// destroyed.
    /// </summary>
    private void OnDestroy()
    {
        var sequences = HOTween.GetTweenersByTarget(transform, false);
        sequences.ForEach(t => t.Complete());
        sequences.ForEach(t => HOTween.Kill(t));
        sequences.Clear();
        sequences = null;

        if (attachedBlocker != null)
            Destroy(attachedBlocker);
    }
    #endregion
    #region Highlight Methods

    public void ShowHighlight()
    {
    }

    public void HideHighlight()
    {
    }
    #endregion
    #region Misc

    /// <summary>
    /// True only for the plain BombColor status, not for the color combination statuses.
    /// </summary>
    public bool IsEel()
    {
        return this.CubeStatusProperty == CubeStatus.BombColor;
    }

    /// <summary>
    /// Picks 1, 2 or 3 with equal chance: vertical line, horizontal line or area bomb. The pick may
    /// change nothing if the level has that bomb type turned off.
    /// </summary>
    public void TurnIntoRandomBasicBomb()
    {
        int number = UnityEngine.Random.Range(1, 4);
        switch (number)
        {
            case 1:
                SetBombLineClearVertical();
                break;
            case 2:
                SetBombLineClearHorizontal();
                break;
            case 3:
                SetBombAreaClear();
                break;
            default:
                SetBombAreaClear();
                break;
        }
    }

    /// <summary>
    /// Type 13 is always forced to Normal; any other status requested for it is logged as an error,
    /// using the log text shown. Normal kills the running scale tweens and eases back to scale 1
    /// before switching the visuals. A status with no case is logged and leaves the cube unchanged.
    /// </summary>
    public void SetCubeStatus(CubeStatus cubeStatus, bool delayVisuals = false)
    {
        if (Type == 13)
        {
            if (cubeStatus != CubeStatus.Normal)
            {
                Debug.LogError("A key's cube status is being set to " + cubeStatus.ToString());
            }
            cubeStatus = CubeStatus.Normal;
        }
        switch (cubeStatus)
        {
            case CubeStatus.Normal:
                {
                    AnimateBackToNormal();
                    SetNormal();
                    break;
                }
            case CubeStatus.BombArea:
                {
                    SetBombAreaClear(delayVisuals);
                    break;
                }
            case CubeStatus.BombColor:
                {
                    SetBombColorClear(delayVisuals);
                    break;
                }
            case CubeStatus.BombLineVertical:
                {
                    SetBombLineClearVertical(delayVisuals);
                    break;
                }
            case CubeStatus.BombLineHorizontal:
                {
                    SetBombLineClearHorizontal(delayVisuals);
                    break;
                }
            case CubeStatus.BombCross:
                {
                    SetBombCrossClear(delayVisuals);
                    break;
                }
            case CubeStatus.BombTripleLineClearHorizontal:
                {
                    SetTripleHorizontalLineClear(delayVisuals);
                    break;
                }
            case CubeStatus.BombTripleLineClearVertical:
                {
                    SetTripleVerticalLineClear(delayVisuals);
                    break;
                }
            case CubeStatus.BombBoardClear:
                {
                    SetBombBoardClear(delayVisuals);
                    break;
                }
			case CubeStatus.BombColorLineBombVertical:
				{
					SetBombColorLineBombVertical(delayVisuals);
					break;
				}
			case CubeStatus.BombColorLineBombHorizontal:
				{
					SetBombColorLineBombHorizontal(delayVisuals);
					break;
				}
			case CubeStatus.BombColorAreaBomb:
				{
					SetBombColorAreaBomb(delayVisuals);
					break;
				}
        case CubeStatus.BombDoubleAreaBomb:
                {
                    SetDoubleAreaBomb(delayVisuals);
                    break;
                }
            default:
                {
                    Debug.LogError("DCCube.SetCubeStatus() no case for " + cubeStatus);
                    break;
                }
        }
    }
#endregion

    /// <summary>
    /// Fades the first SpriteRenderer found on the cube or its children to transparent over 1.25 s.
    /// Sorting order 25 lifts it above other sprites during the fade. Without a sprite, the
    /// callback runs at once, so the caller's sequence still goes on.
    /// </summary>
    public void AnimateItemWhirlpool(TweenDelegate.TweenCallback callback)
    {
        SpriteRenderer itemSprite = GetComponentInChildren<SpriteRenderer>();
        // Failsafe
        if (itemSprite == null)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        
        itemSprite.sortingOrder = 25;
        Color newColor = itemSprite.color;
        newColor.a = 0f;
        HOTween.To(itemSprite, 1.25f, new TweenParms()
            .Prop("color", newColor)
            .OnComplete(delegate ()
            {
                if (callback != null)
                {
                    callback();
                }
            }));
    }

    /// <summary>
    /// Passes the current status and the grid cell to the animation component. Nothing happens when
    /// the cube has no animations or is already in its empty state.
    /// </summary>
    public void TriggerExplosion(int gridX, int gridY)
    {
        if (cubeAnimations != null && !cubeAnimations.IsInEmptyState())
        {
            this.cubeAnimations.TriggerExplosion(cubeStatus, gridX, gridY, CheckDisableMainDisplay);
        }
    }

    public void SetToEmpty()
    {
        if (this.cubeAnimations != null)
        {
            this.cubeAnimations.SetToEmpty();
        }
    }

    public void CheckDisableMainDisplay()
    {
        
    }

    /// <summary>
    /// Saves the current scale for StopThrob. Calling this again while a throb runs does nothing.
    /// </summary>
    public void ThrobMe()
    {
        if (throb != null)
        {
            return;
        }

        Vector3 current = mainViewGameObject.transform.localScale;
        originalScale = current;

        throb = BCAssetUtils.AnimateBeating(mainViewGameObject, -1);
    }

    /// <summary>
    /// Kills the beat and restores the scale saved by ThrobMe.
    /// </summary>
    public void StopThrob()
    {
        if (throb != null)
        {
            throb.Kill();
            throb = null;
        }
        mainViewGameObject.transform.localScale = originalScale;
    }

    /// <summary>
    /// The same animation reset that Reset performs, without touching status, Type or the flags.
    /// </summary>
    public void ResetAnimations()
    {
        if (this.cubeAnimations != null)
        {
            this.cubeAnimations.ResetAllTriggers();
            this.cubeAnimations.ResetToActive();
        }
    }
}
