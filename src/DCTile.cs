using UnityEngine;
using System.Collections.Generic;
using System;


// tiles are the objects on the board.  The player can not swap tiles.  They can collect tiles with matches, though.
public class DCTile : Tile 
{
	#region Internal Pseudo-Properties
	[SerializeField]
	protected bool hasSubProperty;
	public bool HasSubProperty
	{
		get
		{
			return hasSubProperty;
		}
	}

	
	public int MaxLevel; // ie - bags don't start at level 0, they start at a higher level
	
	public int Level { get; protected set; } // all tiles will eventually get to level 0 via Collect()
	public bool CollectOnCombine; // if true, combining other tiles next to this one will result in collect
	public bool CollectOnRadius; // if true, having this tile within the radius of an explosion will result in collcet
	public bool CollectOnBlast; // if true, having an explosion on this tile will result in collect


	public int ScorePerLevel; // score awarded for each level collected
	public virtual int Score { get { return ScorePerLevel; } } // score awarded for this tile

	public bool didAnimateToHud; // we only want to animate to the hud once per tile

	public bool isWhirlpool;

	private bool originalIsBlockedValue;
	private bool originalIsBlankValue;
	
	[SerializeField]
	private ObjectiveId objectiveId;
	public ObjectiveId ObjectiveIdProperty
	{
		get{return objectiveId;}
	}

	public static ObjectiveId GetTileIdFromString(string strId)
	{
		// set defaults
		ObjectiveId idToReturn = ObjectiveId.None;
		
		// sanitize
		strId = strId.Replace(" ", "_");
		
		try{
			idToReturn = (ObjectiveId)Enum.Parse(typeof(ObjectiveId), strId, true);
		}catch(Exception)
		{
			idToReturn = ObjectiveId.None;
		}
		return idToReturn;
	}

	[SerializeField]
	private bool isNormalPathBlocker;
	public bool IsNormalPathBlocker
	{
		get
		{
			return isNormalPathBlocker;
		}
	}

	[SerializeField]
	protected List<string> collectionGameObjectAnimationNames; // animation to play upon collection (optional)
	[SerializeField]
	private Sprite iconSprite; // used for showing on the HUD
	public Sprite IconSprite{ get{ return iconSprite; } }

	[SerializeField]
	private GameObject openTileView; // set in the prefab
	[SerializeField]
	protected GameObject masterView; // we have to destroy views in Awake

	[SerializeField]
	private List<GameObject> viewGameObjects; // the master list of gameobjects with sprite renderers that we cycle through
	public List<GameObject> ViewGameObject { get { return viewGameObjects; } }

	private bool allViewsDisabled; // sometimes we disable all views (ie, after combine)

	[SerializeField]
	private Sprite checkeredSprite01;
	[SerializeField]
	private Sprite checkeredSprite02;

	private int currentViewIndex; // the current view index
	public int CurrentViewIndex { get { return currentViewIndex; } }
	#endregion
	
