using UnityEngine;
using System.Collections.Generic;
using System;//for exceptions
using JsonFx.Json;
using Holoville.HOTween;
using System.Linq;
using VirtualPlayer;

public class DiggyCubesGameScene : GameScene
{
	public const float NEW_CUBE_SPAWN_SPEED = 0.3f;
	public const string FILE_EXT = ".json";
	public const int LAYER_CUBE = TILE_LAYER_CUBE;

	// the tile layers that hold a cube and its cage (blocker)
	public enum TileObject { BLOCKER = TILE_LAYER_TOP, CUBE = TILE_LAYER_CUBE }

	public int gachaponUseCounter;
	public int totalCubesOnCollect;
	public int collectionCount;

	[SerializeField]
	private DCAdvancedBoardAnimation advancedBoardAnimation;
	[SerializeField]
	private uInGameHUD uGuiHUD;
	[SerializeField]
	private IngameBriefingScreen briefingUI;
	[SerializeField]
	private uRouletteScreen uRoulette;
	[SerializeField]
	private InGameNotEnoughGold notEnoughGoldUI;
	[SerializeField]
	private NoMoreMovesUI noMoreMovesUI;
	[SerializeField]
	private NoValidMovesPopup noValidMovesPopup;
	[SerializeField]
	private DCBoardSwitchAnimation boardSwitchAnim;
	[SerializeField]
	private DCHints gameHint;

	[SerializeField]
	private DCCollectibleHelper collectibleHelper;
	[SerializeField]
	private ParallaxCamera parallaxCam;

	[SerializeField]
	private float boardYOffset;
	[SerializeField]
	private GameObject bubbleDewPrefab;

    [SerializeField] 
    private DCBorderSetup borderSetup;
    [SerializeField] 
	private CommendationManager commendationMngr;

	[SerializeField] private Camera tutorialCamera;

	[SerializeField]
	private GameObject dimmerObject;
	[SerializeField]
	private Animation dimAnimation;

	[SerializeField]
	private Animation superBombVFX;

	// tedious, don't serialize
	protected DiggyCubesFlow diggyFlow;
	public  int movesUsedBeforeMovesComp = 0;
	
	/***
	 * mana - counter for how many times collection successful
	 * manaCollectionCounter - collection requirement for mana to increment; mana increases every time
	 * manaCollectionCounter counter reachs a certain value
	 */
	[SerializeField] private int mana = 0;
	private int totalManaAccumulated = 0;
	[SerializeField] private int manaCollectionCounter = 0; 
	private bool hasAPet = false;

	public int comboCounter;

	public static bool winFromCheatsQQQ;
	public static bool goToMovesCompensationQQQ;
	public static bool loseFromCheatsQQQ;


	public int Mana
	{
		get
		{
			return this.mana;
		}
		set
		{
			int maxMana = PlayerProfile.GetInstance().GetMaxMana();
			this.mana = Mathf.Clamp(value, 0, maxMana);
		}
	}

	public int TotalManaAccumulated
	{
		get
		{
			return this.totalManaAccumulated;
		}
	}
	
	public int ManaCollectionCounter
	{
		get
		{
			return this.manaCollectionCounter;
		}
		set
		{
			this.manaCollectionCounter = value;
			int manaGain = this.manaCollectionCounter / 10;
			if(manaGain>=1)
			{
				this.Mana += manaGain;
				this.totalManaAccumulated += manaGain;
				this.manaCollectionCounter -= 10 * manaGain;
				DCSoundManager.GetInstance().PlaySfx("GetMana", true);
		     }


			//main game mana filling
			this.uGuiHUD.UpdateManaFillImage();//mana counter is SHARED
			//main game and mini pub's manaFillImages
			this.UGuiHUD.UpdateAllGachaponViewChargeFills();
		}
	}

	/**
     * To be used by the new mana system.
     * Will return a float based from the manaCollectionCounter's public value
     * */
    public float ManaCollectionPercentFull()
    {
        float counter = (float)this.ManaCollectionCounter;
        float percent = 10.0f;
        return (counter / percent);
    }

	/// <summary>
	///		Points to the started class of DiggyCubesGameScene
	///		Meant to be singleton instance of DiggyCubes
	/// </summary>
	private static DiggyCubesGameScene _instance = null;

    public static bool DISABLE_LOGS = false;

	/// <summary>
	///		Singleton getter for DiggyCubesGameScene instance
	///		returns DiggyCubesGameScene._instance
	/// </summary>
	public static DiggyCubesGameScene Instance
	{
		get
		{
			return _instance;
		}
	}

	public DiggyCubesGameScene() : base()
	{
		_instance = this;
	}

	public DCAdvancedBoardAnimation AdvancedBoardAnimation
	{
		get
		{
			return this.advancedBoardAnimation;
		}
	}

	public uRouletteScreen URouletteScreen
	{
		
		get
		{
			if((this.uRoulette == null))
			{
				this.uRoulette = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("RouletteScreen") as uRouletteScreen;
			}
			return this.uRoulette;
		}
	}

	public Animation SuperBombVFX
	{
		get
		{
			return this.superBombVFX;
		}
	}

	public GameObject DimmerObject
	{
		get
		{
			return this.dimmerObject;
		}
	}
	public Animation DimmerAnimation
	{
		get
		{
			return this.dimAnimation;
		}
	}
	
	public int GetCurrentDiggyCubesFlowState()
	{
		return this.diggyFlow.CurrentState.Id;
	}
	
	private ClusterMatch<Transform> bombHelperTargets = new ClusterMatch<Transform>();

	public List<GameTile<Transform>> HintTiles
	{
		get
		{
			return hintTiles;
		}
	}
	
	public DCCombinationManager DCCombinationManagerProperty
	{
		get
		{
			return this.combinationManager as DCCombinationManager;
		}
	}

	public BCObstacleCache MultiplyingBlockers
	{
		get
		{
			return this.multiplyingBlockerCache;
		}
	}

	public bool HasMultiplyingBlocker()
	{
		if(this.multiplyingBlockerCache == null)
		{
			return false;
		}

		return this.multiplyingBlockerCache.HasObstacle;
	}

	public enum LevelObjectiveType
	{
		CollectTargetTiles, //0
		CollectCube,
        BeatScore,
		CollectLitter,
		Rescue,
		CollectBonus,
		NoObjective,
	};
	
	private LevelObjectiveType levelObjType = LevelObjectiveType.BeatScore;

	public LevelObjectiveType GetLevelObjectiveType
	{
		get
		{
			return this.levelObjType;
		}
	}

	public IngameBriefingScreen GetBriefingUI
	{
		get
		{
			return this.briefingUI;
		}
	}

	public InGameNotEnoughGold GetNotEnoughGoldUI
	{
		get
		{
			return this.notEnoughGoldUI;
		}
	}

	public NoMoreMovesUI GetNoMoreMovesUI
	{
		get
		{
			return this.noMoreMovesUI;
		}
	}

	public NoValidMovesPopup GetNovalidMoves
	{
		get
		{
			return this.noValidMovesPopup;
		}
	}


	public DCBoardSwitchAnimation BoardSwitchAnimation
	{
		get
		{
			return this.boardSwitchAnim;
		}
	}

	public DiggyCubesFlow DiggyGameFlow
	{
		get
		{
			return this.diggyFlow;
		}
	}

	public float BoardYOffset
	{
		get
		{
			return this.boardYOffset;
		}
	}

	/// <summary>
	///		ObjectPoolProperty getter
	/// </summary>
	public ObjectPool ObjectPoolProperty
	{
		get
		{
			return this.objectPool;
		}
	}

    /// <summary>
    ///		Getter for the derived level data, DCLevelData.
    ///		databooklevel -> AdventureMapLevel -> DiggyCubesGameScene
    /// </summary>
    public DCLevelData DCLevelDataProperty
	{
		get
		{
            try
            {
                return (DCLevelData)this.levelData;
            }
            catch(System.Exception)
            {
                return null;
            }
		}
	}

	//shorthands for interfaces

	/// <summary>
	///		UGuiHUD getter
	/// </summary>
	public uInGameHUD UGuiHUD
	{
		get{
			if(this.uGuiHUD == null)
			{
				this.uGuiHUD = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("InGameHUD") as uInGameHUD;
			}
			return this.uGuiHUD;
		}
	}
	
	/// <summary>
	///		DCGameBoardProperty getter
	/// </summary>
	public DCGameBoard<Transform> DCGameBoardProperty
	{
		get
		{
			return (DCGameBoard<Transform>)this.gameBoard;
		}
	}

	/// <summary>
	///		DCGameStats getter
	/// </summary>
	public DiggyCubesGameStats DCGameStats
	{
		get
		{
			return (DiggyCubesGameStats)this.gameStats;
		}
	}
	
	/// <summary>
	///		BorderSetup getter
	/// </summary>
	public DCBorderSetup BorderSetup
    {
		get
		{
			return borderSetup;
		}
	}

	public CommendationManager CommendationMngr
	{
		get
		{
			return this.commendationMngr;
		}
	}
	
	public DCCollectibleHelper CollectibleHelper
	{
		get
		{
			return this.collectibleHelper;
		}
	}

	/// <summary>
	///		Getter for the flag that determines if user has a gachapon
	/// </summary>
	public bool HasAPet
	{
		get
		{
			return this.hasAPet;
		}
	}

	/// <summary>
	///		gets the index of a cube in the cubesIndexData matrix, given the column and row of the cube.
	/// </summary>
	/// <param name="x">The x or the column of the cube to be gotten in the cubesIndexData container.</param>
	/// <param name="y">The y or the row of the cube to be gotten in the cubesIndexData container.</param>
	/// <returns>An integer value representing the index of the cube string in the cubePrefabs container</returns>
	public int GetCubeIndexData(int x, int y)
	{
		//if outside the game board range, return error code (-1)
		if(x < 0 || x >= this.BoardWidth || y < 0 || y >= this.BoardHeight)
		{
			return -1;
		}

		return this.cubesIndexData[y, x];
	}

	/// <summary>
	///		gets the index of a cage index in the cagesIndexData matrix, given the column and row of the cube.
	/// </summary>
	/// <param name="x">The x or the column of the cube to be gotten in the cagesIndexData container.</param>
	/// <param name="y">The y or the row of the cube to be gotten in the cagesIndexData container.</param>
	/// <returns>An integer value representing the index of the cage string in the cagePrefabs container.</returns>
	public int GetCageIndexData(int x, int y)
	{
		//if outside the game board range, return error code (-1)
		if(x < 0 || x >= this.BoardWidth || y < 0 || y >= this.BoardHeight)
		{
			return -1;
		}

		return this.cagesIndexData[y, x];
    }

    /// <summary>
    /// Gets a random cube type.
    /// <param name="includeSpecialTypes">Used only if it's Gachapon's special cube.
    /// If TRUE, it means that the cubeType we are looking for is the special gacha2 cube.
    /// Otherwise, we want a random cube type that IS NOT gacha2(value = 6) special cube type.
    /// Consult DCCube class regarding this matter.</param>
    /// Suggested to be configured from the Unity IDE
    /// <returns>The random cube type.</returns>
    public int GetRandomCubeType(bool includeSpecialTypes = true) 
    {
        float[] dropRate = this.boardAnalyzer.GetAdjustedDropChance();
                         
        float chanceSum = dropRate.Sum();
        float cumDropChance = UnityEngine.Random.Range(0.0f, chanceSum);
        float currChance = 0.0f;

		for (int i = 0; i < this.cubeTypes.Length; i++)
		{
			int cubeType = this.cubeTypes[i];
            if(!includeSpecialTypes && cubeType == 6)
                continue;

            var prevChance = currChance;
			currChance += dropRate[cubeType];

			// cumDropChance will not be equal to 1.0f because of floating point rules
			// static numbers carry an inherit error
			if ((cumDropChance >= prevChance) && (cumDropChance < currChance))
			{
				return i;
			}
		}

		// An anomaly happened because of the float point rule.
		// Return the first cube type that has a drop chance
		for (int i = 0; i < this.DCLevelDataProperty.cubesDropChance.Length; i++)
		{
			if (this.DCLevelDataProperty.cubesDropChance[i] > 0)
			{
                return i;
			}
		}

		return UnityEngine.Random.Range(0, this.cubeTypes.Length);
	}
	
