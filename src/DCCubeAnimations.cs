/*
 * Drives one cube's Animator through fish reactions, hints, bomb conversion, collection,
 * explosions and the empty state, either by jumping to a state or by setting a trigger. Most
 * actions start a coroutine on the scene singleton, which waits until an animator state nears its
 * end or for a fixed number of seconds and then runs a follow-up. Bomb conversion is a two-stage
 * chain: the fish-to-bomb transition plays first, then a convert trigger for the bomb kind. After
 * a fixed delay the stored callback fires once and IsAnimating returns to false. Explosions and
 * fish collection end by switching the cube to its empty state and then calling the caller's
 * callback.
 */
using UnityEngine;
using System.Collections;

public class DCCubeAnimations : MonoBehaviour 
{	
	[SerializeField]
	private Animator cubeAnimator;

	/// <summary>
	/// Stored by ConvertToBombAnimation; OnConversionComplete invokes it once and then clears it,
	/// so a second completion invokes nothing.
	/// </summary>
	System.Action OnConvertCompleteCallback;
	public bool IsAnimating { get {return isAnimating;} }
	/// <summary>
	/// Set when a bomb conversion starts and cleared only by OnConversionComplete.
	/// </summary>
	bool isAnimating;
	/// <summary>
	/// Looked up once in Start; when the lookup or the cast yields null, the converters skip the
	/// conversion sound.
	/// </summary>
	DCLoadBoardState loadBoard;

	/// <summary>
	/// Seconds TriggerExplosion waits before emptying the cube after a single bomb; the combination
	/// cases use constantCombinationDuration.
	/// </summary>
	[SerializeField] float constantExplosionDuration = 1f;
	[SerializeField] float constantCombinationDuration = 2f;

	private void Start()
	{
		loadBoard = DiggyCubesGameScene.Instance.DiggyGameFlow.GetBaseState((int)DiggyCubesFlow.GameState.LoadBoard) as DCLoadBoardState;
	}

	private void Play(string stateName)
	{
		cubeAnimator.Play(stateName);

        // reset the animations if it is legacy animation so it plays from the beginning
        if (cubeAnimator.animation != null)
        {
            cubeAnimator.animation.Rewind();
        }
	}

	private void Trigger(string triggerName)
	{
		cubeAnimator.SetTrigger(triggerName);

        // reset the animations if it is legacy animation so it plays from the beginning
        if (cubeAnimator.animation != null)
        {
            cubeAnimator.animation.Rewind();

        }
	}

	#region Plain Cube Animation
	public void SetToDrop()
	{
		Play("vcue_fish_drop");
		
		// Coroutines run on the scene singleton rather than on this component, so they keep
		// running even if this cube's GameObject is deactivated.
		DiggyCubesGameScene.Instance.StartCoroutine(CheckAnimationOnComplete("vcue_fish_drop", ReturnToNormal));
	}
	
	public void SetToCry()
	{
		Play("vcue_fish_crying");
		
		DiggyCubesGameScene.Instance.StartCoroutine(CheckAnimationOnComplete("vcue_fish_crying", ReturnToNormal));
	}
	#endregion

	#region Fish Hint and Bomb Wicking
	public void SetToNormalActive()
	{
        ReturnToNormal();
	}

	public void SetWarningLoggingActive(bool isActive)
	{
		cubeAnimator.logWarnings = isActive; 
	}

	public void ReturnToNormal()
	{
		// The trigger is set only when the cube is not already in "active", so no unused trigger
		// is left pending on the Animator.
		if (!cubeAnimator.GetCurrentAnimatorStateInfo(0).IsName("active"))
        {
            Trigger("ReturnToActive");
        }
	}

	public void ResetToActive()
	{
		Play("active");
	}

	public void AnimateHints()
	{
		if (!cubeAnimator.GetCurrentAnimatorStateInfo(0).IsName("vcue_fish_hint"))
        {
            Trigger("FishHintTrigger");
        }
	}
	
	/// <summary>
	/// Converts to the bomb animation, maintain a variable that means isAnimating
	/// </summary>
    public void ConvertToBombAnimation(CubeStatus cubeStatus, System.Action OnConvertComplete)
	{
		// A repeat request during the transition is ignored, and the earlier callback stays in
		// place.
		if(cubeAnimator.GetCurrentAnimatorStateInfo(0).IsName("vcue_fish_bomb_transition"))
		{
			return;
		}
		isAnimating = true;
		OnConvertCompleteCallback = OnConvertComplete;

		Trigger("FishToBombTransition");

		System.Action bombAssetAnim = null;
		// For any other status, conversion completes at once; the coroutine below still waits for
		// the transition state but has no follow-up to run.
		switch(cubeStatus)
		{
		case CubeStatus.BombArea:
			bombAssetAnim = ConvertToAreaBomb;
			break;
		case CubeStatus.BombColor:
			bombAssetAnim = ConvertToColorBomb;
			break;
		case CubeStatus.BombLineHorizontal:
			bombAssetAnim = ConvertToHLineBomb;
			break;
		case CubeStatus.BombLineVertical:
			bombAssetAnim = ConvertToVLineBomb;
			break;
		default:
			OnConversionComplete();
			break;
		}

		// Example: for BombArea, once "vcue_fish_bomb_transition" is entered and reaches
		// normalizedTime 0.95, ConvertToAreaBomb runs, and 0.75 seconds after its trigger the
		// stored callback fires.
		DiggyCubesGameScene.Instance.StartCoroutine(CheckAnimationOnComplete("vcue_fish_bomb_transition", bombAssetAnim));
	}

