/*
 * A board blocker with several strength levels, each drawn by one child view. Break lowers Level,
 * plays a break sound and switches views, and Start and Reset bring the view back in line with
 * Level. It also offers a looping scale pulse on the main view and a tweened move that is counted
 * in the scene's moving-cube counter.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class DCBlocker : Blocker
{
	[SerializeField] ParticleData.ParticleType particleType = ParticleData.ParticleType.BreakableCage;
	[SerializeField] GameObject mainViewGameObject;
	[SerializeField] bool isMultiplying;

    private int currentViewIndex;
    public bool BreakableByCombine;
    public bool IsPassable;
    public bool IsAttachedToCube;
    
    public Transform blockerPrefab;
    [SerializeField] List<GameObject> viewGameObjects;
    [SerializeField] Sprite iconSprite;
	[SerializeField] List<Texture2D> particleTextures;
    [SerializeField] ObjectiveId objectiveId;

	public static bool isAMultiplyingBlockerBroken = true;

	public bool IsMultiplying
	{
		get
		{
			return isMultiplying;
		}
	}

    public ParticleData.ParticleType BreakCageParticle
    {
        get { return particleType; }
    }

	public Texture2D BreakParticle
	{
		get
		{
			if(particleTextures == null)
				return null;
			
			// Level chooses the texture, clamped into the list: Level 3 with two textures gives
			// index 1.
			int index = Mathf.Clamp(Level, 0, particleTextures.Count-1);
			if(index < 0 || index >= particleTextures.Count)
				return null;
			
			return particleTextures[index];
		}
	}

	public List<GameObject> ViewGameObjects
	{
		get
		{
			return viewGameObjects;
		}
	}

	public Sprite IconSprite
	{
		get
		{
			return iconSprite;
		}
	}
	
	public ObjectiveId ObjectiveIdProperty
	{
		get
		{
			return objectiveId;
		}
	}//property objective id
	
	public override int Break (float delay = 0)
	{
		// Level stops at 0, and the sound call is told whether this hit reached 0.
		Level --;
		if(Level <= 0)
		{
			Level = 0;
		}

		BreakableSounds.Instance.BreakSomething(ObjectiveIdProperty, Level == 0);
		
		UpdateView();
		
		return Score;
	}

    protected override void Start()
    {
        base.Start();
        UpdateView();
    }
	
	void UpdateView()
	{
        // The view index is Level minus one: Level 2 shows view 1, while Level 0 gives -1, which
        // matches no view, so all views are hidden.
        SetActiveView(Level - 1);
    }

    public void SetActiveView(int index)
    {
        // An out-of-range index hides every view and leaves currentViewIndex unchanged.
        for (int i = 0; i < viewGameObjects.Count; i++)
        {
            if (i == index)
            {
                currentViewIndex = index;
                viewGameObjects[i].SetActive(true);
            }
            else
            {
                viewGameObjects[i].SetActive(false);
            }
        }
    }

	public override void Reset()
	{
		base.Reset();
		UpdateView();
	}
	
	public void ActivateLastViewIndex()
	{
		SetActiveView(viewGameObjects.Count - 1);
	}
	
	public void DisableAllViews()
	{
		for(int i = 0; i < viewGameObjects.Count; i++)
		{
			viewGameObjects[i].SetActive(false);
		}
	}
	
	void OnDestroy()
	{
		if(particleTextures != null)
		{
			particleTextures.Clear();
			particleTextures = null;
		}
		
		if(viewGameObjects != null)
		{
			viewGameObjects.Clear();
			viewGameObjects = null;
		}
		
		iconSprite = null;
	}
	
	private Holoville.HOTween.Sequence throb;
	
	public void ThrobMe(int loop = -1)
	{
		// A call while a pulse runs is ignored, so originalScale keeps the scale from before the
		// first pulse.
		if(throb != null || mainViewGameObject == null)
			return;
		
		Vector3 localScale = mainViewGameObject.transform.localScale;
		originalScale = localScale;
		
		throb = BCAssetUtils.AnimateBeating(mainViewGameObject, loop, ()=>
		{
			StopThrob();
		});
		
		
	}
	
	Vector3 originalScale;
	
	public void StopThrob()
	{
		if(throb != null)
		{
			throb.Kill();
			throb = null;
		}
		
		if(mainViewGameObject == null)
			return;
		
		// Puts back the scale saved by ThrobMe, undoing any mid-pulse size.
		mainViewGameObject.transform.localScale = originalScale;
	}
	
	public void AnimateTranslationTo(float xPosition, float yPosition, float animationDuration = 1.0f, EaseType pEaseType = EaseType.EaseOutQuad, float pDelay = 0 )
	{
		// Raised here and lowered in the tween's completion callback, so the scene can tell that
		// moves are still running.
		DiggyCubesGameScene.Instance.movingCubesCounter++;

		Vector3 moveTo = new Vector3(xPosition, yPosition, transform.position.z);
		TweenParms props = new TweenParms();
		props.Prop("localPosition", moveTo);
		props.Delay(pDelay);
		props.Ease(pEaseType);
		props.OnComplete(()=>{
			DiggyCubesGameScene.Instance.movingCubesCounter--;
		});
		
		HOTween.To(transform, animationDuration, props);
	}
}