	//bool that contains whether or not the board has valid moves
	private bool hasValidMovesFlag = false;

	public bool HasValidMoves
	{
		get{
			return this.hasValidMovesFlag;
		}
	}

	/// <summary>
	///		Called in SpawnCubesState and MovingTurnState to locate if there are valid moves.
	/// </summary>
	public void FindValidMoves()
	{
		this.hasValidMovesFlag = this.hasValidMoves();
		if(!this.hasValidMovesFlag && this.eelCubes.Count > 0)
		{
			this.hasValidMovesFlag = true;
		}
    }
	
	public GameTile<Transform> GetGameTileFromTile(Tile pTile)
	{
		for (int i = 0; i < this.BoardHeight; i++)
		{
			for (int j = 0; j < this.BoardWidth; j++)
			{
				GameTile<Transform> gameTile = this.gameBoard[j, i];
				if (gameTile.UserData == pTile.transform)
				{
					return gameTile;
				}
			}
		}
		return null;
	}
	
	public Transform GetTilePrefabWithName(string tileName)
	{
		foreach (Transform transform in this.tilePrefabs)
		{
			if (transform.name == tileName)
			{
				return transform;
			}
		}
		return null;
	}
	
	public string GetTileNameFromStatIndex(int index)
	{
		int iBase = this.cubePrefabs.Length + this.obstaclePrefabs.Length + 1;
		int iCounter = 0;
		
		for (int i = 0; i < this.tilePrefabs.Length; ++i)
		{
			if (!(GameScene.GetTileFromObject(this.tilePrefabs[i]) is DCTile))
			{
				continue;
			}
			
			if (iCounter + iBase == index)
			{
				return this.tilePrefabs[i].name;
			}
			iCounter++;
		}
		return string.Empty;
	}
	
	public static DCCube GetDiggyCubesCubeFromObject(Transform gameObject)
	{
		try
		{
			return gameObject.GetComponent<DCCube>() as DCCube;
		}
		catch (Exception)
		{
			return null;
		}
	}
	
	public DCCube GetCubePrefab(int index)
	{
		return this.cubePrefabs[index].GetComponent<DCCube>();
	}

	public GameObject GetCubePrefabOfType(int cubeType)
	{
		foreach (Transform transform in this.cubePrefabs)
		{
			DCCube dcCube = transform.gameObject.GetComponent<DCCube>();
			if (dcCube.Type == cubeType)
			{
				return transform.gameObject;
			}
		}
		return null;
	}
	
	public GameTile<Transform> GetCubesWithBombsAndEels()
	{
		foreach (GameTile<Transform> current in this.gameBoard.AllTilesByRow())
		{
			DCCube dcCube = GameScene.GetCubeFromGameTile(current, 1) as DCCube;
			if (dcCube != null)
			{
				if (dcCube.CubeStatusProperty != CubeStatus.Normal || dcCube.IsEel())
				{
					return current;
				}
			}
		}
		return null;
	}
	
	public static DCCube GetDCCubeFromGameTile(GameTile<Transform> gameTile, int tileLayer)
	{
		Tile tile;
		return GetDCCubeFromGameTile(gameTile, tileLayer, out tile);
	}

	public static DCCube GetDCCubeFromGameTile(GameTile<Transform> gameTile, int tileLayer, out Tile tile)
	{
		Transform t = gameTile.UserData as Transform;
		tile = t.GetComponent<Tile>();
		if (!tile.IsNormal)
		{
			return null;
		}
		Transform cubeObject = null;

		//ideally, we should get the cube object only from DCTile
		try {
			DCTile dcTile = (DCTile) tile;
			cubeObject = dcTile.GetObject(tileLayer);
		}
		catch(Exception e)
		{
			if(!DISABLE_LOGS)
				Debug.Log ("Exception failed for " + tile.gameObject.name + "\n" + e.Message);
			cubeObject = tile.GetObject(tileLayer);
		}

		return cubeObject ? cubeObject.GetComponent<DCCube>() : null;
	}

	/// <summary>
	///		Victory and defeat conditions for the level
	/// </summary>
	/// <returns><c>true</c>, if end of level or end of game hit, <c>false</c> otherwise.</returns>
    public bool IsEndOfGame()
	{
		if (winFromCheatsQQQ) { //win from cheats
			return true;
		}
		else if (loseFromCheatsQQQ) { //lose from cheats
			return false;
		}
		
		bool result = false;

        if(GetLevelObjectiveType == LevelObjectiveType.BeatScore)//typical score or mana level objectives
		{
			if(this.HasScoreObjectiveAchieved())
			{
				result = true;
			}
		}
        else//collect cubes and tiles, etc. level objectives
		{
			if(this.HasAchievedAllObjectives())
			{
				result = true;
			}//end of if(HasAchievedAllObjectives())
		}//end of if(GetLevelObjectiveType == LevelObjectiveType.BeatScore)

		return result;
	}

	/// <summary>
	///		checks if the current board is the last board; starts from 0
	/// </summary>
	/// <returns><c>true</c>, if last board, <c>false</c> otherwise.</returns>
	public bool IsOnLastBoard()
	{
		if(this.boardIndex >= this.LevelBoards.Count - 1)
		{
			return true;
		}
		return false;
	}
	
	public void AddListToBombHelperCluster(List<GameTile<Transform>> gameTiles)
	{
		this.ResetBombHelperTargets();
		
		gameTiles.ForEach((GameTile<Transform> gameTile) =>
		{
			this.bombHelperTargets.AddTileToCluster(gameTile);
		});
	}
	
	public void ResetBombHelperTargets()
	{
		//clear the bomb helper targets cluster
		this.bombHelperTargets.ClearCluster();
	}

	//determine if swapping cubes is allowed or not
	protected override bool isCombinableCallback(GameTile<Transform> tile)
	{
		if(!this.canHoldCubeInTileCallback(tile))
		{
			return false;
		}
		
		Cube cube = GetCubeFromGameTile(tile, 1);
		
		//if cube is eel
		if(((DCCube)cube).IsEel())
		{
			return true;
		}
		
		Blocker blocker = GetCubeFromGameTile(tile, 0) as Blocker;
		
		if(cube is Blocker)
		{
			return false;
		}

		if(blocker != null && !blocker.IsCombinable)//if blocker is simply null, it does not exist in the specified tile
		{
			return false;
		}
		
		if(((DCCube)cube).IsAnItem)
		{
			return false;
		}

		return true;
	}

	public Transform spawnCube(Transform prefab, GameTile<Transform> gameTile,
	                                         Vector3 spawnPos, bool animateMove = true,
	                                         float pAnimationSpeed = NEW_CUBE_SPAWN_SPEED, float pDelay = 0)
	{
		Transform cubePrefabTransform = this.spawnObject(prefab, gameTile, spawnPos, 1, animateMove, pAnimationSpeed, pDelay);
		
		DCCube dcCube = cubePrefabTransform.GetComponent<DCCube>();
		if(dcCube != null && dcCube.IsEel())
		{
			this.eelCubes.Add(dcCube);
		}
		
		return cubePrefabTransform;
	}

	public Transform spawnCubeWithStartingAnimation(Transform prefab, GameTile<Transform> gameTile,
	                                                                    Vector3 spawnPos, bool animateMove = true,
	                                                                    float pAnimationSpeed = NEW_CUBE_SPAWN_SPEED, float pDelay = 0)
	{
		int x = (int)gameTile.X;
		int y = (int)gameTile.Y;
		
		Transform transform = this.objectPool.Spawn(prefab, spawnPos, Quaternion.identity);
		transform.parent = base.transform;
		transform.localPosition = spawnPos;
		transform.localRotation = Quaternion.identity;
		
		Cube component = GetCubeFromObject(transform);
		if (component != null)
		{
			component.Reset();
		} 
		else if(!DISABLE_LOGS)
		{
			Debug.Log("BREAK POINT");
		}
		
		if (animateMove && (component as DCCube != null))
		{
			(component as DCCube).AnimateTranslationToWithStartingAnimation(x, -y, pAnimationSpeed,Holoville.HOTween.EaseType.EaseOutQuad, pDelay);
		}
		else
		{
			transform.localPosition = new Vector3(x, -y, spawnPos.z);//NEWLY CHANGE, SET TO MINUS
		}
		Tile tile = GetTileFromObject(gameTile.UserData);
		tile.SetObject(transform, 1);
		
		return transform;
	}


	//simple method used to instantiate a cage
	public Transform spawnCage(Transform prefab, GameTile<Transform> gameTile, Vector3 spawnPos)
	{
		return this.spawnObject(prefab, gameTile, spawnPos, 0, false);
	}
	
	public Transform spawnObject(Transform prefab, GameTile<Transform> gameTile, Vector3 spawnPos, int tileLayer,
	                                            bool animateMove = true, float pAnimationSpeed = NEW_CUBE_SPAWN_SPEED, float pDelay = 0)
	{
		int x = (int)gameTile.X;
		int y = (int)gameTile.Y;
		
		Transform transform = this.objectPool.Spawn(prefab, spawnPos, Quaternion.identity);
		transform.parent = base.transform;
		transform.localPosition = spawnPos;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		
		Cube component = GetCubeFromObject(transform);
		
		//NEW; if first spawn, set game scene reference
		if((component as DCCube) != null)
		{
			if((component as DCCube).gameScene == null)
				(component as DCCube).gameScene = this;
		}
		
		if (component != null)
		{
			component.Reset();
		} 
		else if(!DISABLE_LOGS)
		{
			Debug.Log("BREAK POINT");
		}
		
		if (animateMove && (component as DCCube != null))
		{
			(component as DCCube).AnimateTranslationTo((float)x, (float)(-y), pAnimationSpeed, Holoville.HOTween.EaseType.EaseOutQuad, pDelay);
		}
		else
		{
			transform.localPosition = new Vector3(x, -y, spawnPos.z);//NEWLY CHANGE, SET TO MINUS
		}
		Tile tile = GetTileFromObject(gameTile.UserData);
		tile.SetObject(transform, tileLayer);
		
		return transform;
	}

	public void DespawnCube(Transform cubeObject, Tile tile, int layer)
	{
		DCCube dcCube = cubeObject.GetComponent<DCCube>();
		if(dcCube != null)
		{
			try
			{
				dcCube.ResetAnimations();
				List<Tweener> tweens = HOTween.GetTweenersByTarget(dcCube.transform, true);
                
                tweens.ForEach((Tweener t) => 
                {
                    HOTween.Kill(t);
                });
                
				tweens.Clear();
				tweens = null;
				if(dcCube.IsEel())
				{
					this.eelCubes.Remove(dcCube);
				}
			}
			catch(Exception)
			{
			}
		}
		this.despawnCube(cubeObject, tile, layer);
	}

	protected override void despawnCube(Transform cubeObject, Tile tile, int layer)
	{
		if(!GameScene.GetCubeFromObject(cubeObject).IsDestroyed)
		{
			Debug.LogError("DiggyCubesGameScene 579: Cube" + cubeObject.gameObject.name + " is already destroyed! You can't destroy it again!");
			return;
		}
		
		this.objectPool.Despawn(cubeObject);
		if (tile.GetObject(layer) == cubeObject)
		{
			tile.SetObject(null, layer);
		}
	}
	