	void ConvertToAreaBomb()
	{
		// If this convert state is already playing, completion is reported without setting the
		// trigger again; the four converters differ only in state and trigger names.
		if (!cubeAnimator.GetCurrentAnimatorStateInfo(0).IsName("vcue_area_bomb_convert")) 
		{
			if(loadBoard != null && !loadBoard.bombsFromLoadBoard)
			{
				DCSoundManager.GetInstance().PlaySfx("BombConversion", true, 0f);
			}
			Trigger("FishToAreaBomb");
			// Completion is timed by a fixed 0.75-second delay, not by watching the convert state.
			DiggyCubesGameScene.Instance.StartCoroutine(DelayTransitionToAnimation(0.75f, OnConversionComplete));
		}
		else
		{
			OnConversionComplete();
		}
	}

	void ConvertToColorBomb()
	{
		if(!cubeAnimator.GetCurrentAnimatorStateInfo(0).IsName("vcue_color_bomb_convert"))
		{
			if(loadBoard != null && !loadBoard.bombsFromLoadBoard)
			{
				DCSoundManager.GetInstance().PlaySfx("BombConversion", true, 0f);
			}
			Trigger("FishToColorBomb");
			DiggyCubesGameScene.Instance.StartCoroutine(DelayTransitionToAnimation(0.75f, OnConversionComplete));
		}
		else
		{
			OnConversionComplete();
		}
	}

	void ConvertToHLineBomb()
	{
		if(!cubeAnimator.GetCurrentAnimatorStateInfo(0).IsName("vcue_hline_bomb_convert"))
		{
			if(loadBoard != null && !loadBoard.bombsFromLoadBoard)
			{
				DCSoundManager.GetInstance().PlaySfx("BombConversion", true, 0f);
			}
			Trigger("FishToHLineBomb");
			DiggyCubesGameScene.Instance.StartCoroutine(DelayTransitionToAnimation(0.75f, OnConversionComplete));
		}
		else
		{
			OnConversionComplete();
		}
	}

	void ConvertToVLineBomb()
	{
		if(!cubeAnimator.GetCurrentAnimatorStateInfo(0).IsName("vcue_vline_bomb_convert"))
		{
			if(loadBoard != null && !loadBoard.bombsFromLoadBoard)
			{
				DCSoundManager.GetInstance().PlaySfx("BombConversion", true, 0f);
			}
			Trigger("FishToVLineBomb");
			DiggyCubesGameScene.Instance.StartCoroutine(DelayTransitionToAnimation(0.75f, OnConversionComplete));
		}
		else
		{
			OnConversionComplete();
		}
	}

	void OnConversionComplete()
	{
		if(OnConvertCompleteCallback != null)
		{
			OnConvertCompleteCallback();
			OnConvertCompleteCallback = null;
		}
		// Cleared after the callback runs, so the callback still sees IsAnimating as true.
		isAnimating = false;
	}
	#endregion

	#region Generalized Animation Handling
	/// <summary>
	/// Checks the animation on complete.
	/// </summary>
	/// <returns>The animation on complete.</returns>
	/// <param name="stateName">State name.(most of these are triggers)</param>
	/// <param name="callback">Callback.</param>
	IEnumerator CheckAnimationOnComplete(string stateName, System.Action callback)
	{
        // Waits one frame so a Play or SetTrigger from the same frame has taken effect before the
        // state is checked.
        yield return null;
        // The callback can run only after the named state has been entered; until then this loop
        // yields every frame.
        while (!cubeAnimator.GetCurrentAnimatorStateInfo(0).IsName(stateName))
        {
            yield return null;
        }
        // Ends at 95% of normalized time or as soon as the animator leaves the state, whichever
        // comes first.
        while (cubeAnimator.GetCurrentAnimatorStateInfo(0).IsName(stateName) && cubeAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.95f)
        {
            yield return null;
        }
		
		if(callback != null)
		{
			callback();
		}
	}