	#region Public Interface
	void Awake()
	{
		if(!IsBlocked) // if the open tile view is blocked (ie, it's a wall, then don't destroy it or we won't know we have a wall (it would just be empty and we would eventually match across it, which would be bad)
		{
			objects = new Transform[4]; // default objects array will set all to null
		}

		CheckOriginalValues();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected virtual void Start () 
	{
		Level = MaxLevel;
		UpdateSprite();
	}

	private Holoville.HOTween.Sequence throb;
	private Vector3 originalScale; 
	
	/// <summary>
	/// Collects one level of this tile.
	/// </summary>
	public virtual void Collect()
	{
		--Level;
		UpdateSprite();
		
		// if we take the open tile to a state where it's empty, it's now empty
		if(Level <= 0)
		{
			// set blank first, then blocked, because setting blank to false also sets blocked to false
			// and we don't want to accidentally unblock it
			IsBlank = false;
			IsBlocked = false;
		}
	}
	
	/// <summary>
	/// Gets the object.
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="layer">Layer.</param>
	public Transform GetObject(int layer)
	{
		try 
		{
			return objects[layer];
		} 
		catch(Exception e) 
		{
			if(!DiggyCubesGameScene.DISABLE_LOGS)
			{
				Debug.LogWarning("Index out of bounds.\n" + e.Message);
			}
			return null;
		}
	}
	
	/// <summary>
	/// Sets the active view.
	/// </summary>
	/// <param name="index">Index.</param>
	public void SetActiveView(int index)
	{
		for(int i = 0; i < viewGameObjects.Count; ++i)
		{
			if(i == index)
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
	
	/// <summary>
	/// Activates the last view index.
	/// </summary>
	public void ActivateLastViewIndex()
	{
		SetActiveView(viewGameObjects.Count - 1); // last index
	}
	
	/// <summary>
	/// Disables all views. There will be nothing visible
	/// </summary>
	public virtual void DisableAllViews()
	{
		for(int i = 0; i < viewGameObjects.Count; ++i)
		{
			viewGameObjects[i].SetActive(false);
		}
		allViewsDisabled = true;
	}
	#endregion
	
	#region Internal Methods
	
	/// <summary>
	/// Checks the original values.
	/// </summary>
	protected virtual void CheckOriginalValues()
	{
		originalIsBlockedValue = IsBlocked;
		originalIsBlankValue = IsBlank;
	}
	
	/// <summary>
	/// We need to clear our viewGameObjects. undo causes views to get re-added to the list, which
	/// would result in dup entries.
	/// </summary>
	protected override void OnDestroy()
	{
		viewGameObjects.Clear();
		viewGameObjects = null;

		base.OnDestroy();
	}
	
	/// <summary>
	/// Updates the checkered tile.
	/// </summary>
	/// <param name="rowIdx">Row index.</param>
	/// <param name="colIdx">Col index.</param>
	public void UpdateCheckeredTile(uint rowIdx, uint colIdx)
	{
		if(openTileView == null || checkeredSprite01 == null ||
		   checkeredSprite02 == null)
		{
			return;
		}
		SpriteRenderer checkeredSprite = openTileView.GetComponentInChildren<SpriteRenderer>();
		
		if(checkeredSprite == null)
		{
			return;
		}
		
		uint checkeredIdx = rowIdx % 2;
		checkeredIdx = (checkeredIdx + colIdx) % 2;
		
		if(checkeredIdx == 0)
		{
			checkeredSprite.sprite = checkeredSprite01;
		}
		else
		{
			checkeredSprite.sprite = checkeredSprite02;
		}
		
	}
	
	/// <summary>
	/// Updates the sprite based on level.
	/// </summary>
	private void UpdateSprite()
	{
		SetActiveView(Level);	
	}

	/// <summary>
	/// Calls a "static" animation that's in the scene already. Used for things floating in space. hah.
	/// Things that can't use our animation Editor.
	/// </summary>
	public virtual void PlayCollectionGameObjectAnimation()
	{
		if(this.Level > 0  && // only play if the level is greater than 0, otherwise, it's already gone
		   collectionGameObjectAnimationNames.Count >= Level && // only play if the arrays passed in are the right size
		   collectionGameObjectAnimationNames[Level - 1] != string.Empty  && 
		   collectionGameObjectAnimationNames[Level - 1] != null)
		{
			ParticleManager.Instance.PlayGameObjectAnimation(collectionGameObjectAnimationNames[Level-1], 
			                                                 (int)this.transform.localPosition.x, (int)this.transform.localPosition.y,
			                                                 DiggyCubesGameScene.Instance.BoardYOffset);
		}
	}
	
	public virtual void ResetTile()
	{
		allViewsDisabled = false;
		IsBlocked = originalIsBlockedValue;
		IsBlank = originalIsBlankValue;
		ActivateLastViewIndex();
		Level = MaxLevel;
		didAnimateToHud = false;
	}
	
	// we don't want to throb empty tiles
	public override bool IsEmpty()
	{
		if(objects == null)
		{	
			return true;	
		}
		else
		{
			return base.IsEmpty();
		}
	}
	#endregion


	#region Throbbing
	
	/// <summary>
	/// Throbs this instance.
	/// </summary>
	public void ThrobMe()
	{
		if (throb != null)
			return;

		Vector3 scale = masterView.transform.localScale;
		originalScale = scale;

		throb = BCAssetUtils.AnimateBeating(masterView);
	}
	
	
	/// <summary>
	/// Stops the throb.
	/// </summary>
	public void StopThrob()
	{
		if(throb != null)
		{
			throb.Kill();
			throb = null;
		}

		masterView.transform.localScale = originalScale;
	}
#endregion
}