	public void ReplaceCube(Transform cubeObject, Tile tile, int layer)
	{
		this.despawnCube(cubeObject, tile, layer);
		
		GameTile<Transform> gameTileFromTile = this.GetGameTileFromTile(tile);
		float value = (float)DCSpawnCubesState.GetDropHeightForRow((int)gameTileFromTile.X);
		Vector3 spawnPos = new Vector3(gameTileFromTile.X, value, 1f);
		int randomCubeType = this.GetRandomCubeType(false);//randomCubeType is an index number
		
		this.spawnCube(this.cubePrefabs[randomCubeType], gameTileFromTile, spawnPos);
	}
	
	public GameTile<Transform> TargetTile
	{
		get
		{
			if (this.targetTile == null)
			{
				if (this.tileToSwap == null)
				{
					this.targetTile = this.pickedGameTile;
					return this.targetTile;
				}
				
				Combination<Transform> combinationOfTile = this.DCCombinationManagerProperty.GetCombinationOfTile(this.tileToSwap);
				
				if (combinationOfTile != null)
				{
					this.targetTile = this.tileToSwap;
				}
				else
				{
					this.targetTile = this.pickedGameTile;
				}
			}
			return this.targetTile;
		}
	}
	
	public GameTile<Transform> PickedGameTile
	{
		get
		{
			return this.pickedGameTile;
		}
	}
	
	public void SetPickedTile(int x, int y)
	{
		this.pickedGameTile = this.gameBoard[x, y];
	}
	public void ResetPickedTile()
	{
		this.pickedGameTile = null;
	}
	public GameTile<Transform> LastSwappedCubes
	{
		get
		{
			return this.lastSwappedCubes[0];
		}
	}
	
	public void ResetSwapTiles()
	{
		this.lastSwappedCubes[0] = null;
	}
	
	public void ResetTileToSwap()
	{
		this.tileToSwap = null;
	}
	
	private GameTile<Transform> targetTile;
	private GameTile<Transform> tileToSwap;
	
	//applies to both picked and swapped cubes!
	public GameTile<Transform> TileToSwap
	{
		get
		{
			return this.tileToSwap;
		}
		set
		{
			if (this.diggyFlow.CurrentState.Id == 3)//or if current iD == 3
			{
				this.tileToSwap = value;
			}
		}
	}
	
	private bool IsPickedGameTileHoldingABomb()
	{
		try
		{
			if (this.PickedGameTile == null)
			{
				return false;
			}
			Cube cubeFromGameTile = GetCubeFromGameTile(this.PickedGameTile, 1);
			if (cubeFromGameTile == null)
			{
				
				return false;
			}
			DCCube dcCube = cubeFromGameTile as DCCube;
			if (dcCube.CubeStatusProperty != CubeStatus.Normal || dcCube.IsEel())
			{
				return true;
			}
			return false;
		}
		catch (Exception ex)
		{
			if(!DISABLE_LOGS)
				Debug.LogWarning("PickedGameTile doesn't have a cube.\n" + ex.Message);
			return false;
		}
	}
	
	public bool IsTargetTileHoldingABomb()
	{
		if (this.tileToSwap == null)
		{
			return this.IsPickedGameTileHoldingABomb();
		}
		return this.IsTileToSwapHoldingABomb();
	}
	
	private bool IsTileToSwapHoldingABomb()
	{
		try
		{
			if (this.tileToSwap == null)
			{
				return false;
			}
			Cube cubeFromGameTile = GetCubeFromGameTile(this.tileToSwap, 1);
			if (cubeFromGameTile == null)
			{
				return false;
			}
			DCCube dcCube = cubeFromGameTile as DCCube;
			if (dcCube.CubeStatusProperty != CubeStatus.Normal || dcCube.IsEel())
			{
				return true;
			}
			return false;
		}
		catch (Exception ex)
		{
			if(!DISABLE_LOGS)
				Debug.LogWarning("Tile to swap doesn't have a cube.\n" + ex.Message);
		}
		return false;
	}
	
	//counter used to track how many cubes are moving at the moment
	[SerializeField]
	public int movingCubesCounter = 0;
	
	//polls the value of the movingCubes variable and returns true if greater than 0
	public bool CheckIfCubesAreMoving()
	{
		return this.movingCubesCounter > 0;
	}
	
	public uGachaponView usedGachaponView = null;
	
	// per board base
	private DiggyCubesGameScene.SaveData saveData;

	public void SwapCubes(GameTile<Transform> tile1, GameTile<Transform> tile2)
	{
		this.swapCubes(tile1, tile2);
	}
	
	protected override void swapCubes(GameTile<Transform> gameTileA, GameTile<Transform> gameTileB)
	{
		Tile tileA = GetTileFromObject(gameTileA.UserData);
		Tile tileB = GetTileFromObject(gameTileB.UserData);
		
		Transform objectA = tileA.GetObject(1);
		Transform objectB = tileB.GetObject(1);
		DCCube dcCubeA = GetDiggyCubesCubeFromObject(objectA);
		DCCube dcCubeB = GetDiggyCubesCubeFromObject(objectB);
		tileA.SetObject(null, 1);
		tileB.SetObject(null, 1);
		
		Vector2 before = new Vector2((int)gameTileA.X, (int)(gameTileA.Y *  UInt32.MaxValue));
		Vector2 after = new Vector2((int)gameTileB.X, (int)(gameTileB.Y *  UInt32.MaxValue));
		
		dcCubeA.AnimateTranslationTo(after.x, after.y, .2f, Holoville.HOTween.EaseType.EaseOutQuad, 0,
			(GameTile<Transform> gameTile, Tile tile, DCCube cubeTarget) => { });
		
		dcCubeB.AnimateTranslationTo(new Vector3((int)before.x, (int)before.y, 2f) , 0.2f, Holoville.HOTween.EaseType.EaseOutQuad);
		
		tileA.SetObject(objectB, 1);
		tileB.SetObject(objectA, 1);
		
		this.lastSwappedCubes[0] = gameTileA;
		this.lastSwappedCubes[1] = gameTileB;
	}

	/// <summary>
	///		Gets the DCWallGrid of this game scene
	/// </summary>
	public WallGrid<Transform> DCWallGrid
	{
		get
		{
			return this.wallGrid;
		}
	}

	public bool UpdateDCCubesFall(GameBoard<Transform>.MoveTileDelegate moveTile)
	{
		return this.updateCubesFall(moveTile);
	}
	
	public int GetStatIndex(Cube cube)
	{
		return base.getStatIndex(cube);
	}
	
	public int GetStatIndex(int cubeType)
	{
		return base.getStatIndex(cubeType);
	}
	
	public int GetStatIndex(Blocker blocker)
	{
		return base.getStatIndex(blocker);
	}

	public int GetStatIndex(DCTile tile)
	{
		int baseStuff = this.cubePrefabs.Length + this.obstaclePrefabs.Length + 1;

		int num2 = 0;
		
		for(int tt = 0 ; tt < this.tilePrefabs.Length ; tt++)
		{
			if(GameScene.GetTileFromObject(this.tilePrefabs[tt]) as DCTile == null)
			{
				continue;
			}

			if(this.tilePrefabs[tt].name == tile.name || (this.tilePrefabs[tt].name + "(Clone)") == tile.name)
			{
				return baseStuff + num2;
			}

			num2++;
		}

		return -1;
	}
	
	public int GetPrefabIndexOfCubeType(int pCubeType)
	{
		for(int num = 0 ; num < this.cubePrefabs.Length ; num++)
		{
			if(this.cubePrefabs[num].gameObject.GetComponent<DCCube>().Type == pCubeType)
			{
				return num;
			}
		}
		return -1;
	}


	//get remaining moves
	public int GetRemainingMoves()
	{
		int remainingMoves = this.levelData.movesAvailable - this.gameStats.MoveUsed; 
		return remainingMoves;
	}
	
	//counts remaining cube type with the index of cubeIdx
	public int GetRemainingCubeType(int cubeIdx)
	{
		int counter = 0;
		
		foreach (GameTile<Transform> current in this.gameBoard.AllTilesByRow())
		{
			Cube cubeFromGameTile = GameScene.GetCubeFromGameTile(current, 1);
			
			if(cubeFromGameTile != null)
			{
				if(cubeFromGameTile.Type == cubeIdx)
					counter++;
			}
		}
		
		return counter;
	}
	
	public static DCBlocker GetBlockerFromGameTile(GameTile<Transform> gameTile)
	{
		DCBlocker dcBlocker = GetBlockerFromCube(gameTile);
		if (dcBlocker == null)
		{
			dcBlocker = GetBlockerFromTile(gameTile);
		}
		return dcBlocker;
	}
	
	public static DCBlocker GetBlockerFromCube(GameTile<Transform> gameTile, bool onlyFromCube = false)
	{
		DCCube dcCube = GetCubeFromGameTile(gameTile, 1) as DCCube;
		if (dcCube == null)
		{
			return null;
		}
		if (dcCube.HasAttachedCage)
		{
			return dcCube.AttachedCage;
		}
		if (onlyFromCube)
		{
			return null;
		}
		DCBlocker dcBlocker = GetCubeFromGameTile(gameTile, 0) as DCBlocker;
		return dcBlocker;
	}
	

	public static DCBlocker GetBlockerFromTile(GameTile<Transform> gameTile)
	{
		return null;
	}
	public bool CubeDoesNotHaveCage(GameTile<Transform> gameTile)
	{
		return null == GetBlockerFromCube(gameTile);
	}
	
	public bool TileDoesNotHaveCage(GameTile<Transform> gameTile)
	{
		return null == GetBlockerFromTile(gameTile);
	}
	
	public bool GameTileIsCaged(GameTile<Transform> gameTile)
	{
		return(null != GetBlockerFromGameTile(gameTile));
	}
	
	public bool CanBlockerBeInACluster(GameTile<Transform> gameTile)
	{
		DCBlocker blocker = GetBlockerFromGameTile(gameTile);
		if(blocker == null)
		{
			return true;
		}
		else
		{
			return blocker.BreakableByCombine;
		}
	}
	
	public int UpdateBlocker(GameTile<Transform> gameTile, bool despawnBlocker = false)
	{
		if(gameTile == null)
		{
			return 0;
		}
		
		DCBlocker blocker = GetBlockerFromTile(gameTile);
		int lastScore = 0;
		
		//[B] This loop checks for the cage attached onto breakables
		if(blocker == null)
		{
			blocker = GetBlockerFromCube(gameTile, true);
			
			if(blocker != null)
			{
				lastScore = blocker.Score;
				DCCube cube = GetCubeFromGameTile(gameTile, (int)DCCube.CubeLayers.Cubes) as DCCube;
				
				if(despawnBlocker)
				{
					cube.DespawnAttachedCube();
				}
				else
				{
					cube.BreakAttachedBlocker();
				}
			}
		}
		
		//[C] If there are no cages attached onto breakables, we check for the cage layer of the tile
		if(blocker == null)
		{
			blocker = GetCubeFromGameTile(gameTile, (int)DCCube.CubeLayers.Cage) as DCBlocker;
			
			if(blocker != null)
			{
				lastScore = blocker.Score;
				
				if(despawnBlocker == true)
				{
					Tile tile = GetTileFromObject(gameTile.UserData);
					
					if(blocker.IsDestroyed == false)
					{
						blocker.Kill();
					}
					
					DespawnCube(blocker.transform, tile, 0);
				}
				else
				{
					int freebies = blocker.Break(0.0f);
					return freebies;
				}
			}
		}
		
		return lastScore;
	}