    public void CollectFish(System.Action onComplete = null)
    {
        // Integer Random.Range excludes its upper bound, so this yields 1 or 2 (even odds), and
        // the next line yields 1, 2 or 3.
        bool random = UnityEngine.Random.Range(1, 3) == 1;
        int randomSpriteSheetType = UnityEngine.Random.Range(1, 4);

        string triggerName = (random ? "FishCollectLeft" : "FishCollectRight");
        triggerName += randomSpriteSheetType.ToString();

        // Example: random true with type 2 gives trigger "FishCollectLeft2" and state
        // "vcue_fish_collect_rev2"; false with 3 gives "FishCollectRight3" and
        // "vcue_fish_collect3".
        string animationName = random ? "vcue_fish_collect_rev" : "vcue_fish_collect";
        animationName += randomSpriteSheetType.ToString();

        // If that exact collect state is already playing, nothing starts and onComplete is not
        // called.
        if (!cubeAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationName))
        {
            Trigger(triggerName);

            DiggyCubesGameScene.Instance.StartCoroutine(OnSetToEmpty(onComplete, 1.5f));
        }
    }

    public void CollectItem()
    {
        if (!(cubeAnimator.GetCurrentAnimatorStateInfo(0).IsName("Destroy")))
        {
            Trigger("Destroy");
        }
    }

    #region DelayToTransition
    IEnumerator DelayTransitionToAnimation(float delay, System.Action callback)
    {
        yield return new WaitForSeconds(delay);
        if(callback != null)
        {
            callback();
        }
	}
	#endregion

	#region Board Wipes
	public void TriggerExplosion(CubeStatus status, int gridX, int gridY, System.Action onComplete = null)
	{
		float boardYOffset = DiggyCubesGameScene.Instance.BoardYOffset;
		// Single bombs keep constantExplosionDuration; the combination cases below switch to
		// constantCombinationDuration.
		float explosionDuration = constantExplosionDuration;

		switch(status)
		{
		case CubeStatus.BombArea:
			DCSoundManager.GetInstance().PlaySfx("BombExplodeArea", false, 0f);
			Trigger("AreaBombExplode");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.AreaBomb_Blast, gridX, gridY, boardYOffset);
			break;
		case CubeStatus.BombColor:
			DCSoundManager.GetInstance().PlaySfx("BombExplodeColor", false, 0f);
			Trigger("ColorBombExplode");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.ColorBomb_Blast, gridX, gridY, boardYOffset);
			break;
		// Line bombs and their color-line combinations share one trigger per direction and play no
		// particle.
		case CubeStatus.BombLineHorizontal:
		case CubeStatus.BombColorLineBombHorizontal:
			DCSoundManager.GetInstance().PlaySfx("BombExplodeLine", false, 0f);
			Trigger("HLineBombExplode");
			break;
		case CubeStatus.BombLineVertical:
		case CubeStatus.BombColorLineBombVertical:
			DCSoundManager.GetInstance().PlaySfx("BombExplodeLine", false, 0f);
			Trigger("VLineBombExplode");
			break;
		case CubeStatus.BombTripleLineClearHorizontal:
            explosionDuration = constantCombinationDuration;
			DCSoundManager.GetInstance().PlaySfx("BombExplodeTripleLineBomb", false, 0f);
			Trigger("TripleHLineBomb");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.TripleHBomb_Blast, gridX, gridY, boardYOffset);
			break;
		case CubeStatus.BombTripleLineClearVertical:
			explosionDuration = constantCombinationDuration;
			DCSoundManager.GetInstance().PlaySfx("BombExplodeTripleLineBomb", false, 0f);
			Trigger("TripleVLineBomb");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.TripleVBomb_Blast, gridX, gridY, boardYOffset);
			break;
		case CubeStatus.BombBoardClear:
			explosionDuration = constantCombinationDuration;
			DCSoundManager.GetInstance().PlaySfx("BombExplodeBoardWipe", false, 0f);
			Trigger("SuperBomb");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.ColorBomb_Blast, gridX, gridY, boardYOffset);
			break;
		case CubeStatus.BombCross:
			explosionDuration = constantCombinationDuration;
			DCSoundManager.GetInstance().PlaySfx("BombExplodeCross", false, 0f);
			Trigger("CrossBomb");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.XBomb_Blast, gridX, gridY, boardYOffset);
			break;
		case CubeStatus.BombDoubleAreaBomb:
			explosionDuration = constantCombinationDuration;
			DCSoundManager.GetInstance().PlaySfx("BombExplodeDoubleArea", false, 0f);
			Trigger("SuperAreaBombExplode");
			ParticleManager.Instance.PlayParticle(ParticleData.ParticleType.SuperAreaBomb_Blast, gridX, gridY, boardYOffset);
			break;
		}
		// Statuses not listed above play no sound or animation, but the cube still goes empty
		// after explosionDuration and onComplete runs.
		DiggyCubesGameScene.Instance.StartCoroutine(OnSetToEmpty(onComplete, explosionDuration));
	}
	#endregion

	#region Universal Corouteene
	public void SetToEmpty()
	{
		if(!IsInEmptyState())
		{
            Trigger("Empty");
        }
	}

    IEnumerator OnSetToEmpty(System.Action onComplete, float delay)
    {
        // The cube is emptied first, so onComplete runs after the Empty trigger has been set.
        yield return new WaitForSeconds(delay);
        SetToEmpty();

        if(onComplete != null)
        {
            onComplete();
        }
    }

	public bool IsInEmptyState()
	{
		// Checks base layer 0 only; the state is named "vcue_empty", while the trigger that leads
		// to it is "Empty".
		return cubeAnimator.GetCurrentAnimatorStateInfo(0).IsName("vcue_empty");
	}
	#endregion
	#endregion

    #region Unity States
    public void ResetAllTriggers()
    {
    }

	void OnDisable()
	{
	}

	#endregion
}