	private bool HasValidNeighbors(GameTile<Transform> gameTile)
	{
		bool result = false;

		foreach(GameTile<Transform> neighbor in this.DCGameBoardProperty.AdjacentTiles((int)gameTile.X, (int)gameTile.Y))
		{
			Cube cubeFromGameTile = GetCubeFromGameTile(neighbor, 1);
			if(cubeFromGameTile != null && (null == GetBlockerFromGameTile(neighbor)))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	protected override void Awake()
	{
		this.gameHint.SetupHints(this);
		DCInGameResourceCollectionTracker.GetInstance().ResetCollection();
		this.boardAnalyzer = new BoardAnalyzer<Transform>();
		
		//the backgrounds are built together with the board, but this is placed here, in order to make sure that music always starts, NO matter from where we get to the level
		DCSoundManager.GetInstance().PlayInGameBGM();
		
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		Application.targetFrameRate = 60;
		this.gameBoard = new DCGameBoard<Transform>();
		this.wallGrid = new WallGrid<Transform>();
		this.diggyFlow = new DiggyCubesFlow();
		
		this.combinationManager = new DCCombinationManager(this.gameBoard);
		
		this.gameStats = new DiggyCubesGameStats();
		this.objectPool = new ObjectPool();
		
		
		DelayManager<GameScene.SpawnDelayData>.OnExecuteDelegate executeDelegate = new DelayManager<GameScene.SpawnDelayData>.OnExecuteDelegate(onExecuteDelayedSpawnEvent);
		this.spawnDelayManager = new DelayManager<GameScene.SpawnDelayData>(BoardWidth * BoardHeight, executeDelegate);
		this.lastSwappedCubes = new GameTile<Transform>[2];
		this.hintTiles = new List<GameTile<Transform>>();
		//create the styles of the strings
		this.cubeTextStyle = new GUIStyle
		{
			alignment = TextAnchor.MiddleCenter,
			fontSize = 20
		};
		this.statsTextStyle = new GUIStyle
		{
			alignment = TextAnchor.UpperLeft,
			fontStyle = FontStyle.Bold,
			normal = {
				textColor = Color.white
			},
			fontSize = 30
		};
	}
	


	private BCObstacleCache multiplyingBlockerCache = new BCObstacleCache();
	
	private List<DCCube> eelCubes = new List<DCCube>();
	public List<DCCube> convertingCubes = new List<DCCube>();

	private void ClearGachapons()
	{
		int total = this.UGuiHUD.GachaponViewCount();

		for(int i = 0 ; i < total ; i++)
		{
			this.UGuiHUD.GetGachaponView (i).gameObject.SetActive (false);
		}
	}

	///<summary> 
	///	Instantiates the Gachapon Prefab and places it on the UI.
	/// Gacha Determines the Behavior of this gachapon prefab, which means that
	/// this is the actual behaviorist class
	///
	/// Upon instantiation, call from within this function.
	///<summary>
	private void InitGachapon()
	{
		//deactivate all the gachapons
		this.ClearGachapons ();
		
		PlayerProfile.GetInstance().PrintOutGachaponInventory ();

		string [] currentlyEquippedPubs = PlayerProfile.GetInstance().GetCurrentlyEquippedPubs ();
		UGuiHUD.InitGachaponSlots ();
		int existingSlots = UGuiHUD.GachaponViewCount();

		//init hasAPet to be always false initially
		this.hasAPet = false;

		int loadedPubs = 0;
		for(int i = 0 ; (currentlyEquippedPubs != null)
            && (i < existingSlots) && (i < currentlyEquippedPubs.Length) ; i++)
		{
			//if the pub inventory slot is empty move to next
			if(currentlyEquippedPubs[i] == string.Empty)
			{
				continue;
			}

			string getGachaponId = currentlyEquippedPubs[i];
			int level = PlayerProfile.GetInstance().GetGachaponLevel(getGachaponId);

			if(level < 1)
			{
				Debug.LogError("You tryin' to load an invalid PUB called '" + getGachaponId + "'? This PUB is a Level " + level + ". Talk to Dana.");
				continue;
			}

			this.hasAPet = true;

			this.UGuiHUD.GetGachaponView (i).gameObject.SetActive (true);
			this.UGuiHUD.GetGachaponView (i).Initialize (new DCGachapon (getGachaponId, PlayerProfile.GetInstance().GetGachaponLevel (getGachaponId), this));
			loadedPubs++;
		}
		this.UGuiHUD.SetupPubGridSpacing (loadedPubs);

		if(!this.hasAPet)
		{
			this.UGuiHUD.HideManaDisplay();
		}
		else
		{
			//init
			this.Mana = 0;
			//the main FIRST call to update the filling of mana
			this.UGuiHUD.UpdateManaFillImage();
		}
		
	}

	//this method is called on Diggy Cubes scene
	private void OnLevelWasLoaded()
	{
		if(BCTransitionHandler.Instance != null)
		{
			BCTransitionHandler.Instance.HideActiveScreen();
		}
	}

	public override void Restart()
	{
		// the cleared game's delayed effects (bomb chains, cube animations, the dimmer's fade) end with it
		this.StopAllCoroutines();
		this.dimmerObject.SetActive(false);
		this.ClearBoardTiles();
		this.objectPool.DestroyPools();
		this.movingCubesCounter = 0;
		DCInGameResourceCollectionTracker.GetInstance().ResetCollection();
		System.GC.Collect();		
		Resources.UnloadUnusedAssets();
		this.combinationManager.Clear();
		this.spawnDelayManager.Clear();
		this.lastSwappedCubes = new GameTile<Transform>[2];
		this.hintTiles.Clear();
		ParticleManager.Instance.Clear();
		
		this.StartGameData();
	}

	protected void StartGameData()
	{
		this.initialized = false;
		DCInputManager.GetInstance().Init(this.MainCamera);
		this.boardSwitchAnim.SetupGameSceneBoard(this);
		this.collectibleHelper.SetupCollectibleHelper(this);

		this.diggyFlow.DisposeStates();
		this.diggyFlow.InitStates(this);
		this.diggyFlow.Start(DiggyCubesFlow.GameState.LoadBoard);
		this.MainCamera.gameObject.SetActive(true);

	}	

	protected override void Start()
	{
		BreakableSounds.Instance.Reset();
		this.dimmerObject.SetActive(false);
		uGUIScreenManager.GetInstance().PreInstantiateScreen("WinScreen");
		uGUIScreenManager.GetInstance().PreInstantiateScreen("LoseScreen");
		uGUIScreenManager.GetInstance().PreInstantiateScreen("Pre-Roulette Screen");
		uGUIScreenManager.GetInstance().PreInstantiateScreen("RouletteScreen");

		if(!StandAlone && PlayerProfile.GetInstance().GetLastUnlockedLevel() > 2)
			UserItemHandler.GetInstance().Controller.UseHeart(1);

		if(StandAlone)
		{
			VirtualPlayer.VPlayer.SetupBridge(this);
		}
		
		this.StartGameData();
	}
	
	protected override void OnDestroy()
	{	
		Debug.Log ("\"I'm going to be destroyed! And I'm happy!\", says the DiggyCubesGameScene.");
		_instance = null;
		IngameDataLoader.GetInstance().ClearLoadedData();
		this.combinationManager.Clear();

		if (this.bombHelperTargets != null)
		{
			this.bombHelperTargets.ClearCluster();
			this.bombHelperTargets = null;
		}

		this.diggyFlow.DisposeStates();
		this.briefingUI = null;
		this.notEnoughGoldUI = null;
		this.noMoreMovesUI = null;
		this.uGuiHUD = null;
		this.uRoulette = null;
		this.combinationManager = null;
		this.boardSwitchAnim = null;
		this.gameHint = null;
		this.collectibleHelper = null;
		if(DCInputManager.GetInstance() != null)
			UnityEngine.Object.Destroy(DCInputManager.GetInstance().gameObject);

		base.OnDestroy();
	}

	protected override void setupCamera()
	{
		base.setupCamera();

		for(int i = 0 ; i < ParticleManager.Instance.ParticlesCameras.Count ; i++)
		{
			ParticleManager.Instance.ParticlesCameras[i].transform.position = this.MainCamera.transform.position;
		}

		this.tutorialCamera.transform.position = this.MainCamera.transform.position;
	}

	///<summary>
	/// Destroys the instantiated tiles on the board
	///<summary>
	protected void ClearBoardTiles()
	{
		if(this.isCubesMoving() || this.isCubesCombining())
		{
			if(!DISABLE_LOGS)
				Debug.LogError("please wait until the board is stable before restarting");
			return;
		}

        this.borderSetup.ResetUsedBorders();

		foreach (GameTile<Transform> current in this.gameBoard.AllTilesByRow())
		{
			this.UpdateBlocker(current, true);
			Tile tile = GetTileFromObject(current.UserData);
			if(tile as DCTile != null)
			{
				(tile as DCTile).ResetTile();
			}
			
			for (int i = 0; tile as DCTile != null && i < 4; i++)
			{
				Transform cubeObject = (tile as DCTile).GetObject (i);
				
				if(cubeObject)
				{
					DCCube cube = DiggyCubesGameScene.GetDiggyCubesCubeFromObject(cubeObject);
					if(cube != null)
						cube.TriggerKill(false, null, () => 
					{ 
						this.despawnCube(cubeObject, tile, i);
					});
				}
			}
			this.objectPool.Despawn(current.UserData);
			current.UserData = null;
		}
		
		foreach (Transform current2 in this.wallGrid.AllWallObjectsForDelete())
		{
			Wall wallFromObject = GetWallFromObject(current2);
			wallFromObject.Kill();
			this.despawnWall(current2);
		}
	}
	
	public void DiggyCubesReloadBoard()
	{
		if(initialized)
			this.ClearBoardTiles();

		this.createGameBoard();

		this.initialized = true;
	}

	protected override void parseBoardData()
	{
		DCBlocker.isAMultiplyingBlockerBroken = false;

		this.cubeTypes = new int[this.cubePrefabs.Length];
		
		//in order to seperate the Cube with the Gacha2Cube
		//This code ensures that the proper type is given to the
		//DCCube prefabs
		for (int i = 0; i < this.cubePrefabs.Length; i++)
		{
			Cube cube = GameScene.GetCubeFromObject(this.cubePrefabs[i]);
			this.cubeTypes[i] = cube.Type;
		}
		
		this.tilesIndexData = new int[this.BoardHeight, this.BoardWidth];
		IterateThroughBoard((int x, int y) => this.tilesIndexData[y, x] = this.AssignPrefabIndex(x, this.levelData.boardTilesData[y], this.tilePrefabs, 0));
		this.cubesIndexData = new int[this.BoardHeight, this.BoardWidth];
		IterateThroughBoard((int x, int y) => {
			string boardCubesData = this.levelData.boardCubesData[y];
			string[] array = boardCubesData.Split(GameScene.DataSeparator, StringSplitOptions.RemoveEmptyEntries);
			this.cubesIndexData[y, x] = this.AssignPrefabIndex(x, boardCubesData, this.cubePrefabs, -1, (string _name) => _name == "No Cube");
			if (this.cubesIndexData[y, x] == -1 && array[x] == "e")
			{
				this.cubesIndexData[y, x] = -2;
			}
		});
		
		
		this.cagesIndexData = new int[this.BoardHeight, this.BoardWidth];
		IterateThroughBoard((int x, int y) => this.cagesIndexData[y, x] = this.AssignPrefabIndex(x, this.levelData.boardCagesData[y], this.obstaclePrefabs, -1));


		this.cubeDropChances = new float[this.cubePrefabs.Length];
		for (int i = 0; i < this.cubePrefabs.Length; ++i)
		{
			if (i < this.levelData.cubesDropChance.Length)
			{
				this.cubeDropChances[i] = this.levelData.cubesDropChance[i];
			}
			else
			{
				this.cubeDropChances[i] = 0.0f;
			}
		}
	}
	
	private void IterateThroughBoard(BoardIterateCallback callback)
	{
		for (int i = 0; i < this.BoardHeight; i++)
		{
			for (int j = 0; j < this.BoardWidth; j++)
			{
				callback(j, i);
			}
		}
	}
	
	private int AssignPrefabIndex(int x, string boardDataValues, Transform[] prefabs, int defaultIndexValue, ExtraCheckerDelegate checker = null)
	{
		var result = boardDataValues.Split(GameScene.DataSeparator, StringSplitOptions.RemoveEmptyEntries);
		
		for (int i = 0; i < prefabs.Length; i++)
		{
			if(checker != null && checker(result[x]))
			{
				return -2;
			}

			if(result[x] == prefabs[i].name)
			{
				return i;
			}
		}

		return defaultIndexValue;
	}

	protected override void initializeObjectPool()
	{
		//Implement cube pooling
		//Check the number of cubes in the board that is to be spawned afterwards,
		//and then pre-create at least that number of instances for pooling
		//WARNING: CANNOT PRE-CREATE GARD AND OTHER BLOCKERS; NUMBERS ARE UNPREDICTABLE

		int empty = GetEmptyTiles();
		
		int numInstances = (BoardWidth * BoardHeight) - empty;
		int eachInstanceCount = (numInstances / cubePrefabs.Length);


		for(int i = 0 ; i < cubePrefabs.Length ; i++)
		{
			Transform prefab = cubePrefabs[i];
			if((i < this.DCLevelDataProperty.cubesDropChance.Length) && (this.DCLevelDataProperty.cubesDropChance[i] > 0))
			{
				this.objectPool.CreatePool(prefab, true);
				this.objectPool.PrecreateInstances(prefab, eachInstanceCount);
			}
			else if(i >= this.DCLevelDataProperty.cubesDropChance.Length || 
			        this.DCLevelDataProperty.cubesDropChance[i] <= 0)
			{
				this.objectPool.CreatePool(prefab, true);
			}
		}
		
		foreach (Transform transform in this.obstaclePrefabs)
		{
			// Just checks for dependency. Any gameobject attached to this
			// obstacle will not be created.
			int dependentCount = IngameDataLoader.GetInstance().GetInstanceCount(transform.name);
			if(dependentCount <= 0)
			{
				continue;
			}
			
			this.objectPool.CreatePool(transform, true);
		}
		
		foreach(Transform transform in this.tilePrefabs)
		{
			int dependentCount = IngameDataLoader.GetInstance().GetInstanceCount(transform.name);
			if(dependentCount <= 0)
			{
				continue;
			}
			
			this.objectPool.CreatePool(transform, true);
		}
	}

	private int GetEmptyTiles()
	{
		string[] boardDataTiles = this.DCLevelDataProperty.boardTilesData;
		int counter = 0;
		
		for (int i = 0; i < this.BoardHeight; i++)
		{
			string[] array1 = boardDataTiles[i].Split(new char[]{','});
			for (int j = 0; j < this.BoardWidth; j++)
			{
				if(array1[j].Contains("Blank"))
				{
					counter++;
				}
			}
		}
		return counter;
	}

	protected override void Update()
	{
		if(!StandAlone && !initialized)
			return;

		if (!this.diggyFlow.Update())
		{
			this.Restart();
			return;
		}
	}
    
	//returns the type of the cube on the tile, or -1 if there is none
	public int getMyCubeTypeCallback(GameTile<Transform> tile)
	{
		DCCube dcCube = GetCubeFromGameTile(tile, 1) as DCCube;
		if (dcCube == null)
		{
			return -1;
		}
		return dcCube.Type;
	}

	// readability wrapper
	public bool IsTileNormal(GameTile<Transform> gameTile)
	{
		Tile tile = GetTileFromObject(gameTile.UserData);
		return tile.IsNormal;
	}
	
	//Writing per board
	public override void writeLevelData(JsonWriter writer, GameScene gameScene)
	{
		this.saveData = new SaveData();
		this.saveData.levelData = this.levelData;
		writer.Write(this.saveData);
	}

    protected override void updateLevelDataFromBoardData(LevelData lvlData, object boardData)
    {
        base.updateLevelDataFromBoardData(lvlData, boardData);
		
		SaveData data = (SaveData)boardData;
		// Assumming that the data passed in here is valid
		lvlData.scoreTarget[0] = data.levelData.scoreObjective;
		lvlData.objConfig = data.levelData.movesAvailable;
		lvlData.targetNumber = (data.levelData.collectCubesObjectives ?? Enumerable.Repeat(0, this.cubePrefabs.Length)).ToList();
    }

	private bool hasInitialized;
	private int boardIndex;
	private List<string> levelBoards = new List<string>();

	public bool HasInitialized
	{
		get
		{
			return this.hasInitialized;
		}
	}
	
	public int BoardIndex
	{
		get
		{
			return this.boardIndex;
		}
	}
	
	public List<string> LevelBoards
	{
		get
		{
			return this.levelBoards;
		}
	}
	
	//does the current level have reward gold?
	private bool doesLevelRewardCombosWithPearls = true;
	
	public bool DoesLevelRewardCombosWithPearls
	{
		get
		{
			return this.doesLevelRewardCombosWithPearls;
		}
	}
	
	//used for stand alone mode instantiation only 
	//if in stand alone mode, analytics manager has to be instantiated because there's no MainMenu State
	private void InitStandAloneAnalyticsManager()
	{
		UnityEngine.Object analyticsManagerObject = GameObject.FindObjectOfType(typeof(AnalyticsManager));// is in scene
		
		//if not found, instantiate one
		if(analyticsManagerObject == null)
		{
			GameObject am = new GameObject("AM");
			am.AddComponent<AnalyticsManager>();
		}
		
		AnalyticsManager.GetInstance().Initialize();
		AnalyticsManager.GetInstance().GetAnalytics().DCPlayLevel();
	}
	
	private void LoadStandAloneGacha()
	{
		foreach(StandAloneGacha l in this.StandAloneGachapons)
		{
			PlayerProfile.GetInstance().AddPUBToInventory(l.GachaID, l.GachaLevel);
		}
		
		string [] standAloneStrings = PlayerProfile.GetInstance().GetListOfPubInInventory();

		//1 is default slot. If you add slots you would need 1 more.
		if(this.StandAloneGachapons.Length > 2)
		{
			PlayerProfile.GetInstance().SetGachaExtraSlots(this.StandAloneGachapons.Length - 2);
		}

		PlayerProfile.GetInstance().SetEquippedGachapon(standAloneStrings);
		PlayerProfile.GetInstance().SetMaxMana(this.StandAloneMaxMana);
	}
	
	public override void LoadLevel()
	{
		this.hasInitialized = true;
		gachaponUseCounter = 0;
		totalCubesOnCollect = 0;
		collectionCount = 0;

		this.DCGameStats.ResetDCStat();
		this.UpdateLevelNameToSelectedLevelOnMap();

		if(StandAlone)
		{
			//in stand alone mode, functionalities tied inside of other states will not happen, so we need to invoke probable AnalyticsManager instance
			
			//generate new profile
			PlayerProfile.GetInstance().GenerateDefaultSaveData();
			//we need to skip ALL the TUTORIALS
			
			PlayerProfile.GetInstance().CompleteAllTutorials();
			
			this.LoadStandAloneGacha();
		}
		
		this.InitGachapon();

		RawDCLevelData rawLevelInfo = AdventureMapLoader.GetInstance().GetRawDCLevelData(int.Parse(this.LevelName));


		if(StandAlone)
		{
			this.InitStandAloneAnalyticsManager();
			IngameDataLoader.GetInstance().LoadBoardData(rawLevelInfo);
			IngameDataLoader.GetInstance().CountTileInstancesAcrossAllBoards();
		}

		this.levelData = new DCLevelData();

		if(rawLevelInfo.numericalID >= 7)
			doesLevelRewardCombosWithPearls = true;
		else
			doesLevelRewardCombosWithPearls = false;

		DCLevelData dcLevelData = (DCLevelData) this.levelData;
		dcLevelData.movesAvailable = rawLevelInfo.constraintsValue;
		dcLevelData.scoreObjective = rawLevelInfo.scoreBronze;
		dcLevelData.scoreSilver = rawLevelInfo.scoreSilver;
		dcLevelData.scoreGold = rawLevelInfo.scoreGold;
		dcLevelData.rescue = rawLevelInfo.rescue;
		dcLevelData.isLitter = rawLevelInfo.isLitter;
		
		
		dcLevelData.collectCubesObjectives = new int[this.cubePrefabs.Length];
		for (int i = 0; i < this.cubePrefabs.Length; i++)
		{
			if (i < rawLevelInfo.cubesGoals.Count)
			{
				dcLevelData.collectCubesObjectives[i] = rawLevelInfo.cubesGoals[i];
			}
			else
			{
				dcLevelData.collectCubesObjectives[i] = 0;
			}
		}
		
		dcLevelData.cubesDropChance = new int[this.cubePrefabs.Length];
		for (int i = 0; i < this.cubePrefabs.Length; i++)
		{
			if (i < rawLevelInfo.cubesDropRateWeights.Count)
			{
				dcLevelData.cubesDropChance[i] = rawLevelInfo.cubesDropRateWeights[i];
			}
			else
			{
				dcLevelData.cubesDropChance[i] = 0;
			}
		}
		
		//initialize objective tile goals
		//used in the LevelObjectiveType.CollectTargetTiles
		dcLevelData.objectiveTileGoals = new Dictionary<string, int>();

		//Set which bombs are enabled
		dcLevelData.isChargedBombEnabled = rawLevelInfo.isChargedBombEnabled;
		dcLevelData.isBombEnabled = rawLevelInfo.isBombEnabled;
		dcLevelData.isSwapEnabled = rawLevelInfo.isSwapEnabled;
		
		dcLevelData.isLineBombEnabled = rawLevelInfo.isLineBombEnabled;
		dcLevelData.isAreaBombEnabled = rawLevelInfo.isAreaBombEnabled;
		dcLevelData.isColorBombEnabled = rawLevelInfo.isColorBombEnabled;
		dcLevelData.isCrossBombEnabled = rawLevelInfo.isCrossBombEnabled;
		
		dcLevelData.isTripleLineBombEnabled = rawLevelInfo.isTripleLineBombEnabled;
		dcLevelData.isDoubleAreaBombEnabled = rawLevelInfo.isDoubleAreaBombEnabled;
		dcLevelData.isColoredLineBombEnabled = rawLevelInfo.isColoredLineBombEnabled;
		dcLevelData.isColoredAreaBombEnabled = rawLevelInfo.isColoredAreaBombEnabled;
		dcLevelData.isSuperBombEnabled = rawLevelInfo.isSuperBombEnabled;
		
		
		//Loads the Tile Objectives
		foreach(var key in rawLevelInfo.objectiveGoals.Keys)
		{
			dcLevelData.objectiveTileGoals.Add(key, rawLevelInfo.objectiveGoals.Get(key));
		}
		
		this.levelBoards = rawLevelInfo.boards;
		this.boardIndex = -1;
		
        this.LoadNextBoard();
		
        // LAST: Determine Mana level or typical score based level
        if(!dcLevelData.isChargedBombEnabled)
        {
            for(int i = 0 ; i < this.UGuiHUD.GachaponViewCount(); i++)
            {
                UGuiHUD.GetGachaponView(i).gameObject.SetActive(false);
            }  
            
            this.UGuiHUD.HideManaDisplay();
        }
        else
        {
            for(int i = 0 ; i < this.UGuiHUD.GachaponViewCount(); i++)
            {
                UGuiHUD.GetGachaponView(i).ActivatePreGamePassiveEffects();
            }            
        }

		this.DetermineLevelObjectiveType();
        
        
        switch(rawLevelInfo.numericalID)
		{
		    case 1:
				AnalyticsManager.GetInstance().GetAnalytics().FunnelLevel1Ready();
				break;
			case 2:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel2Ready ();
				break;
			case 3:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel3Ready ();
				break;
			case 4:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel4Ready ();
				break;
			case 5:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel5Ready ();
				break;
			case 6:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel6Ready ();
				break;
			case 7:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel7Ready ();
				break;
			case 8:
				AnalyticsManager.GetInstance ().GetAnalytics ().FunnelLevel8Ready ();
				break;

		}
	}

	/// <summary>
	///		Adds to the charge of all the Gachapon Prefabs that
	///		can currently be seen in the board
	/// </summary>
	/// <param name="chargeAmount">The amount of charge to add</param>
	public void AddGachaponCharges(int chargeAmount)
	{
		//stop gacha charge increases
        if(PlayerProfile.GetInstance().GetCurrentlyEquippedPubs().Length <= 0)
        {
        	return;
        }
        
		int totalActive = 0;

		for(int i = 0 ; i < this.UGuiHUD.GachaponViewCount(); i++)
		{
			if(this.UGuiHUD.GetGachaponView(i).Gachapon != null)
			{
				totalActive++;
			}
		}

		if(totalActive == 0)
		{
			return;
		}

		int addedCharge = Mathf.Clamp(chargeAmount / totalActive, 1, 9001);

		for(int i = 0 ; i < this.UGuiHUD.GachaponViewCount() ; i++)
		{
			if(this.UGuiHUD.GetGachaponView(i).Gachapon == null)
			{
				continue;
			}
			this.UGuiHUD.GetGachaponView(i).Gachapon.AddCharge(addedCharge);
		}
	}

	/// <summary>
	/// Determines the level's LevelObjectiveType
	/// </summary>
	private void DetermineLevelObjectiveType()
	{
		DCLevelData l_DCLevelData = this.DCLevelDataProperty;

		//if there are objective tiles, MAKE THIS CHECK FIRST
		if(l_DCLevelData.objectiveTileGoals != null && l_DCLevelData.objectiveTileGoals.Count > 0)
		{
			this.levelObjType = LevelObjectiveType.CollectTargetTiles;
			return;
		}
		//else if there are cubes to collect
		else if (l_DCLevelData.collectCubesObjectives != null && l_DCLevelData.collectCubesObjectives.Count() > 0)
		{
			//iterate through the array
			int len = l_DCLevelData.collectCubesObjectives.Length;
			for (int i = 0; i < len; ++i)
			{
                    
				if (l_DCLevelData.collectCubesObjectives[i] > 0)
				{
                    if(l_DCLevelData.rescue)
                    {
                        this.levelObjType = LevelObjectiveType.Rescue;
                    }
                    else if(l_DCLevelData.isLitter)
                    {
                        this.levelObjType = LevelObjectiveType.CollectLitter;
                    }
                    else
                		this.levelObjType = LevelObjectiveType.CollectCube;
					
					//as soon as one instance is seen, we know already that this level has a cube objective
					return;
				}
			}
		}//end of (collectCubesObjectives.Count() > 0))
        
        
        //if none, set by default the BeatScore
        this.levelObjType = LevelObjectiveType.BeatScore;

	}
	
	/// <summary>
	///		Contains a method that proceeds to Current Map level
	/// </summary>
    private void UpdateLevelNameToSelectedLevelOnMap()
	{
		if(PlayerProfile.GetInstance() == null)
		{
			return;
		}
		if(StandAlone)
		{
			//correct the level id; one reason for this sequence is to recover the proper level id, since debug mode is not longer part of the backend
			int bSlevelVal = int.Parse(this.LevelName);
			PlayerProfile.GetInstance().SelectedLevel = bSlevelVal;
		}
		else
		{
			int playerSelectedLevel = PlayerProfile.GetInstance().SelectedLevel;
			PlayerProfile.GetInstance().SelectedLevel = playerSelectedLevel;
			this.LevelName = playerSelectedLevel.ToString();
		}
	}
	
	//Suggested break point for tutorial failing
	private bool tutorialFailedCondition = false;

	
	/// <summary>
	///		Getter for tutorialFailedCondition bool value
	/// </summary>
	public bool TutorialFailedCondition
	{
		get{
			return this.tutorialFailedCondition;
		}
	}
	

	public void LoadNextBoard()
	{
		/* Load the new board layout data */
		this.boardIndex++;
		DCBoardData boardData = IngameDataLoader.GetInstance().BoardDataList[boardIndex];

		//for Tutorials
		//check if current game level is part of the tutorial; should this be the level's first time to play?
		if(TutorialSystem.Instance != null)
		{
            bool tutorialEnablementWithPUFFERFISHCheck = true;
            if(PlayerProfile.GetInstance().SelectedLevel == (int)DCTutorialState.TYPE_MISSION_ID.ONE_BY_TWO
            || PlayerProfile.GetInstance().SelectedLevel == (int)DCTutorialState.TYPE_MISSION_ID.PUFFER_FISH)
            {
                //invoke the puffer fish gacha check
                string [] currentPubs = PlayerProfile.GetInstance().GetCurrentlyEquippedPubs();
                bool hasPUFFERFISHEquipped = false;
                foreach(string pubs in currentPubs)
                {
                    if(pubs.Contains(GameConstants.FIRST_PUB_ID))
                    {
                       hasPUFFERFISHEquipped = true;
                       break;
                    }
                }
                
                tutorialEnablementWithPUFFERFISHCheck = hasPUFFERFISHEquipped;
                
                //if PUFFER FISH is not equipped
                if(!tutorialEnablementWithPUFFERFISHCheck)
                {
                    //as we see, PASSING THIS INFORMATION INTO THE TUTORIAL STATE IS MADE POSSIBLE BY THE
                    //LOAD NEXT BOARD, WHICH IS CALLED BY THE DC LOADBOARDSTATE Update() method
                    this.tutorialFailedCondition = true;
                }
            }
            
            //if true, update tutorials                    
    		if(tutorialEnablementWithPUFFERFISHCheck == true)
            	TutorialSystem.Instance.CheckForTutorial(TutorialType.LEVEL, PlayerProfile.GetInstance().SelectedLevel.ToString());
		}
		
		
		this.BoardWidth = boardData.boardWidth;
		this.BoardHeight = boardData.boardHeight;
		
		this.DCLevelDataProperty.turnsPerMovement = boardData.turnsPerMovement;

		levelData.boardTilesData = new string[boardData.boardHeight];
		levelData.boardCubesData = new string[boardData.boardHeight]; 
		levelData.boardCagesData = new string[boardData.boardHeight]; 
		levelData.boardWallsData = new string[boardData.boardHeight];
		
		//instantiations of the extras
		DCLevelDataProperty.whirlpoolData = new bool[boardData.boardHeight][];
		DCLevelDataProperty.boardBombsData = new string[boardData.boardHeight][];
		DCLevelDataProperty.tileSubProperty = new string[boardData.boardHeight][];
		
		for (int i = 0; i < boardData.boardHeight; i++)
		{
			levelData.boardTilesData[i] = string.Join(",",boardData.tileLayer[i]); 
			levelData.boardCubesData[i] = string.Join(",",boardData.cubeLayer[i]); 
			levelData.boardCagesData[i] = string.Join(",",boardData.cageLayer[i]); 
			levelData.boardWallsData[i] = string.Join(",",boardData.wallLayer[i]); 
			
			DCLevelDataProperty.boardBombsData[i] = new string[boardData.boardWidth];
			DCLevelDataProperty.tileSubProperty[i] = new string[boardData.boardWidth];
			DCLevelDataProperty.whirlpoolData[i] = new bool[boardData.boardWidth];
			
			for(int j = 0 ; j < boardData.boardWidth ; j++)
			{
				DCLevelDataProperty.boardBombsData[i][j] = boardData.bombTypes[i][j];
				DCLevelDataProperty.tileSubProperty[i][j] = boardData.tileSubProperty[i][j];
				DCLevelDataProperty.whirlpoolData[i][j] = boardData.whirlPools[i][j];
			}//end of (j loop)
		}//end of (i loop)

		this.CenterCameraViewToBoard();
		this.FitBoardWidth
		(
			this.BoardWidth, this.BoardHeight,
			10,
			30,
			0.01f
		);

		for(int i = 0 ; i < ParticleManager.Instance.ParticlesCameras.Count ; i++)
		{
			ParticleManager.Instance.ParticlesCameras[i].orthographicSize = this.MainCamera.orthographicSize;
			ParticleManager.Instance.ParticlesCameras[i].transform.position = this.MainCamera.transform.position;
		}

		this.tutorialCamera.orthographicSize = this.MainCamera.orthographicSize;
		this.tutorialCamera.transform.position = this.MainCamera.transform.position;
		
		this.initializeObjectPool();
	}
	
	private void CenterCameraViewToBoard()
	{
		float toAdjustX = 1f;
		float toAdjustY = 1f;
		
		float toAdjustYCalc = 1.0f / (float)(this.BoardHeight * (this.BoardHeight / 2));
		
		float yToAdjustCalc = ((float)this.BoardHeight * toAdjustYCalc);
		
		if (this.BoardWidth % 2 == 0)
		{
			this.MainCamera.transform.position = new Vector3(this.BoardWidth / 2 - (toAdjustX/2), -(this.BoardHeight / 2 + (toAdjustY/2) - yToAdjustCalc), this.MainCamera.transform.position.z);
		}
		else
		{
			this.MainCamera.transform.position = new Vector3(this.BoardWidth / 2, -(this.BoardHeight / 2 + (toAdjustY/2) - yToAdjustCalc), this.MainCamera.transform.position.z);
		}
	}
	
	private bool FitBoardWidth(int boardWidthUnit, int boardHeightUnit,
	                           float marginWidth = 0f, float marginHeight = 0f, float threshold = 0.01f)
	{
		float pixelWidth = MainCamera.pixelWidth - marginWidth * 2f;
		float targetOrthographicSize = (float)(MainCamera.pixelHeight * boardWidthUnit) / (pixelWidth * 2f);
		
		float num4 = (float)MainCamera.pixelHeight / (targetOrthographicSize * 2f);
		float num5 = (float)boardHeightUnit + marginHeight * 2f / num4;
		
		float topGuiAdjust = ScreenPosition.GetInstance().GetStretchRatio(
			transform.FindChild("TopGUI"), targetOrthographicSize);
		
		float num6 = (235.0f * topGuiAdjust)/100f;
		float num7 = ((float)MainCamera.pixelHeight) / num4;
		float num8 = num7 - num6;
		
		while (num8 < num5)
		{
			float num9 = num5 + num6;
			targetOrthographicSize = num9 / 2f;
			num4 = (float)MainCamera.pixelHeight / (targetOrthographicSize * 2f);
			num5 = (float)boardHeightUnit + marginHeight * 2f / num4;
			
			topGuiAdjust = ScreenPosition.GetInstance().GetStretchRatio(
				transform.FindChild("TopGUI"), targetOrthographicSize);
			
			num6 = (235.0f * topGuiAdjust)/100f;
			num7 = ((float)MainCamera.pixelHeight) / num4;
			
			if (Mathf.Abs(num8 - (num7 - num6)) <= threshold)
			{
				break;
			}
			num8 = num7 - num6;
		}
		MainCamera.orthographicSize = targetOrthographicSize;
		return false;
	}

	protected override Transform createTileCallback(uint x, uint y)
	{
		int randomIndex = tilesIndexData[Math.Abs((long)y), x];
		Transform randTileTransform = objectPool.Spawn(this.tilePrefabs[randomIndex], new Vector3((float)x, (float)(-(long)y), 4f), Quaternion.identity);
		randTileTransform.parent = base.transform;
		int yInv = (int)y;
		yInv *= -1;
		randTileTransform.localPosition = new Vector3((float)x, (float)yInv, 4f);
		return randTileTransform;
	}


	private bool enableUndoSwap = true;
	
	public void CheatToggleUndoSwap(bool val)
	{
		this.enableUndoSwap = val;
	}
	
	public bool takeMeToShufflePleaseJM = false;
	public void CheatForceShuffle ()
	{
		this.takeMeToShufflePleaseJM = true;
	}
	
	public void CheatTakeMeDownToOne()
	{
		for(int i = this.GetRemainingMoves () - 1 ; i > 0 ; i--)
		{
			this.gameStats.TrackMove();
		}
		UIDataManager.Instance.ChangeValue("MoveConstraint", this.GetRemainingMoves().ToString());
		this.uGuiHUD.PlayBlinkingMoves(this.GetRemainingMoves());
	}

	private CubeStatus cheatCubeStatus;

	public CubeStatus CheatCubeStatus
	{
		get
		{
			return this.cheatCubeStatus;
		}
	}
	public void CheatConvertNextCubeToBomb(CubeStatus status)
	{
		this.cheatCubeStatus = status;
	}

	public bool HasScoreObjectiveAchieved()
	{
		bool result = false;
        if (this.gameStats.Score >= this.DCLevelDataProperty.scoreObjective)
        {
            result = true;
        }
        return result;		
	}
	
	public bool HasCubeCollectObjectivesAchieved()
	{
		if(levelData.collectCubesObjectives == null)
		{
			return true;
		}

		return collectCubesObjectivesCleared();
	}

	//used to check if the tile objectives are all achieved
	public bool HasCollecObjectivesAchieved()
	{
		DCLevelData dcLevelData = this.DCLevelDataProperty;
		
		if(dcLevelData.objectiveTileGoals.Count <= 0)
		{
			return true;
		}
		
		//iterate through the tile objective goals. see if all are complete
		foreach(var key in dcLevelData.objectiveTileGoals)
		{
			int objectiveCount = key.Value;
			int statCounted = this.DCGameStats.GetObjectiveStat(key.Key);

			if(statCounted < objectiveCount)
			{
				return false;
			}
		}
		
		return true;
	}
	
	//checks if the goals (for tiles) and collectCubesObjectives (for cubes) are fulfilled
	public bool HasAchievedAllObjectives()
	{
		if(this.HasCubeCollectObjectivesAchieved() && this.HasCollecObjectivesAchieved())
		{
			return true;
		}
		
		return false;
	}
	
	//counts the number of objective tiles remaining/left
	public int GetRemainingObjectiveTiles()
	{
		Dictionary<string, int> objTiles = this.DCLevelDataProperty.objectiveTileGoals;
		List<ObjectiveId> objTilesWithId = new List<ObjectiveId>();
		
		foreach(var key in objTiles)
		{
			objTilesWithId.Add((ObjectiveId)Enum.Parse(typeof(ObjectiveId), key.Key));
		}
		
		int counter = 0;
		foreach (GameTile<Transform> current in this.gameBoard.AllTilesByRow())
		{
			Tile tile = GameScene.GetTileFromObject(current.UserData);
			
			if(tile as DCTile != null)
			{

				//1 : check for objective tile.
				//if true, add
				DCTile fullDCTile = tile as DCTile;
				ObjectiveId tileObjectiveId = fullDCTile.ObjectiveIdProperty;
				
				//if the tile is included in the level's tile objective...
				if(objTilesWithId.Contains(tileObjectiveId))
				{
					if(fullDCTile)
					{
						if(fullDCTile.Level > 0)
						{
							counter++;
						}
					}
				
					continue;
				}
				
				//2 : check for multiple objective tiles
				DCBlocker dcBlocker = DiggyCubesGameScene.GetBlockerFromGameTile(current);
				if(dcBlocker != null)
				{
					ObjectiveId blockerObjectiveId = dcBlocker.ObjectiveIdProperty;
										
					//if the tile is included in the level's tile objective...
					if(objTilesWithId.Contains(blockerObjectiveId))
					{
						if(dcBlocker)
						{
							
							if(dcBlocker.Level > 0)
							{
								counter++;
							}
						}
					}//end of (3-2) if())
				}//end of (dcBlocker != null)
			}//end of if(tile as DCTile != null)
		}//end of foreach
		return counter;
	}


	private void OnGUI()
	{
		if (this.diggyFlow != null)
		{
			this.diggyFlow.OnGUI();
		}
	}
	
	/// <summary>
	/// For victory and defeat screen level checking
	/// </summary>
	/// <returns>If the victory condition is hit.</returns>
	public bool IsLevelWon()
	{
		if (winFromCheatsQQQ) { //win from cheats
			return true;
		}
		else if (loseFromCheatsQQQ) { //lose from cheats
			return false;
		}

		if (DCGameStats.NoValidMoves) {
			return false;
		}

		bool result = false;
		
        if(GetLevelObjectiveType == LevelObjectiveType.BeatScore)//typical score or mana level objectives
        {
		    if(this.HasScoreObjectiveAchieved())
			{
				result = true;
			}
        }
		else//collect cubes and tiles, etc. level objectives
		{
			if(this.HasAchievedAllObjectives())
			{
				result = true;
			}//end of if(HasAchievedAllObjectives())
		}//end of if(GetLevelObjectiveType == LevelObjectiveType.BeatScore)
		
		
		return result;
	}

	public void ShowResults(bool gameWon)
	{
		boardSwitchAnim.CommenceBoardSwitch(true);
	}

	public void RetryLevel()
	{
		AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.LevelEndScreen;
		DCPauseState.IS_DISPLAYED = false; //for sound of start level screen
		if (StandAlone) {
			SceneTransitionManager.ChangeScene("IngameLoader", false);
		} else {
			AnalyticsManager.GetInstance().GetAnalytics().DCPlayLevel();

			if(UserItemHandler.GetInstance ().Controller.Hearts <= 0)
			{
				uGetHeartScreen usc = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetMoreHearts") as uGetHeartScreen;
				if(usc != null)
				{
					usc.IsInGame = true;
					usc.SetScreenToOpen("LoseScreen");
				}
				
				uGUIScreenManager.GetInstance().AnimationSafeShow("GetMoreHearts");
			}else{
				SceneTransitionManager.ChangeScene("IngameLoader", false);
			}
		}
	}

	public void GoToMap()
	{
		ParticleManager.Instance.StopAllParticles();
		DCPauseState.IS_DISPLAYED = false; //for sound of start level screen
		bool animTutorial = ((PlayerProfile.GetInstance().GetLastUnlockedLevel() == 3)
		                     && (!PlayerProfile.GetInstance().IsCutsceneFinished("CutsceneChapter1")));
		bool tut = (PlayerProfile.GetInstance().GetLastUnlockedLevel () > 2);
		var screenType = tut? "AdventureMap_BC2": "IngameLoader";
		
		if (!tut)
		{
			AdventureMapController.CACHED_LAST_LEVEL = PlayerProfile.GetInstance().GetLastUnlockedLevel();
			PlayerProfile.GetInstance().SelectedLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
			AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.GameScreen; //for Dia_Screen views funnel
			AnalyticsManager.GetInstance().GetAnalytics().DCPlayLevel();
		}
		SceneTransitionManager.ChangeScene(screenType, animTutorial);
	}
	
	public void ShowPauseMenu()
	{
		if (this.uGuiHUD.IsCheatsScreenDisplayed)
		{
			return;
		}
		if (PlayerProfile.GetInstance().GetLastUnlockedLevel () <= 2)
		{
			return;
		}
		DCPauseState.IS_DISPLAYED = true;
	}
	
	/// <summary>
	///		Resets the tiles interacted position
	/// </summary>
	public void ResetTilesInteracted()
	{
		if (this.PickedGameTile != null)
		{
			DCCube dcCube = GetCubeFromGameTile(this.PickedGameTile, 1) as DCCube;
			if (dcCube != null)
			{
				dcCube.AnimateBackToNormal();
			}
		}
		
		if (this.TileToSwap != null)
		{
			DCCube dcCube = GetCubeFromGameTile(this.TileToSwap, 1) as DCCube;
			if (dcCube != null)
			{
				dcCube.AnimateBackToNormal();
			}
		}
		
		this.ResetPickedTile();
		this.ResetTileToSwap();
		this.targetTile = null;
	}
	
	/// <summary>
	///		Cheat to add five moves
	/// </summary>
	public void AddFiveMoves()
	{
		this.levelData.movesAvailable += 5;
		UIDataManager.Instance.ChangeValue("MoveConstraint", this.GetRemainingMoves().ToString());
		if (GetRemainingMoves() > 5)
			this.uGuiHUD.StopBlinkingMoves();
	}

	public void AddMoves(int movesToAdd)
	{
		this.levelData.movesAvailable += movesToAdd;
		UIDataManager.Instance.ChangeValue("MoveConstraint", this.GetRemainingMoves().ToString());
	}

	public int CombinationsCount
	{
		get
		{
			return this.combinationsCount;
		}
		set
		{
			combinationsCount = value;
		}
	}

	public void CheckAndRemoveCombinations()
	{
		this.checkForCombinations(new GameBoard<Transform>.ProcessMatchDelegate(this.RemoveMatchCallback));
	}

	private void RemoveMatchCallback(GameTile<Transform> startTile, int matchCount, int xDir, int yDir)
	{
		if (matchCount < 3)
		{
			return;
		}

		++this.combinationsCount;

		int randIndex = UnityEngine.Random.Range(0, matchCount);
		int num3 = (int)startTile.X + xDir * randIndex;
		int num4 = (int)startTile.Y + yDir * randIndex;
		
		GameTile<Transform> randGameTile = this.gameBoard[num3, num4];
		
		Tile randTile = GetTileFromObject(randGameTile.UserData);
		Transform randTileTransform = randTile.GetObject(1);

		Vector3 position = randTileTransform.position;
		
		
		Cube comp = GetCubeFromObject(randTileTransform);
		comp.Kill();
		despawnCube(randTileTransform, randTile, 1);
		
		spawnCube(this.cubePrefabs[this.getRandomCubeType()], randGameTile, position, false);
	}
	
	public bool EnableUndoSwap
	{
		get
		{
			return this.enableUndoSwap;
		}
	}

	/// <summary>
	///		Gets the icon sprite of the objective
	/// </summary>
	/// <returns>The icon sprite of the objective.</returns>
	/// <param name="objId">Objective identifier.</param>
	public Sprite GetIconForObjective(ObjectiveId objId)
	{
		//iterate through the tiles first
		for(int i = 0 ; i < this.tilePrefabs.Length ; i++)
		{
			Transform tilePrefab = this.tilePrefabs[i];
			DCTile dcTile = tilePrefab.gameObject.GetComponent<DCTile>();
			
			if(dcTile.ObjectiveIdProperty == objId)
			{
				return dcTile.IconSprite;
			}
		}
		
		for(int i = 0 ; i < this.obstaclePrefabs.Length ; i++)
		{
			Transform obstaclePrefab = this.obstaclePrefabs[i];
			DCBlocker dcBlocker = obstaclePrefab.gameObject.GetComponent<DCBlocker>();
			
			if(dcBlocker.ObjectiveIdProperty == objId)
			{
				return dcBlocker.IconSprite;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Gets the passive gachapon cube score bonus
	/// </summary>
	/// <returns>The passive gachapon cube score bonus.</returns>
	public int GetPassiveGachaponCubeScoreBonus()
	{
		int scoreBonus = 0;
		
		//iterate through each gachapon
		for(int i = 0 ; i < this.UGuiHUD.GachaponViewCount() ; i++)
		{
			if(this.UGuiHUD.GetGachaponView(i).Gachapon == null)
			{
				continue;
			}
			
			DCGachapon gacha = this.UGuiHUD.GetGachaponView(i).Gachapon;
			
			//if target behavior is ON_EVERY_CUBE... and PassiveBehavior is passive...
			if(gacha.GetCurrentTargetType() == GachaponTargetType.None
			   && gacha.PassiveBehavior == PassiveGachaponBehavior.AddCubeScore)
			{
				//add the cube points
				scoreBonus += gacha.GetCurrentActionModifier();
			}
			else//skip otherwise...
			{
				continue;
			}
		}
		
		return scoreBonus;
	}
    
	public override bool CanMakeMove()
    {
        return (diggyFlow.CurrentState.Id == (int)DiggyCubesFlow.GameState.WaitForUserInput);            
    }
    
    public override bool EmulatePlayerMove(IGameTile SwapFrom, IGameTile SwapTo)
    {
        tileToSwap = SwapTo as GameTile<Transform>;
        pickedGameTile = SwapFrom as GameTile<Transform>;
        diggyFlow.ChangeToState((int) DiggyCubesFlow.GameState.SwapCubes);
		return true;
    }
    
    public override bool LoadLevel(string levelName)
    {
        this.LevelName = levelName;
       	Restart();
		return false;
    }
    
    public void VPSaveStats()
    {
        if(IsLevelWon())
            OnLevelCleared();
        else OnNoMoreMoves();
    }
    
    public override void FillGatheredStatistics(List<VirtualPlayer.CollectedStat> Stats)
    {
        Stats.Add(new VirtualPlayer.CollectedStat(VirtualPlayer.CollectedStat.c_StatisticNames[VirtualPlayer.CollectedStat.StatisticTypes.ST_MoveCount], MovesUsed()));	
        Stats.Add(new VirtualPlayer.CollectedStat(VirtualPlayer.CollectedStat.c_StatisticNames[VirtualPlayer.CollectedStat.StatisticTypes.ST_CombinationCount], DCGameStats.CombinationCount));
        Stats.Add(new VirtualPlayer.CollectedStat(VirtualPlayer.CollectedStat.c_StatisticNames[VirtualPlayer.CollectedStat.StatisticTypes.ST_ShuffleCount], DCGameStats.ShuffleCount));    
        Stats.Add(new VirtualPlayer.CollectedStat(VirtualPlayer.CollectedStat.c_StatisticNames[VirtualPlayer.CollectedStat.StatisticTypes.ST_Score], DCGameStats.Score));

        int CubesCollected = 0;
        for (int i = 0; i < 5; ++i)
        {
            int iCubeType = GetCubeFromObject(this.cubePrefabs[i]).Type;
            int CubesCount = DCGameStats.GetStat(this.getStatIndex(iCubeType));
            Stats.Add(new VirtualPlayer.CollectedStat(this.cubePrefabs[i].name, CubesCount));
            CubesCollected += CubesCount;
        }
        Stats.Add(new VirtualPlayer.CollectedStat(VirtualPlayer.CollectedStat.c_StatisticNames[VirtualPlayer.CollectedStat.StatisticTypes.ST_CubesCollected], CubesCollected));    
    
        var Objectives = new List<GameScene.ObjectiveData>();
        FillObjectivesStats(Objectives);
    
        int totalObjectiveComplitionRate = 0;
        foreach (var Objective in Objectives)        
        {
            int percentComplete = Objective.iCollected >= Objective.iRequired? 100 : (int)(((float)Objective.iCollected/(float)Objective.iRequired)*100.0f);
            Stats.Add(new VirtualPlayer.CollectedStat(VirtualPlayer.CollectedStat.c_StatisticNames[VirtualPlayer.CollectedStat.StatisticTypes.ST_Objective] + Objective.sName, percentComplete));
            totalObjectiveComplitionRate += percentComplete;    
        }
        if (Objectives.Count > 0)
            totalObjectiveComplitionRate = totalObjectiveComplitionRate/Objectives.Count;
        Stats.Add(new VirtualPlayer.CollectedStat(VirtualPlayer.CollectedStat.c_StatisticNames[VirtualPlayer.CollectedStat.StatisticTypes.ST_MPC], totalObjectiveComplitionRate));    
    }
    
    public override void FillObjectivesStats(List<GameScene.ObjectiveData> Objectives)
    {
        if (this.levelObjType == LevelObjectiveType.CollectTargetTiles)
        {
            foreach (var objectiveGoal in this.DCLevelDataProperty.objectiveTileGoals)
            {
                int iRequired = objectiveGoal.Value;
                int statCounted = this.DCGameStats.GetObjectiveStat(objectiveGoal.Key);
                int iCollected = statCounted;

                if (iRequired > 0)
                {
					GameScene.ObjectiveData Objective = new GameScene.ObjectiveData();
                    Objective.iCollected = iCollected;
                    Objective.iRequired = iRequired;
                    Objective.sName = objectiveGoal.Key + " collected";
                    Objectives.Add(Objective);
                }            
            }
        }
        else if (this.levelObjType == LevelObjectiveType.BeatScore)
        {
            int iRequiredScore = this.DCLevelDataProperty.scoreObjective;
            int iCollectedScore = this.CalculateScore();
            if (iRequiredScore > 0)
            {
				GameScene.ObjectiveData Objective = new GameScene.ObjectiveData();
                Objective.iCollected = iCollectedScore;
                Objective.iRequired = iRequiredScore;
                Objective.sName = "Score collected";
                Objectives.Add(Objective);
            }
        }
        else
        {
            for (int i = 0; i < cubePrefabs.Length; i++)
            {
                var iRequired = this.DCLevelDataProperty.collectCubesObjectives[i];
                var iCollected = gameStats.GetStat(this.getStatIndex(cubeTypes[i]));
                if(iRequired > 0)
                {
					GameScene.ObjectiveData Objective = new GameScene.ObjectiveData();
                    Objective.iCollected = iCollected;
                    Objective.iRequired = iRequired;
                    Objective.sName = cubePrefabs[i].name + " collected";
                    Objectives.Add(Objective);
                }
            }
            Debug.Log("<color=red>collect stuff </color>");
        }
    }
    
    public override bool IsObjectiveTile(IGameTile tile)
    {
        List<ObjectiveId> objTilesWithId = new List<ObjectiveId>();
		
		foreach (var key in this.DCLevelDataProperty.objectiveTileGoals)
		{
			objTilesWithId.Add((ObjectiveId)Enum.Parse(typeof(ObjectiveId), key.Key));
		}    
        
        GameTile<Transform> gameTile = tile as GameTile<Transform>;
        Tile itile = GameScene.GetTileFromObject(gameTile.UserData);
        DCBreakableTile breakableTile = itile as DCBreakableTile;        
        return breakableTile && (!breakableTile.IsBlocked) && (breakableTile.Level > 0) && objTilesWithId.Contains(breakableTile.ObjectiveIdProperty);
    }
    
    public override bool IsBreakableObstacle(IGameTile tile)
    {
        GameTile<Transform> gameTile = tile as GameTile<Transform>;
        Tile itile = GameScene.GetTileFromObject(gameTile.UserData);
        DCBreakableTile breakableTile = itile as DCBreakableTile;        
        return breakableTile != null && breakableTile.IsBlocked;
    }
    
    public override bool IsBlocker(IGameTile tile)
    {
        GameTile<Transform> gameTile = tile as GameTile<Transform>;
        DCCube targetCube = GameScene.GetCubeFromGameTile(gameTile, 1) as DCCube;
        
        return targetCube != null && targetCube.HasAttachedCage;
    }
    
    /// <summary>
    /// Rewards 5 gold the first time that the mana is filled
    /// </summary>
    public void RewardGoldFromFillMana()
    {
    	if(PlayerPrefs.HasKey("RewardGoldFromFillMana"))
    	{
    		if(PlayerPrefs.GetInt("RewardGoldFromFillMana")==1)
    		return;
    	}
		PlayerPrefs.SetInt("RewardGoldFromFillMana",1);
		PlayerProfile.GetInstance().AddGold(5, "RewardGoldFromFillMana");
		string sValue = PlayerProfile.GetInstance().GetGold().ToString();
		UIDataManager.Instance.ChangeValue("gold", sValue);
    }
	
	[SerializeField]
	public DiggyCubesGameScene.StandAloneGacha [] StandAloneGachapons;
	
	[SerializeField]
	public int StandAloneMaxMana = 4;

	
	[Serializable]
	public class StandAloneGacha
	{
		[Gacha]
		public string GachaID;
		
		public int GachaLevel = 1;
	}
    
    
	[SerializeField]
	public GameObject targetBorderPUB;
	[SerializeField]
	public GameObject topLeftBorderPUB;
	[SerializeField]
	public GameObject botLeftBorderPUB;
	[SerializeField]
	public GameObject topRightBorderPUB;
	[SerializeField]
	public GameObject botRightBorderPUB;

	private delegate void BoardIterateCallback(int x, int y);
	private delegate bool ExtraCheckerDelegate(string _name);

	public class DCLevelData : GameScene.BasicLevelData
	{
		public int scoreSilver;
		public int scoreGold;
		//contains the target score/Tiles/Mana/etc.
		public Dictionary<string, int> objectiveTileGoals;
		public int turnsPerMovement;
		public bool rescue;
		public bool isLitter;
		public bool isChargedBombEnabled;
		public bool isBombEnabled;
		public bool isSwapEnabled;
		
		//boards' bombtype stored here
		public string[][] boardBombsData;
		public string[][] tileSubProperty;
		public bool[][] whirlpoolData;

		///<summary>
		///	These are the bombs that are enabled/disabled by a given level. 
		///</summary>
		public bool isLineBombEnabled;
		public bool isAreaBombEnabled;
		public bool isColorBombEnabled;
		public bool isCrossBombEnabled;
		public bool isTripleLineBombEnabled;
		public bool isDoubleAreaBombEnabled;
		public bool isColoredLineBombEnabled;
		public bool isColoredAreaBombEnabled;
		public bool isSuperBombEnabled;

		public DCLevelData()
	    {
		}
	    
		/// <summary>
		///		Just returns the total number of objectives from container data.
		///		tile objectives + collect cubes objective counts
		/// </summary>
		/// <returns>The total number of objectives.</returns>
		public int GetNumberOfObjectives()
		{
			int totalTileObjectives = this.objectiveTileGoals.Keys.Count;
			int totalCubeObjectives = 0;
			//iterate through the cube objectives container
			for(int i = 0 ; i < this.collectCubesObjectives.Length ; ++i)
			{
				//if the current index element of the container is
				//greater than 0
				if(this.collectCubesObjectives[i] > 0)
				{
					totalCubeObjectives++;
				}
			}
			//add both tile and cube objectives
			int totalObjectives = totalTileObjectives + totalCubeObjectives;
			
			return totalObjectives;
		}
		
		/// <summary>
		///		Just returns the total NUMBER OF COUNTS of objectives to collect
		///		from container data.
		///		tile objectives to collect + cube objectives to collect
		///		or score to beat
		/// </summary>
		/// <returns>The total number of objectives to collect.</returns>
		public int GetTotalNumberOfObjectivesToCollect()
		{
			int totalTileObjectiveCount = 0;
			int totalCubeObjectiveCount = 0;
			//iterate through the TILES objectives
			foreach(var key in this.objectiveTileGoals.Keys)
			{
				totalTileObjectiveCount += this.objectiveTileGoals[key];
			}
			//iterate through the cubes objectives
			for(int i = 0 ; i < this.collectCubesObjectives.Length ; ++i)
			{
				totalCubeObjectiveCount += this.collectCubesObjectives[i];
			}
			
			int totalCount = totalTileObjectiveCount + totalCubeObjectiveCount;
			//prevent error when there are no objectives set
			if(totalCount <= 0)
	        {
				return this.scoreObjective;
	        }
			else
			{
				return totalCount;
			}
		}
	}

	private class SaveData
	{
		public GameScene.BasicLevelData levelData;
	}
}
