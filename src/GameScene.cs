/*
 * Runs a grid-based match-three board as a Unity MonoBehaviour. Level rows in text form are parsed
 * into index grids, and tiles, cubes, layered obstacles and walls are spawned from prefab arrays.
 * A Match3Flow state machine then drives every frame through InitializeBoard, WaitForUserInput,
 * ProcessInput, ResolveCombination and RefillBoard. GameBoard supplies the grid algorithms for
 * falling, sliding, refilling and match and move search, and calls back into this class through
 * delegates that read Tile layers, Blocker and Portal components and the WallGrid. Object
 * positions are kept in board coordinates with y growing downward and are negated for display, so
 * each Update unflips, runs the game logic and flips back.
 */
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VirtualPlayer;
using Object = UnityEngine.Object;
using UnityEngine;
using Debug = UnityEngine.Debug;
using System.IO;

/// <summary>
/// Implementing VPlayerBridge lets the virtual player read the board, count moves and objectives,
/// and inject swaps through EmulatePlayerMove instead of real input.
/// </summary>
public class GameScene : M3BaseScene, VPlayerBridge {
	/// <summary>
	/// Start reads this once to bind the ProcessInput and ResolveCombination callbacks.
	/// OnCubeSelected and OnCubeDeselected also use it to choose animation state names, so changing
	/// it after Start only changes the animations.
	/// </summary>
	public enum PlayStyle {
		Standard,
		DragLink,
		DragSwap
	}

	/// <summary>
	/// This is the serialized level definition that goes to and from JSON. Each board array holds
	/// one comma-separated row per board line, indexed by row first, with at least BoardWidth
	/// entries. parseBoardData turns these rows into the index grids further down.
	/// </summary>
	[Serializable]
	public class BasicLevelData {
		public string[] boardTilesData;
		public string[] boardCubesData;
		public string[] boardCagesData;
		public string[] boardLowerCubesData;
		public string[] boardBottomCubesData;
		public string[] boardWallsData;
		/// <summary>
		/// Holds one comma-separated list of prefab names per column. When present, refill dequeues
		/// from that column's list before falling back to weighted random drops.
		/// </summary>
		public string[] fixedCubeDrops;
		/// <summary>
		/// These are relative weights in the same order as cubePrefabs, not percentages;
		/// parseBoardData normalizes them so that they sum to 100.
		/// </summary>
		public int[] cubesDropChance;
		/// <summary>
		/// Indexed like cubePrefabs. A target of 0 means no goal for that cube type, and such a
		/// type is skipped by drop-chance tuning and by the objective list.
		/// </summary>
		public int[] collectCubesObjectives;
		public int[] breakObstaclesObjectives;
		public int[] starsRequirements;
		/// <summary>
		/// The number of objective tiles that must reach level 0. With a value of 0,
		/// collectObjectiveTilesCleared is satisfied from the start.
		/// </summary>
		public int collectObjectiveTile;
		public int scoreObjective;
		/// <summary>
		/// A value of 0 means no move limit, because OutOfMoves only applies a limit when this is
		/// positive. UnlimitedMoves forces it to 0 in createGameBoard.
		/// </summary>
		public int movesAvailable;
		/// <summary>
		/// This name must be a key of dropAISettingsLookup whenever dropAISettings is non-empty,
		/// because adjustDropChances indexes the dictionary with it directly.
		/// </summary>
		public string dropAISetting;
	}

	/// <summary>
	/// This is the cell token used to pad missing layer rows. In the cube layer, any name that
	/// matches no prefab, this one included, parses to DEFAULT_DATA_INDEX and becomes a random
	/// cube.
	/// </summary>
	public const string DefaultDataItem = "r";
	public const string EmptyDataItem = "e";

	/// <summary>
	/// Row strings are split with RemoveEmptyEntries, so a trailing separator such as "r,r,r,"
	/// still yields exactly three cells.
	/// </summary>
	public static readonly string[] DataSeparator = { "," };
	/// <summary>
	/// These are sentinel results of GetCubeIndexFromPrefabName. DEFAULT asks setupStartingCubes
	/// for a random cube, and EMPTY leaves that cell's cube layer unfilled. A negative value taken
	/// from a drop queue is also replaced by a random cube.
	/// </summary>
	public const int DEFAULT_DATA_INDEX = -1;
	public const int EMPTY_DATA_INDEX = -2;

	/// <summary>
	/// These are the slot indices inside a Tile. TOP holds cages, CUBE the playable cube or an
	/// obstacle occupying its place, LOWER portals and lower obstacles, and BOTTOM bottom
	/// obstacles. Loops elsewhere use Tile.TOTAL_TILE_LAYER rather than TILE_LAYER_MAX.
	/// </summary>
	public const int TILE_LAYER_TOP = 0;
	public const int TILE_LAYER_CUBE = 1;
	public const int TILE_LAYER_LOWER = 2;
	public const int TILE_LAYER_BOTTOM = 3;
	public const int TILE_LAYER_MAX = 4;

	/// <summary>
	/// adjustCubeSpeed uses this as the upper bound of the idle-time speed-up multiplier when
	/// FastPlay is off.
	/// </summary>
	public const float MAX_CUBE_SPEED_MULTIPLIER = 3;
	/// <summary>
	/// The number of seconds of idle input before showHint runs. The countdown is reset on every
	/// entry to WaitForUserInput and after each hint.
	/// </summary>
	public const float MOVE_HINT_DELAY = 3.5f;

	// 60 frames per second, 10 world unit a second
	public const float MAX_CUBE_SPEED = 10f;

	public bool ImprovedHints = true;

	/// <summary>
	/// This is the screen-space distance a SmartSwipe drag must exceed. Awake recomputes it from
	/// the DPI, for example 0.1 × 306 = 30.6, which truncates to 30 when Screen.dpi reports 0.
	/// </summary>
	private const float SWIPE_THRESHOLD_FACTOR = 0.1f; // 0.1f means 10 percent of an inch
	private int SWIPE_THRESHOLD = 30;

	private const string LEVEL_DATA_PACK_FILE = "LevelDataPack";
	private const string LEVEL_NAME_PREFIX = "Board";
	/// <summary>
	/// In DragSwap mode, a path whose tile count exceeds this value is ignored, so a drag can only
	/// pull a cube across a short route.
	/// </summary>
	private const int MAX_PATH_FIND_DISTANCE = 5;

	public PlayStyle playStyle;

	/// <summary>
	/// Release builds override this flag to false, so only debug builds can run the scene
	/// standalone with its own input setup and virtual-player bridge.
	/// </summary>
	[SerializeField]
	private bool standAlone = false; // Backing field for StandAlone property
	public bool StandAlone {
		get
		{
			if (UnityEngine.Debug.isDebugBuild)
			{
				return standAlone;
			}
			standAlone = false;
			return false;
		}
	}

	public bool FastPlay;
	public bool SmartSwipe;
	public bool ShowBoardAnalyzerData;
	public string LevelName;
	public bool AllowInvalidMove;
	public bool UnlimitedMoves;
	public int BoardWidth = 6;
	public int BoardHeight = 7;
	public float CubeMoveSpeed = 2;
	public float CubeSpeedUpRate;
	public float CubeSwapSpeedMultiplier = 2;
	public bool ScaleCubeSpeedBasedOnDistance = true;
	public Transform[] tilePrefabs;
	public Transform[] cubePrefabs;
	public Transform[] obstaclePrefabs;
	public Transform[] fxPrefabs;
	public Transform horizontalWallPrefab;
	public Transform verticalWallPrefab;
	public BasicLevelData levelData;
	public DropAISettings[] dropAISettings;
	public int hintFxPrefab = -1;

	public Vector2 CameraOffset;

	/// <summary>
	/// Both delegate types receive the shared GameStats instance, which holds the live statistics,
	/// so handlers see the values as they are when the event fires.
	/// </summary>
	public delegate void OnLevelClearedDelegate(GameStats EndGameStats);
	public delegate void OnOutOfMovesDelegate(GameStats EndGameStats);

	/// <summary>
	/// These events can hold several subscribers added through SetupEndLevelActions. The delegate
	/// fields below hold one callback each and are replaced wholesale.
	/// </summary>
	protected event Action<GameStats> LevelWon;
	protected event Action<GameStats> LevelLost;
	protected OnLevelClearedDelegate m_OnLevelClearDlg = null;
	protected OnLevelClearedDelegate m_OnNoMoreMovesDlg = null;
	/// <summary>
	/// Each call overwrites both delegates, and passing null disables that notification.
	/// </summary>
	public void SetupLevelEndDelegates(OnLevelClearedDelegate lvlClear, OnLevelClearedDelegate noMoves)
	{
		m_OnLevelClearDlg = lvlClear;
		m_OnNoMoreMovesDlg = noMoves;
	}

	/// <summary>
	/// The event fires first and then the single registered delegate, both with the same gameStats.
	/// </summary>
	virtual protected void OnLevelCleared() {
		if (LevelWon != null) {
			LevelWon(gameStats);
		}

		//Inform any registered callback class if the level was cleared
		if (m_OnLevelClearDlg != null)
			m_OnLevelClearDlg(gameStats);
	}
	
	/// <summary>
	/// This records the name and runs the parameterless LoadLevel. The return value is false
	/// whatever the load outcome, so callers cannot use it to detect failure.
	/// </summary>
	public virtual bool LoadLevel(string levelName)
	{
		LevelName = levelName;
		LoadLevel();
		return false;
	}


	/// <summary>
	/// The virtual player uses this check before it injects a move. It requires a still board, a
	/// level that is neither won nor out of moves, and the flow sitting in WaitForUserInput.
	/// </summary>
	public virtual bool CanMakeMove() {
		return CanMove() && !LevelCleared() && !OutOfMoves() && GetCurrentGameState() == (int)Match3Flow.GameState.WaitForUserInput;
	}

	/// <summary>
	/// These handlers are added, not replaced, so calling this twice makes each handler fire twice
	/// per level end.
	/// </summary>
	public virtual void SetupEndLevelActions(Action<GameStats> OnLevelCleared, Action<GameStats> OnLevelFailed) {
		LevelWon += OnLevelCleared;
		LevelLost += OnLevelFailed;
	}

	/// <summary>
	/// The out parameter gives the Tile under the game tile, not a cube. A tile counts only while
	/// its level is above 0, and every tile stops counting once the objective-tile target is met.
	/// </summary>
	public virtual bool IsObjectiveTile(IGameTile tile)
	{
		GameTile<Transform> gameTile = tile as GameTile<Transform>;
		Tile ourTile;
		GetCubeFromGameTile(gameTile, GameScene.TILE_LAYER_CUBE, out ourTile);
		ObjectiveTile OTile = ourTile as ObjectiveTile;
		return (IsObjectiveTilesCleared() == false) && OTile != null && OTile.Level > 0;
	}


	/// <summary>
	/// This looks only at the TOP (cage) layer and reports cages that are still alive and can be
	/// matched through.
	/// </summary>
	public virtual bool IsBlocker(IGameTile tile)
	{
		GameTile<Transform> gameTile = tile as GameTile<Transform>;
		Blocker blocker = GetCubeFromGameTile(gameTile, GameScene.TILE_LAYER_TOP) as Blocker;
		return blocker != null && blocker.IsDestroyed == false && blocker.IsCombinable;
	}

	/// <summary>
	/// This inspects the cube layer for a live, active, non-combinable Blocker that is broken by
	/// nearby combinations, which is the kind breakBlockerByCombineRadius handles.
	/// </summary>
	public virtual bool IsBreakableObstacle(IGameTile tile)
	{
		GameTile<Transform> gameTile = tile as GameTile<Transform>;
		Blocker obstacle = GetCubeFromGameTile(gameTile, GameScene.TILE_LAYER_CUBE) as Blocker;
		return obstacle != null && obstacle.IsDestroyed == false && obstacle.BreakableByCombineRadius && obstacle.isActiveAndEnabled && obstacle.IsCombinable == false;
	}



	/// <summary>
	/// Coordinates are truncated to int before the lookup. Any wall direction other than None
	/// between the two tiles counts as a wall.
	/// </summary>
	public virtual bool HaveWallBetween(IGameTile a, IGameTile b)
	{
		return (WallGrid.GetWallInBetween((int)a.X, (int)a.Y, (int)b.X, (int)b.Y) != Wall.Dir.None);
	}

	public virtual IGameBoard GetGameBoard()
	{
		return GameBoard;
	}

	public virtual string GetLevelName()
	{
		return LevelName;
	}

	/**
	 * This collect the dynamic statistics from the level for the VirtualPlayer, which will then use it to evaluate its performance on the level.
	 * The number of statistics that is collected with this function should not exceed MAX_Statistics in VirtualPlayer. 
	 */
	public virtual void FillGatheredStatistics(List<VirtualPlayer.CollectedStat> Stats)
	{
		// The fixed statistics are added first, in this order: moves, combinations, shuffles and
		// score. The per-prefab and objective entries follow.
		int MoveCount = MovesUsed();
		Stats.Add(new VirtualPlayer.CollectedStat(VirtualPlayer.CollectedStat.c_StatisticNames[VirtualPlayer.CollectedStat.StatisticTypes.ST_MoveCount], MoveCount));
		int CombinationCount = gameStats.CombinationCount;
		Stats.Add(new VirtualPlayer.CollectedStat(VirtualPlayer.CollectedStat.c_StatisticNames[VirtualPlayer.CollectedStat.StatisticTypes.ST_CombinationCount], CombinationCount));
		int ShuffleCount = gameStats.ShuffleCount;
		Stats.Add(new VirtualPlayer.CollectedStat(VirtualPlayer.CollectedStat.c_StatisticNames[VirtualPlayer.CollectedStat.StatisticTypes.ST_ShuffleCount], ShuffleCount));
		int CubesCollected = 0;
		int Score = gameStats.Score;
		Stats.Add(new VirtualPlayer.CollectedStat(VirtualPlayer.CollectedStat.c_StatisticNames[VirtualPlayer.CollectedStat.StatisticTypes.ST_Score], Score));

		// This adds one stat per cube prefab, named after the prefab, and sums them into
		// CubesCollected. The stat index comes from the prefab's Type via getStatIndex.
		for (int i = 0; i < cubePrefabs.Length; ++i)
		{
			int CubeType = GetCubeFromObject(cubePrefabs[i]).Type;
			int Current = gameStats.GetStat(getStatIndex(CubeType));
			Stats.Add(new VirtualPlayer.CollectedStat(cubePrefabs[i].name, Current));
			CubesCollected += Current;
		}
		Stats.Add(new VirtualPlayer.CollectedStat(VirtualPlayer.CollectedStat.c_StatisticNames[VirtualPlayer.CollectedStat.StatisticTypes.ST_CubesCollected], CubesCollected));

		//We need to average out these results into one score
		List<ObjectiveData> OurObjectives = new List<ObjectiveData>();
		// Each objective becomes a percentage capped at 100. For example, 15 of 20 collected gives
		// 75.
		FillObjectivesStats(OurObjectives);
		int cumulativeScore = 0;
		foreach (ObjectiveData objective in OurObjectives)
		{
			int currentObj = (objective.iCollected >= objective.iRequired) ? 100 : (int)(((float)objective.iCollected / (float)objective.iRequired) * 100f);
			Stats.Add(new VirtualPlayer.CollectedStat(VirtualPlayer.CollectedStat.c_StatisticNames[VirtualPlayer.CollectedStat.StatisticTypes.ST_Objective] + objective.sName, currentObj));
			cumulativeScore += currentObj;
		}
		// This is an integer average: objectives at 75 and 100 give 87. With no objectives the
		// guard skips the division and MPC stays 0.
		if (OurObjectives.Count > 0)
			cumulativeScore /= OurObjectives.Count; //Average out the score to get the MPC
		Stats.Add(new VirtualPlayer.CollectedStat(VirtualPlayer.CollectedStat.c_StatisticNames[VirtualPlayer.CollectedStat.StatisticTypes.ST_MPC], cumulativeScore));
	}

	/// <summary>
	/// This mirrors OnLevelCleared for the losing case: the LevelLost subscribers run first, then
	/// the single no-more-moves delegate.
	/// </summary>
	virtual protected void OnNoMoreMoves() {
		if(LevelLost != null) {
			LevelLost(gameStats);

		}
		//Inform any registered callback class if the level was cleared
		if (m_OnNoMoreMovesDlg != null)
			m_OnNoMoreMovesDlg(gameStats);
	}

	/// <summary>
	/// Returns the numeric Id of the current flow state. Callers compare it against casts of
	/// Match3Flow.GameState values.
	/// </summary>
	public int GetCurrentGameState() {
		return gameFlow.CurrentState.Id;
	}

	// Public properties
	public GameBoard<Transform> GameBoard {
		get { return gameBoard; }
		private set { } // readonly isn't available so have to use a property
	}
	/// <summary>
	/// Awake creates this once and it is reused across restarts; createGameBoard rebuilds its grid
	/// through CreateSquareBoard.
	/// </summary>
	protected GameBoard<Transform> gameBoard;

	public WallGrid<Transform> WallGrid {
		get { return wallGrid; }
		private set { } // readonly isn't available so have to use a property
	}
	protected WallGrid<Transform> wallGrid;

	/// <summary>
	/// All of these helpers are created in Awake. combinationManager is bound to gameBoard there,
	/// so gameBoard must never be replaced with a new instance.
	/// </summary>
	protected Match3Flow gameFlow;
	protected CombinationManager<Transform> combinationManager;
	protected GameStats gameStats;
	protected ObjectPool objectPool;
	protected PathFinder pathFinder;

	protected BoardAnalyzer<Transform> boardAnalyzer;
	protected DelayManager<SpawnDelayData> spawnDelayManager;
	/// <summary>
	/// Holds the two tiles of the latest swap. A non-null first entry tells
	/// updateProcessInputCallback that a swap awaits validation, and revertInvalidMove swaps the
	/// pair back. Both entries are cleared on entering WaitForUserInput.
	/// </summary>
	protected GameTile<Transform>[] lastSwappedCubes;
	/// <summary>
	/// hasValidMoves refills these lists. showHint plays effects on hintTiles, which therefore
	/// reflect the last time valid moves were searched.
	/// </summary>
	protected List<GameTile<Transform>> hintTiles;
	protected List<GameTile<Transform>> hintSwap;

	/// <summary>
	/// This stays set while a rejected swap animates back. It keeps ProcessInput waiting until
	/// cubes stop, then returns to WaitForUserInput.
	/// </summary>
	protected bool invalidMove;
	/// <summary>
	/// Computed on every entry to WaitForUserInput. While true, CanMove reports false and a press
	/// (by default) shuffles the board.
	/// </summary>
	protected bool noMoreMoves;
	protected float moveHintDelay;

	/// <summary>
	/// The tile the player currently has selected. trySelectCube sets it as a side effect and
	/// clears it again when the tile has no selectable cube.
	/// </summary>
	protected GameTile<Transform> pickedGameTile;
	/// <summary>
	/// Holds the Type of each cube prefab in cubePrefabs order. Drop chance and stat lookups use
	/// this to convert prefab indices to types.
	/// </summary>
	protected int[] cubeTypes;

	/// <summary>
	/// All index grids are addressed [row, column], that is [y, x], matching the order of the level
	/// data rows.
	/// </summary>
	protected int[,] tilesIndexData;
	protected int[,] cubesIndexData;
	protected int[,] cagesIndexData;
	protected int[,] lowerCubesIndexData;
	protected int[,] bottomCubesIndexData;
	protected float[] cubeDropChances;
	/// <summary>
	/// Holds one queue per column. It stays null when the level has no fixed drops, and
	/// spawnNewCubesCallback checks this before dequeuing.
	/// </summary>
	protected Queue<int>[] cubeDropsQueue;
	/// <summary>
	/// Built from dropAISettings keyed by setting name. Dictionary.Add throws on a duplicate name,
	/// so the names must be unique.
	/// </summary>
	protected Dictionary<string, DropAISettings> dropAISettingsLookup;
	protected string[,] wallsIndexData;

	protected bool initialized = false;
	private bool takingScreenshot = false;

	private Vector2 swipeStartPoint;
	/// <summary>
	/// Restart only sets this flag. Update calls restartBoard each frame until the board is still
	/// enough to rebuild.
	/// </summary>
	private bool restarting;
	protected GUIStyle cubeTextStyle;
	protected GUIStyle statsTextStyle;
	/// <summary>
	/// These counters are reset just before a counting pass over the board. The counting callbacks
	/// increment them, so they are only meaningful right after such a pass.
	/// </summary>
	protected int combinationsCount;
	protected int tileMoveCount;
	protected int spawnNewCubesCount;
	/// <summary>
	/// While a shuffle runs, this holds cubes displaced from their target tiles. Its non-null state
	/// also tells updateWaitForUserInputCallback to wait for the shuffle animation before resolving
	/// combinations.
	/// </summary>
	private Transform[,] shufflingCubes;

	/// <summary>
	/// SmartSwipe must already be set when Awake runs, because the DPI-based threshold is computed
	/// only here. gameBoard is created before combinationManager because the manager keeps a
	/// reference to it.
	/// </summary>
	protected virtual void Awake() {
		Application.targetFrameRate = 60;

		if (SmartSwipe) {
			SWIPE_THRESHOLD = (int)(SWIPE_THRESHOLD_FACTOR * (Screen.dpi == 0 ? 306 : Screen.dpi));
		}

		gameBoard = new GameBoard<Transform>();
		wallGrid = new WallGrid<Transform>();

		boardAnalyzer = new BoardAnalyzer<Transform>();

		gameFlow = new Match3Flow();
		combinationManager = new CombinationManager<Transform>(gameBoard);
		gameStats = new GameStats();
		objectPool = new ObjectPool();

		// The capacity of one pending delayed spawn per board cell is passed here, and due events
		// are handled by onExecuteDelayedSpawnEvent.
		spawnDelayManager = new DelayManager<SpawnDelayData>(BoardWidth * BoardHeight, onExecuteDelayedSpawnEvent);

		lastSwappedCubes = new GameTile<Transform>[2];
		hintTiles = new List<GameTile<Transform>>();
		hintSwap = new List<GameTile<Transform>>();

		linkedGameTiles = new List<GameTile<Transform>>();

		cubeTextStyle = new GUIStyle();
		cubeTextStyle.alignment = TextAnchor.MiddleCenter;
		cubeTextStyle.fontSize = 20;

		statsTextStyle = new GUIStyle();
		statsTextStyle.alignment = TextAnchor.UpperLeft;
		statsTextStyle.fontStyle = FontStyle.Bold;
		statsTextStyle.normal.textColor = Color.white;
		statsTextStyle.fontSize = 30;
	}

	/// <summary>
	/// Delayed effects are instantiated directly rather than pooled, at the position and rotation
	/// captured when they were queued.
	/// </summary>
	protected virtual void onExecuteDelayedSpawnEvent(int id, SpawnDelayData data) {
		Object.Instantiate(data.prefab, data.position, data.rotation);
	}

	/// <summary>
	/// Converts levelData strings into grids of prefab indices. Every row array must have
	/// BoardHeight entries with at least BoardWidth cells each; LoadLevel pads the optional layers
	/// and walls to guarantee this.
	/// </summary>
	protected virtual void parseBoardData() {
		// parse cube type
		cubeTypes = new int[cubePrefabs.Length];
		// Record each cube prefab's Type so that cubeTypes[i] lines up with cubePrefabs[i].
		for (int i = 0; i < cubePrefabs.Length; i++) {
			Cube cube = GetCubeFromObject(cubePrefabs[i]);
			cubeTypes[i] = cube.Type;
		}

		// parse tiles
		tilesIndexData = new int[BoardHeight, BoardWidth];
		// A tile cell's index is the position of the first tile prefab whose name equals the cell
		// text.
		for (int i = 0; i < BoardHeight; i++) {
			string[] tileNames = levelData.boardTilesData[i].Split(DataSeparator, StringSplitOptions.RemoveEmptyEntries);
			for (int j = 0; j < BoardWidth; j++) {
				int index = 0;
				foreach (Transform tilePrefab in tilePrefabs) {
					if (tileNames[j] == tilePrefab.name) {
						break;
					}
					index++;
				}
				tilesIndexData[i, j] = index;
			}
		}

		// parse cubes
		cubesIndexData = new int[BoardHeight, BoardWidth];
		// Cube cells can name a cube prefab, an obstacle prefab, the empty token or anything else.
		// GetCubeIndexFromPrefabName maps each case to one combined index.
		for (int i = 0; i < BoardHeight; i++) {
			string[] cubeNames = levelData.boardCubesData[i].Split(DataSeparator, StringSplitOptions.RemoveEmptyEntries);
			for (int j = 0; j < BoardWidth; j++) {
				cubesIndexData[i, j] = GetCubeIndexFromPrefabName(cubeNames[j]);
			}
		}

		// parse cubes in the tile layers
		cagesIndexData = new int[BoardHeight, BoardWidth];
		// The three obstacle layers share one pass over obstaclePrefabs. Each cell starts at -1,
		// meaning none, and a layer takes the index of a prefab whose name matches its cell.
		lowerCubesIndexData = new int[BoardHeight, BoardWidth];
		bottomCubesIndexData = new int[BoardHeight, BoardWidth];
		for (int i = 0; i < BoardHeight; i++) {
			string[] cageNames = levelData.boardCagesData[i].Split(DataSeparator, StringSplitOptions.RemoveEmptyEntries);
			string[] lowerCubeNames = levelData.boardLowerCubesData[i].Split(DataSeparator, StringSplitOptions.RemoveEmptyEntries);
			string[] bottomCubeNames = levelData.boardBottomCubesData[i].Split(DataSeparator, StringSplitOptions.RemoveEmptyEntries);
			for (int j = 0; j < BoardWidth; j++) {
				// index is incremented before each comparison, so the first obstacle prefab is
				// index 0. A layer whose name matches no prefab keeps -1.
				int index = -1;
				cagesIndexData[i, j] = index;
				lowerCubesIndexData[i, j] = index;
				bottomCubesIndexData[i, j] = index;
				foreach (Transform cubePrefab in obstaclePrefabs) {
					index++;

					if (cageNames[j] == cubePrefab.name) {
						cagesIndexData[i, j] = index;
					}
					if (lowerCubeNames[j] == cubePrefab.name) {
						lowerCubesIndexData[i, j] = index;
					}
					if (bottomCubeNames[j] == cubePrefab.name) {
						bottomCubesIndexData[i, j] = index;
					}
					// The scan stops early only when all three layers match the same prefab. In
					// every other case it runs through the whole list.
					if (cagesIndexData[i, j] == index &&
						lowerCubesIndexData[i, j] == index &&
						bottomCubesIndexData[i, j] == index) {
						break;
					}
				}
			}
		}

		// parse walls
		wallsIndexData = new String[BoardHeight, BoardWidth];
		// Each wall cell is kept as a raw string of four characters, for the left, right, top and
		// bottom walls; setupWalls reads them.
		for (int i = 0; i < BoardHeight; i++) {
			string[] wallData = levelData.boardWallsData[i].Split(DataSeparator, StringSplitOptions.RemoveEmptyEntries);
			for (int j = 0; j < BoardWidth; j++) {
				wallsIndexData[i, j] = wallData[j];
			}
		}

		// parse drop queues
		if (levelData.fixedCubeDrops != null && levelData.fixedCubeDrops.Length > 0) {
			// Only the first BoardWidth entries of fixedCubeDrops are read. A null or empty entry
			// leaves that column's queue empty, so the column drops random cubes.
			cubeDropsQueue = new Queue<int>[BoardWidth];
			for (int i = 0; i < BoardWidth; i++) {
				cubeDropsQueue[i] = new Queue<int>();
				if (string.IsNullOrEmpty(levelData.fixedCubeDrops[i])) {
					continue;
				}

				string[] dropData = levelData.fixedCubeDrops[i].Split(DataSeparator, StringSplitOptions.RemoveEmptyEntries);
				foreach (string dropName in dropData) {
					cubeDropsQueue[i].Enqueue(GetCubeIndexFromPrefabName(dropName));
				}
			}
		}

		// parse drop chance
		int totalChance = levelData.cubesDropChance.Sum();
		cubeDropChances = new float[levelData.cubesDropChance.Length];
		for (int i = 0; i < levelData.cubesDropChance.Length; i++) {
			cubeDropChances[i] = levelData.cubesDropChance[i] * (100f / totalChance);
		}

		// generate dictionary from drop AI list
		if (dropAISettings != null) {
			// The dictionary is rebuilt on every parse, and it is left null when no settings array
			// is assigned.
			dropAISettingsLookup = new Dictionary<string, DropAISettings>();
			foreach (DropAISettings setting in dropAISettings) {
				dropAISettingsLookup.Add(setting.Name, setting);
			}
		}
	}

	/// <summary>
	/// The combined numbering puts cube prefabs first, then obstacle prefabs. With 5 cubes and 3
	/// obstacles, cubes map to 0–4 and obstacles to 5–7. "e" maps to EMPTY_DATA_INDEX, and any
	/// other unmatched name maps to DEFAULT_DATA_INDEX.
	/// </summary>
	private int GetCubeIndexFromPrefabName(string prefabName) {
		int index = 0;
		foreach (Transform cubePrefab in cubePrefabs) {
			if (prefabName == cubePrefab.name) {
				break;
			}
			index++;
		}

		// The obstacle scan runs only when no cube name matched, and it keeps counting from
		// cubePrefabs.Length.
		if (index == cubePrefabs.Length) {
			foreach (Transform cubePrefab in obstaclePrefabs) {
				if (prefabName == cubePrefab.name) {
					break;
				}
				index++;
			}
		}

		if (index == cubePrefabs.Length + obstaclePrefabs.Length) {
			index = (prefabName == EmptyDataItem) ? EMPTY_DATA_INDEX : DEFAULT_DATA_INDEX;
		}
		return index;
	}

	/// <summary>
	/// Instances are pre-created so that spawning avoids instantiation during play. On a 6×7 board
	/// that is 42 per cube prefab and 42 / 2 + 1 = 22 per obstacle prefab.
	/// </summary>
	protected virtual void initializeObjectPool() {
		foreach (Transform prefab in cubePrefabs) {
			objectPool.CreatePool(prefab, false);
			objectPool.PrecreateInstances(prefab, BoardWidth * BoardHeight);
		}
		foreach (Transform prefab in obstaclePrefabs) {
			objectPool.CreatePool(prefab, false);
			objectPool.PrecreateInstances(prefab, BoardWidth * BoardHeight / 2 + 1);
		}
	}

	/// <summary>
	/// The order matters here. The grid must exist before parseBoardData, SetTilesUserData reads
	/// tilesIndexData through createTileCallback, and the analyzer needs cubeTypes and drop chances
	/// from the parse.
	/// </summary>
	protected virtual void createGameBoard() {

		// These are static, so the values apply to every Cube in the process, not just this
		// scene's cubes.
		Cube.CubeMoveSpeed = CubeMoveSpeed;
		Cube.ScaleCubeSpeedBasedOnDistance = ScaleCubeSpeedBasedOnDistance;

		moveHintDelay = MOVE_HINT_DELAY;
		noMoreMoves = false;

		gameStats.ResetMoveTime();

		gameBoard.CreateSquareBoard((uint) BoardWidth, (uint) BoardHeight);
		wallGrid.CreateGrid((uint)BoardWidth, (uint)BoardHeight);

		parseBoardData();
		gameBoard.SetTilesUserData(createTileCallback);

		boardAnalyzer.Init(gameBoard, cubeTypes, cubeDropChances);
		initPathFindingData();

		spawnDelayManager.Clear();

		// Unlimited play is expressed as a move limit of 0. This overwrites the loaded level value
		// and feeds OutOfMoves and the GUI display.
		if (UnlimitedMoves) {
			levelData.movesAvailable = 0;
		}
	}

	/// <summary>
	/// This loads the JSON level named by the selected LevelData and then overlays moves, score and
	/// collect targets from that selection.
	/// </summary>
	protected void loadAndSetupSelectedLevelData()
	{
		LevelData SelectedLevelData = LevelDataManager.GetSelectedLevelData();
		LevelName = SelectedLevelData.name;
		LoadLevel();

		setupSelectedLevelData();
	}

	/// <summary>
	/// Standalone runs set up input and the virtual-player bridge. Other runs load the selected
	/// level here and leave play to start after Init. Pools and board are built before the flow
	/// callbacks are bound and the flow is started.
	/// </summary>
	virtual protected void Start() {
		// look for other as we disable GUI for the ad game level
		if (StandAlone) {
			M3InputManager.GetInstance().Init(MainCamera);
			VirtualPlayer.VPlayer.SetupBridge(this);
		}
		else {
			loadAndSetupSelectedLevelData();
		}

		initializeObjectPool();
		createGameBoard();

		// These transition and update callbacks are shared by all play styles; the switch below
		// binds the style-specific ones.
		gameFlow.SetTransitionDelegate(initializeBoardTransitionCallback, Match3Flow.GameState.InitializeBoard);
		gameFlow.SetUpdateDelegate(initializeBoardUpdateCallback, Match3Flow.GameState.InitializeBoard);

		gameFlow.SetTransitionDelegate(waitForUserInputTransitionCallback, Match3Flow.GameState.WaitForUserInput);
		gameFlow.SetUpdateDelegate(updateWaitForUserInputCallback, Match3Flow.GameState.WaitForUserInput);

		gameFlow.SetTransitionDelegate(resolveCombinationTransitionCallback, Match3Flow.GameState.ResolveCombination);
		gameFlow.SetUpdateDelegate(updateRefillBoardCallback, Match3Flow.GameState.RefillBoard);

		// Every play style binds its own ProcessInput pair. DragLink resolves combinations without
		// automatic match detection, because its matches come only from the linked chain.
		switch (playStyle) {
			case GameScene.PlayStyle.Standard:
				gameFlow.SetTransitionDelegate(processInputTransitionCallback, Match3Flow.GameState.ProcessInput);
				gameFlow.SetUpdateDelegate(updateProcessInputCallback, Match3Flow.GameState.ProcessInput);
				gameFlow.SetUpdateDelegate(updateResolveCombinationCallback, Match3Flow.GameState.ResolveCombination);
				break;
			case GameScene.PlayStyle.DragLink:
				gameFlow.SetTransitionDelegate(matchByLinkProcessInputTransitionCallback, Match3Flow.GameState.ProcessInput);
				gameFlow.SetUpdateDelegate(matchByLinkUpdateProcessInputCallback, Match3Flow.GameState.ProcessInput);
				gameFlow.SetUpdateDelegate(noAutoCombineUpdateResolveCombinationCallback, Match3Flow.GameState.ResolveCombination);
				break;
			case GameScene.PlayStyle.DragSwap:
				gameFlow.SetTransitionDelegate(matchByDragProcessInputTransitionCallback, Match3Flow.GameState.ProcessInput);
				gameFlow.SetUpdateDelegate(matchByDragUpdateProcessInputCallback, Match3Flow.GameState.ProcessInput);
				gameFlow.SetUpdateDelegate(updateResolveCombinationCallback, Match3Flow.GameState.ResolveCombination);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}

		// Entering InitializeBoard runs setupStartingCubes, so the board is populated at this
		// point.
		gameFlow.Start(Match3Flow.GameState.InitializeBoard);

		// The camera is placed after the board exists, centred on the board in display
		// coordinates.
		setupCamera();

		// flip board to fit cube coordinate systems
		if (StandAlone) {
			// The standalone run shows its camera and flips once here, so transforms are in
			// display coordinates between frames, as Update expects.
			MainCamera.gameObject.SetActive(true);

			flipBoardCoordinates();
		}

		// Non-standalone runs stay idle in Update until Init sets this to true.
		initialized = false;
	}

	virtual protected void setupSelectedLevelData() {
		// LoadLevel must have run first, because these values overwrite fields of the freshly
		// loaded levelData. scoreTarget needs at least one entry for the score objective.
		LevelData SelectedLevelData = LevelDataManager.GetSelectedLevelData();

		//Set the number of moves available from the configuration
		levelData.movesAvailable = SelectedLevelData.objConfig;

		//Set the cummulative score objective from the first element in the array
		levelData.scoreObjective = SelectedLevelData.scoreTarget[0];

		//Set the number of cubes to collect from the value in the objectives
		levelData.collectCubesObjectives = SelectedLevelData.targetNumber.ToArray();

		//Set the total list of various score objectives
		levelData.starsRequirements = SelectedLevelData.scoreTarget.ToArray();
	}

	/// <summary>
	/// This flips the board into display coordinates once and then enables Update, which from then
	/// on unflips and reflips every frame.
	/// </summary>
	public override void Init(string param = null) {
		base.Init(param);

		// flip board to fit cube coordinate systems
		flipBoardCoordinates();

		initialized = true;
	}

	virtual protected void Update() {
		// Frames do nothing until the scene is either standalone or initialized through Init.
		if (!(StandAlone || initialized)) {
			return;
		}

		// Flip back to board coordinates (y growing downward) so that game logic and cube movement
		// work in grid units.
		flipBoardCoordinates();

		// The deferred restart runs here, before this frame's movement and flow update.
		if (restarting) {
			restartBoard();
		}

		UpdateCubesTransform();

		spawnDelayManager.Update();

		//Restart the game if the game flow already at end state
		if (!gameFlow.Update()) {
			Restart();
		}

		// Flip again into display coordinates so that the rendered frame shows the board with y
		// negated.
		flipBoardCoordinates();
	}

	/// <summary>
	/// Lets every cube on normal tiles and every wall apply its pending movement to its transform
	/// once per frame.
	/// </summary>
	virtual protected void UpdateCubesTransform() {
		foreach (var tile in gameBoard.AllTilesByRow()) {
			Transform gameObject = tile.UserData;
			Tile ourTile = GetTileFromObject(gameObject);
			// Tiles that are not normal hold no layered objects, so they are skipped.
			if (ourTile.IsNormal == false) {
				continue;
			}
			for (int i = 0; i < Tile.TOTAL_TILE_LAYER; ++i) {
				Transform Obj = ourTile.GetObject(i);
				if (Obj != null) {
					Cube cube = GetCubeFromObject(Obj);
					cube.UpdateTransform();
				}
			}
		}
		foreach (var wallObject in wallGrid.AllWallObjects()) {
			Wall wall = GetWallFromObject(wallObject);
			wall.UpdateTransform();
		}
	}

	/// <summary>
	/// Writes the current levelData to JSON under LevelName through writeLevelData, and refuses to
	/// write when no name is set.
	/// </summary>
	public void SaveLevel() {
		if (string.IsNullOrEmpty(LevelName)) {
			Debug.LogError("Failed to save level: Level Name is not set, please use the inspector to set the 'Level Name' field for the GameScene object");
			return;
		}
		GameBoardData.SaveToJsonFile(this, LevelName, writeLevelData);
	}

	/// <summary>
	/// Serializes only levelData. Derived scenes can override this to write extra data alongside
	/// it.
	/// </summary>
	virtual public void writeLevelData(JsonWriter writer, GameScene gameScene) {
		writer.Write(this.levelData);
	}

	/// <summary>
	/// Replaces levelData wholesale with the JSON content, so any field missing from the file
	/// arrives in whatever state the loader leaves it.
	/// </summary>
	virtual protected void loadLevelData() {
		levelData = GameBoardData.LoadFromJsonFile<BasicLevelData>(LevelName);
	}

	private void validateBoardData(ref string[] boardData) {
		// Rows are kept as they are when enough exist. Only a null or short array is replaced
		// entirely.
		if (boardData != null && boardData.Length >= BoardHeight) {
			return;
		}

		// Builds BoardHeight rows of "r," cells. For a width of 3, each row is "r,r,r,", and each
		// cell parses to no obstacle unless an obstacle prefab is named "r".
		boardData = new string[BoardHeight];
		for (int i = 0; i < BoardHeight; ++i) {
			boardData[i] = String.Empty;
			for (int j = 0; j < BoardWidth; ++j)
				boardData[i] += DefaultDataItem + DataSeparator[0];
		}
	}

	/// <summary>
	/// Loads JSON level data and then pads every optional field, so that parseBoardData and the
	/// objective checks can index by row, column and prefab without null arrays.
	/// </summary>
	public virtual void LoadLevel() {
		if (string.IsNullOrEmpty(LevelName)) {
			Debug.LogError("Failed to load level: Level Name is not set, please use the inspector to set the 'Level Name' field for the GameScene object");
			return;
		}

		loadLevelData();
		validateBoardData(ref levelData.boardCagesData);
		validateBoardData(ref levelData.boardLowerCubesData);
		validateBoardData(ref levelData.boardBottomCubesData);
		// Default wall rows use "0000" per cell, meaning no wall on any side.
		if (levelData.boardWallsData == null || levelData.boardWallsData.Length < BoardHeight) {
			levelData.boardWallsData = new String[BoardHeight];
			for (int i = 0; i < BoardHeight; ++i) {
				levelData.boardWallsData[i] = String.Empty;
				for (int j = 0; j < BoardWidth; ++j)
					levelData.boardWallsData[i] += "0000" + DataSeparator[0];
			}
		}
		// A missing or short weights array becomes all ones, giving every cube prefab an equal
		// drop chance.
		if (levelData.cubesDropChance == null || levelData.cubesDropChance.Length < cubePrefabs.Length) {
			levelData.cubesDropChance = new int[cubePrefabs.Length];
			for (int i = 0; i < cubePrefabs.Length; ++i) {
				levelData.cubesDropChance[i] = 1;
			}
		}
		// Missing objective arrays become all zeros, so those objectives are cleared from the
		// start.
		if (levelData.collectCubesObjectives == null || levelData.collectCubesObjectives.Length < cubePrefabs.Length) {
			levelData.collectCubesObjectives = new int[cubePrefabs.Length];
			for (int i = 0; i < cubePrefabs.Length; ++i) {
				levelData.collectCubesObjectives[i] = 0;
			}
		}
		if (levelData.breakObstaclesObjectives == null || levelData.breakObstaclesObjectives.Length < obstaclePrefabs.Length) {
			levelData.breakObstaclesObjectives = new int[obstaclePrefabs.Length];
			for (int i = 0; i < obstaclePrefabs.Length; ++i) {
				levelData.breakObstaclesObjectives[i] = 0;
			}
		}

		// A level loaded while playing standalone is applied by flagging a restart, which Update
		// performs once the board is still.
		if (Application.isPlaying && StandAlone) {
			Restart();
		}
	}

	/// <summary>
	/// Only requests a rebuild; restartBoard runs it from Update when cubes are neither moving nor
	/// combining.
	/// </summary>
	virtual public void Restart() {
		restarting = true;
	}

	public virtual void UpdateLevelDataPack() {
	}

	/// <summary>
	/// This base version only logs; derived scenes copy board data into the given LevelData.
	/// </summary>
	virtual protected void updateLevelDataFromBoardData(LevelData lvlData, object boardData) {
		// set defaults then overwrite with implementation specific steps in derived class
		Debug.Log("updating [" + lvlData.name + "] level data...");
	}

	private void restartBoard() {
		// cannot restart board when cubes are currently moving

		if (isCubesMoving() || isCubesCombining()) {
			// The restarting flag stays set, so Update retries the rebuild every frame until the
			// board settles.
			Debug.LogError("please wait until the board is stable before restarting");
			return;
		}

		// Clearing happens before recreation so that pooled cubes return before the new board
		// spawns more.
		clearBoardData();
		createGameBoard();

		restarting = false;

		gameFlow.Start(Match3Flow.GameState.InitializeBoard);
	}

	/// <summary>
	/// Kills and returns every layered object to the pool, destroys each tile object, and destroys
	/// each wall. The board grid itself stays allocated for createGameBoard.
	/// </summary>
	private void clearBoardData() {
		foreach (var e in gameBoard.AllTilesByRow()) {
			Tile ourTile = GetTileFromObject(e.UserData);
			if (ourTile.IsNormal) {
				for (int i = 0; i < Tile.TOTAL_TILE_LAYER; ++i) {
					Transform Obj = ourTile.GetObject(i);
					if (Obj) {
						Cube cube = GetCubeFromObject(Obj);
						cube.Kill();
						despawnCube(Obj, ourTile, i);
					}
				}
			}
			// Tile objects are not pooled; they are destroyed, and the UserData link is cleared so
			// no stale reference remains.
			Destroy(e.UserData.gameObject);
			e.UserData = null;
		}
		// Walls are enumerated through the delete-safe listing because despawnWall removes each
		// entry from wallGrid during the loop.
		foreach (var walllObject in wallGrid.AllWallObjectsForDelete()) {
			Wall wall = GetWallFromObject(walllObject);
			wall.Kill();
			despawnWall(walllObject);
		}
	}

	/// <summary>
	/// Leaves this level by loading the scene named "AdvScene1" through M3SceneManager.
	/// </summary>
	virtual public void ExitLevel() {
		M3SceneManager.GetInstance().LoadScene("AdvScene1");
	}

	/// <summary>
	/// Tile objects may already be destroyed during scene teardown, hence the null checks. Pools
	/// are destroyed last, after cubes and walls are released.
	/// </summary>
	virtual protected void OnDestroy() {
		foreach (var tile in gameBoard.AllTilesByRow()) {
			if (tile.UserData != null && tile.UserData.gameObject != null) {
				Destroy(tile.UserData.gameObject);
			}
		}
		foreach (var wallObject in wallGrid.AllWallObjectsForDelete()) {
			if (wallObject == null || wallObject.gameObject == null) {
				continue;
			}
			Wall wall = GetWallFromObject(wallObject);
			wall.Kill();
			despawnWall(wallObject);
		}
		objectPool.DestroyPools();
	}

	/// <summary>
	/// Draws a debug overlay: labels on objective tiles, blockers and walls, then either analyzer
	/// data or the move, score and objective counters and the end-state banner.
	/// </summary>
	virtual protected void OnGUI() {
		foreach (var tile in gameBoard.AllTilesByRow()) {
			Transform gameObject = tile.UserData;
			Tile ourTile = GetTileFromObject(gameObject);
			if (ourTile.IsNormal == false) {
				continue;
			}
			if (ourTile is ObjectiveTile) {
				Vector3 pos = tile.UserData.position;
				Vector3 point = MainCamera.WorldToScreenPoint(pos);
				// GUI space has its origin at the top left while screen points start at the bottom
				// left, so y becomes Screen.height − point.y. The label is offset to sit above the
				// tile.
				GUI.Label(new Rect(point.x - 50, Screen.height - point.y - 75, 100, 100), new GUIContent(ourTile.ToString()), cubeTextStyle);
			}
			for (int i = 0; i < Tile.TOTAL_TILE_LAYER; ++i) {
				Transform Obj = ourTile.GetObject(i);
				if (Obj == null) {
					continue;
				}
				Cube cube = GetCubeFromObject(Obj);
				if (cube is Blocker) {
					Vector3 pos = Obj.position;
					Vector3 point = MainCamera.WorldToScreenPoint(pos);
					GUI.Label(new Rect(point.x - 50, Screen.height - point.y - 50, 100, 100), new GUIContent(cube.ToString()), cubeTextStyle);
				}
			}
		}
		//drawing walls
		foreach (var wallObject in wallGrid.AllWallObjects()) {
			Vector3 pos = wallObject.position;
			Vector3 point = MainCamera.WorldToScreenPoint(pos);
			Wall wall = GetWallFromObject(wallObject);
			GUI.Label(new Rect(point.x - 20, Screen.height - point.y - 50, 40, 100), new GUIContent(wall.ToString()), cubeTextStyle);
		}

		// The analyzer view replaces the stats panel entirely, including the banner and exit
		// button.
		if (ShowBoardAnalyzerData) {
			DrawBoardAnalyzerData();
			return;
		}

		// The shared style is changed between label groups, so its settings must be restored
		// before each group.
		statsTextStyle.fontSize = 25;
		statsTextStyle.alignment = TextAnchor.UpperLeft;

		GUI.Label(new Rect(20, 20, 100, 50), new GUIContent("Move Used:" + gameStats.MoveUsed + "/" + levelData.movesAvailable), statsTextStyle);

		GUI.Label(new Rect(20, 50, 100, 50), new GUIContent("Score:" + CalculateScore() + "/" + levelData.scoreObjective), statsTextStyle);

		statsTextStyle.fontSize = 15;
		statsTextStyle.alignment = TextAnchor.UpperRight;

		// Each cube prefab gets one row 18 pixels apart on the right side, showing collected count
		// against target.
		for (int i = 0; i < cubePrefabs.Length; ++i) {
			int CubeType = GetCubeFromObject(cubePrefabs[i]).Type;
			int current = gameStats.GetStat(getStatIndex(CubeType));
			int target = levelData.collectCubesObjectives[i];
			GUI.Label(new Rect(MainCamera.pixelWidth - 120, 20 + 18 * i, 100, 50), new GUIContent(cubePrefabs[i].name + ": " + current + "/" + target), statsTextStyle);
		}

		for (int i = 0; i < obstaclePrefabs.Length; ++i) {
			Blocker blocker = GetCubeFromObject(obstaclePrefabs[i]) as Blocker;
			int current = gameStats.GetStat(getStatIndex(blocker));
			int target = levelData.breakObstaclesObjectives[i];
			GUI.Label(new Rect(MainCamera.pixelWidth - 280, 20 + 18 * i, 100, 50), new GUIContent(obstaclePrefabs[i].name + ": " + current + "/" + target), statsTextStyle);
		}

		// j counts only objective-tile prefabs, so their rows stay contiguous. The overall
		// objective-tile line then goes on the next free row.
		int j = 0;
		for (int i = 0; i < tilePrefabs.Length; ++i) {
			ObjectiveTile tile = GetTileFromObject(tilePrefabs[i]) as ObjectiveTile;
			if (tile) {
				int current = gameStats.GetStat(getStatIndex(tile));
				GUI.Label(new Rect(MainCamera.pixelWidth - 380, 20 + 18 * j, 100, 50), new GUIContent(tilePrefabs[i].name + ": " + current), statsTextStyle);
				j++;
			}
		}

		// Tile progress is shown as tiles brought to level 0 out of the required count.
		if (levelData.collectObjectiveTile > 0) {
			int current = totalObjectiveTiles() - remainingObjectiveTiles();
			GUI.Label(new Rect(MainCamera.pixelWidth - 380, 20 + 18 * j, 100, 50), new GUIContent("Objective Tile: " + current + "/" + levelData.collectObjectiveTile), statsTextStyle);
		}

		// The banner priority is cleared, then out of moves, then stuck, so a win on the last move
		// shows as cleared.
		string description = null;

		if (LevelCleared()) {
			description = "LEVEL CLEARED";
		}
		else if (OutOfMoves()) {
			description = "OUT OF MOVES";
		}
		else if (noMoreMoves) {
			description = "NO MORE MOVES!\nClick to shuffle.";
		}

		if (description != null) {
			statsTextStyle.fontSize = 50;
			statsTextStyle.alignment = TextAnchor.MiddleCenter;

			GUI.Label(new Rect(0, 0, MainCamera.pixelWidth, MainCamera.pixelHeight), new GUIContent(description), statsTextStyle);
		}

		// exit button (does not show for Ad game, OnGUI() doesn't get
		// called anyway)
		if (!StandAlone &&
			GUI.Button(new Rect(0, 0, 23, 23), new GUIContent("X"))) {
			// The exit button appears only outside standalone runs.
			ExitLevel();
		}
	}
	
	/// <summary>
	/// Shows which cube prefabs currently have a non-zero base drop chance, next to the analyzer's
	/// own text summary.
	/// </summary>
	virtual protected void DrawBoardAnalyzerData(int x = 0, int y = 0) {
		// cube drop chances
		StringBuilder str = new StringBuilder();
		for (int i = 0; i < cubePrefabs.Length; ++i) {
			// A prefab whose normalized chance is zero (at most Single.Epsilon) cannot drop, so it
			// is left out of the list.
			if (cubeDropChances[i] <= Single.Epsilon) {
				continue;
			}

			str.Append(cubePrefabs[i].name);
			str.Append("\n");
		}

		GUI.Box(new Rect(x, y, 120, 100), str.ToString());

		// board analyzed data
		GUI.Box(new Rect(x + 120, y, 500, 100), boardAnalyzer.ToString());
	}

	/// <summary>
	/// Called by GameBoard for each cell. The tile prefab comes from tilesIndexData[y, x], and
	/// tiles sit at z 4 while layered objects are placed near their own layer index.
	/// </summary>
	virtual protected Transform createTileCallback(uint x, uint y) {
		int index = tilesIndexData[(int) y, (int) x];
		return Instantiate(tilePrefabs[index], new Vector3(x, y, 4f), Quaternion.identity) as Transform;
	}

	/// <summary>
	/// Makes up to 20 attempts to build a starting board. Each attempt spawns all layers, breaks up
	/// ready-made matches, and keeps the board only if a valid swap exists and no match remains;
	/// otherwise the board is rebuilt from the level data.
	/// </summary>
	virtual protected void setupStartingCubes() {
		for (int x = 0; x < 20; x++) {
			foreach (GameTile<Transform> e in gameBoard.AllTilesByRow()) {
				Tile ourTile = GetTileFromObject(e.UserData);
				if (ourTile.IsNormal == false) {
					continue;
				}
				int i = (int) e.X;
				int j = (int) e.Y;
				int k;

				////////
				// setup cube layer
				k = cubesIndexData[j, i];
				// Random cubes come from the drop tables. Note that an empty cube cell also skips
				// the cage, lower and bottom layers of that tile, because of the continue.
				if (k == DEFAULT_DATA_INDEX) {
					k = getRandomCubeType();
				}
				else if (k == EMPTY_DATA_INDEX) {
					continue;
				}
				// Indices at or past cubePrefabs.Length are obstacle cubes. For example, with 5
				// cubes an index of 6 spawns obstaclePrefabs[1] in the cube layer.
				if (k >= cubePrefabs.Length) {
					k -= cubePrefabs.Length;
					spawnCube(obstaclePrefabs[k], e, new Vector3(e.X, e.Y, 1f));
				}
				else {
					spawnCube(cubePrefabs[k], e, new Vector3(e.X, e.Y, 1f));
				}

				////////
				// setup cage layer
				k = cagesIndexData[j, i];
				// A negative index means the layer is empty for this cell.
				if (k >= 0) {
					spawnObstacle(k, e, TILE_LAYER_TOP);
				}

				////////
				// setup lower layer
				k = lowerCubesIndexData[j, i];
				if (k >= 0) {
					spawnObstacle(k, e, TILE_LAYER_LOWER);
				}

				////////
				// setup bottom layer
				k = bottomCubesIndexData[j, i];
				if (k >= 0) {
					spawnObstacle(k, e, TILE_LAYER_BOTTOM);
				}
			}

			// Each pass replaces one random cube per found match. New cubes can form new matches,
			// so up to 20 passes run until a pass finds none.
			for (int t = 0; t < 20; t++) {
				combinationsCount = 0;
				checkForCombinations(removeMatchCallback);
				if (combinationsCount == 0) {
					break;
				}
			}

			// Walls are created only for the accepted board, so rejected attempts never build
			// walls.
			if (hasValidMoves() && combinationsCount == 0) {
				setupWalls();
				return;
			}

			// The failed attempt is torn down and rebuilt, which also reparses the level data and
			// resets the analyzer.
			clearBoardData();
			createGameBoard();
		}
		Debug.LogWarning("Couldn't create a board with a valid move and no combination.");
	}

	/// <summary>
	/// Obstacles spawn directly at their tile, with the layer index as the base z.
	/// </summary>
	private void spawnObstacle(int prefabIndex, GameTile<Transform> gameTile, int layer) {
		spawnObject(obstaclePrefabs[prefabIndex], gameTile, new Vector3(gameTile.X, gameTile.Y, layer), layer);
	}

	/// <summary>
	/// Reads each cell's four characters as left, right, top and bottom. '0' means no wall, a digit
	/// sets the wall's level, and any other character makes the wall unbreakable.
	/// </summary>
	private void setupWalls() {
		foreach (GameTile<Transform> e in gameBoard.AllTilesByRow()) {
			int i = (int) e.X;
			int j = (int) e.Y;
			String wallData = wallsIndexData[j, i];

			// left wall
			if (wallData[0] != '0') {
				// Vertical walls sit half a tile left or right of the cell centre, and horizontal
				// walls half a tile above or below it.
				createWall(Wall.Dir.Left, wallData[0], i, j, verticalWallPrefab, new Vector3(i - 0.5f, j, 1f));
			}
			// right wall
			if (wallData[1] != '0') {
				createWall(Wall.Dir.Right, wallData[1], i, j, verticalWallPrefab, new Vector3(i + 0.5f, j, 1f));
			}
			// top wall
			if (wallData[2] != '0') {
				createWall(Wall.Dir.Top, wallData[2], i, j, horizontalWallPrefab, new Vector3(i, j - 0.5f, 1f));
			}
			// bottom wall
			if (wallData[3] != '0') {
				createWall(Wall.Dir.Bottom, wallData[3], i, j, horizontalWallPrefab, new Vector3(i, j + 0.5f, 1f));
			}
		}
	}

	/// <summary>
	/// A wall on a side already registered in wallGrid is skipped with a warning.
	/// </summary>
	private void createWall(Wall.Dir wallDir, char type, int x, int y, Transform wallPrefab, Vector3 pos) {
		if (wallGrid.HasWall(wallDir, x, y)) {
			Debug.LogWarning("Cannot create wall (" + wallDir + ") at: [" + x + "," + y + "] - Wall already exist");
			return;
		}
		// Depth falls 0.01 per row so that lower rows sort apart. A top wall is ranked with the
		// row above. For y = 3 a side wall gets z = 1 − 0.03 − 0.005 = 0.965 and a top wall gets 1
		// − 0.02 − 0.005 = 0.975.
		if (wallDir == Wall.Dir.Top) {
			pos.z = Mathf.Round(pos.z) - (y - 1) * 0.01f - 0.005f;
		}
		else {
			pos.z = Mathf.Round(pos.z) - y * 0.01f - 0.005f;
		}
		Transform wallObject = Instantiate(wallPrefab, pos, Quaternion.identity) as Transform;
		Wall wall = GetWallFromObject(wallObject);
		int wallLevel;
		// A digit sets MaxLevel and resets the wall to it; any non-digit character marks the wall
		// unbreakable instead.
		if (int.TryParse(type.ToString(), out wallLevel)) {
			wall.MaxLevel = wallLevel;
			wall.Reset();
		}
		else {
			wall.Unbreakable = true;
		}
		wallGrid.AddWall(wallDir, x, y, wallObject);
	}

	/// <summary>
	/// Entering InitializeBoard populates the board. Its update callback then waits for the spawn
	/// animations to finish.
	/// </summary>
	virtual protected void initializeBoardTransitionCallback(GameFlow.State fromState) {
		setupStartingCubes();
	}

	/// <summary>
	/// Every return to idle resets the move timer, cube speed and hint countdown, deselects any
	/// leftover pick, forgets the last swap, and checks whether any swap is still possible.
	/// </summary>
	virtual protected void waitForUserInputTransitionCallback(GameFlow.State fromState) {
		gameStats.ResetMoveTime();
		Cube.CubeSpeedMultiplier = 1;
		moveHintDelay = MOVE_HINT_DELAY;

		if (pickedGameTile != null) {
			// Layer 1 is TILE_LAYER_CUBE, the selected cube's slot.
			OnCubeDeselected(GetCubeFromGameTile(pickedGameTile, 1));
		}

		pickedGameTile = null;
		lastSwappedCubes[0] = null;
		lastSwappedCubes[1] = null;

		noMoreMoves = !hasValidMoves();
	}

	/// <summary>
	/// Once spawned cubes stop moving, control goes to ResolveCombination, so matches left on the
	/// starting board get resolved.
	/// </summary>
	virtual protected GameFlow.State initializeBoardUpdateCallback() {
		if (isCubesMoving()) {
			return gameFlow.GetState(Match3Flow.GameState.InitializeBoard);
		}
		return gameFlow.GetState(Match3Flow.GameState.ResolveCombination);
	}

	/// <summary>
	/// A move is counted each time resolution is entered from RefillBoard.
	/// </summary>
	virtual protected void resolveCombinationTransitionCallback(GameFlow.State fromState) {
		if (fromState.Id == (int) Match3Flow.GameState.RefillBoard) {
			gameStats.TrackMove();
			pickedGameTile = null;
		}
	}

	/// <summary>
	/// New matches are searched only when nothing is combining, so cubes that are mid-combine are
	/// not matched again. Blockers next to fresh combines break, and destroyed objects are
	/// despawned before the next state is chosen.
	/// </summary>
	virtual protected GameFlow.State updateResolveCombinationCallback() {
		if (!isCubesCombining()) {
			checkForCombinations(processMatchCallback);
			updateCubeCombinations();
		}
		// This runs every frame while resolving, so cubes that have JustCombined can break
		// adjacent blockers.
		breakBlockerByCombineRadius();
		bool despawned = despawnDestroyedCube();

		if (isCubesCombining()) {
			return gameFlow.GetState(Match3Flow.GameState.ResolveCombination);
		}
		// Falling, refilling or a despawn all lead to RefillBoard. Only a still, full board
		// returns to waiting for input.
		if (isCubesMovementNeeded() || isBoardRefillNeeded() || despawned) {
			return gameFlow.GetState(Match3Flow.GameState.RefillBoard);
		}
		return gameFlow.GetState(Match3Flow.GameState.WaitForUserInput);
	}
	/// <summary>
	/// DragLink variant: matches come only from the linked chain processed in finishLinkingCubes,
	/// so falling cubes never combine automatically.
	/// </summary>
	virtual protected GameFlow.State noAutoCombineUpdateResolveCombinationCallback() {
		bool despawned = despawnDestroyedCube();

		if (isCubesCombining()) {
			return gameFlow.GetState(Match3Flow.GameState.ResolveCombination);
		}
		if (isCubesMovementNeeded() || isBoardRefillNeeded() || despawned) {
			return gameFlow.GetState(Match3Flow.GameState.RefillBoard);
		}
		return gameFlow.GetState(Match3Flow.GameState.WaitForUserInput);
	}

	/// <summary>
	/// Every match in every collected combination is processed, and the manager is emptied so the
	/// same matches are not processed twice.
	/// </summary>
	virtual protected void updateCubeCombinations() {
		foreach (var combination in combinationManager.Combinations) {
			foreach (var match in combination.Matches) {
				ProcessMatch(match.Tiles);
			}
		}
		combinationManager.Clear();
	}

	virtual protected void ProcessMatch(List<GameTile<Transform>> gameTiles) {
		// Walls between tiles of the match are broken first, unless already breaking, and then
		// each tile is processed.
		foreach (var wallObject in wallGrid.WallsInBetween(gameTiles)) {
			Wall wall = GetWallFromObject(wallObject);
			if (wall.IsBreaking == false) {
				breakWall(wall);
			}
		}
		foreach (var tile in gameTiles) {
			ProcessMatch(tile);
		}
	}

	virtual protected void ProcessMatch(GameTile<Transform> gameTile) {
		// A cage on the tile absorbs the hit, so the caged cube neither combines nor collects its
		// objective tile.
		if (tryBreakCombinableCage(gameTile)) {
			return;
		}
		Cube cube = GetCubeFromGameTile(gameTile, GameScene.TILE_LAYER_CUBE);
		if (CanCombine(cube) == false) {
			return;
		}
		Combine(gameTile, cube);
	}

	virtual protected bool CanCombine(Cube cube) {
		return cube != null && cube.IsCombining == false;
	}

	/// <summary>
	/// The objective tile under the cube is collected before the cube starts combining.
	/// </summary>
	virtual protected void Combine(GameTile<Transform> gameTile, Cube cube) {
		tryCollectObjectiveTile(gameTile);
		CombineCube(cube);
	}

	virtual protected void CombineCube(Cube cube) {
		cube.Combine(0.5f);
	}

	/// <summary>
	/// Any cage on the top layer stops matching through the tile. A live cage takes an immediate
	/// break, and a dying one simply blocks.
	/// </summary>
	virtual protected bool tryBreakCombinableCage(GameTile<Transform> gameTile) {
		Blocker blocker = GetCubeFromGameTile(gameTile, TILE_LAYER_TOP) as Blocker;
		if (blocker != null) {
			if (blocker.IsCombining == false && blocker.IsDestroyed == false) {
				breakBlocker(blocker, 0f);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only objective tiles with a level above 0 are collected.
	/// </summary>
	virtual protected bool tryCollectObjectiveTile(GameTile<Transform> gameTile) {
		Tile ourTile = GetTileFromObject(gameTile.UserData);
		ObjectiveTile OTile = ourTile as ObjectiveTile;
		if (OTile == null || OTile.Level == 0) {
			return false;
		}
		OTile.Collect();
		return true;
	}


	/// <summary>
	/// Moves falling and sliding cubes, then spawns new ones for empty tiles. The moving state is
	/// captured before the fill, so a frame that started motion still counts as moving.
	/// </summary>
	protected GameFlow.State updateRefillBoardCallback() {
		updateCubesFall(moveTileCallback);
		bool isMoving = isCubesMoving();
		gameBoard.FillBoardWithNewCubes(spawnNewCubesCallback, canHoldCubeInTileCallback, isEmptyTileCallback, isBlockedTileCallback, isPassThroughTileCallback, getTileFeatureCallback);

		if (isMoving || isCubesMoving()) {
			return gameFlow.GetState(Match3Flow.GameState.RefillBoard);
		}
		return gameFlow.GetState(Match3Flow.GameState.ResolveCombination);
	}

	/// <summary>
	/// Runs the fill pass with a callback that only counts the tiles needing new cubes.
	/// </summary>
	private bool isBoardRefillNeeded() {
		spawnNewCubesCount = 0;
		gameBoard.FillBoardWithNewCubes(countSpawnNewCubesCallback, canHoldCubeInTileCallback, isEmptyTileCallback, isBlockedTileCallback, isPassThroughTileCallback, getTileFeatureCallback);
		return spawnNewCubesCount > 0;
	}

	/// <summary>
	/// Runs the fall and slide pass with a callback that counts moves instead of performing them.
	/// </summary>
	private bool isCubesMovementNeeded() {
		tileMoveCount = 0;
		updateCubesFall(countMoveTileCallback);
		return tileMoveCount > 0;
	}

	/// <summary>
	/// Returns the pooled objects of destroyed cubes, and optionally spawns effect fx for
	/// cube-layer removals. Walls that are destroyed are removed too. The result tells the caller
	/// whether any layered object was despawned.
	/// </summary>
	protected bool despawnDestroyedCube(int fx = -1) {
		bool hasSpawnedFx = false;
		foreach (var ourTile in gameBoard.AllTilesByRow()) {
			Tile tile = GetTileFromObject(ourTile.UserData);

			if (tile.IsNormal == false) {
				continue;
			}

			for (int i = 0; i < Tile.TOTAL_TILE_LAYER; ++i) {
				if (tryDespawnDestroyedCube(tile, i)) {
					hasSpawnedFx = true;
					// Only the cube layer spawns the effect, at the tile's position.
					if (i == GameScene.TILE_LAYER_CUBE && fx >= 0) {
						spawnFx(fx, tile.transform.position);
					}
				}
			}
		}
		// Delete-safe enumeration is needed because despawnWall removes the wall from the grid.
		foreach (var wallObject in wallGrid.AllWallObjectsForDelete()) {
			Wall wall = GetWallFromObject(wallObject);
			if (wall.IsDestroyed) {
				despawnWall(wallObject);
			}
		}
		return hasSpawnedFx;
	}

	/// <summary>
	/// Despawns the layer's object only when its Cube reports IsDestroyed, and returns whether it
	/// did.
	/// </summary>
	private bool tryDespawnDestroyedCube(Tile tile, int layer) {
		Transform cubeObject = tile.GetObject(layer);
		if (cubeObject == false) {
			return false;
		}
		Cube cube = GetCubeFromObject(cubeObject);
		if (false == (cube && cube.IsDestroyed)) {
			return false;
		}
		// Blockers are skipped here because breakBlocker already counts them when their level
		// reaches 0.
		if (!LevelCleared()) //Doing this again to make sure we arent adding the cubes more than once.
		{
			if (!(cube is Blocker))
				gameStats.TrackStat(getStatIndex(cube), 1);
		}
		despawnCube(cubeObject, tile, layer);
		return true;
	}

	/// <summary>
	/// Runs falls before slides, and returns true when either pass handled at least one cube.
	/// </summary>
	protected bool updateCubesFall(GameBoard<Transform>.MoveTileDelegate moveTile) {
		int cubeFallCount = gameBoard.CalculateCubesFall(isBlockedTileCallback, hasMovableCubeCallback, isEmptyTileCallback, isPassThroughTileCallback, moveTile, getTileFeatureCallback);
		int cubeSlideCount = gameBoard.CalculateCubesSlide(isBlockedTileCallback, hasMovableCubeCallback, isEmptyTileCallback, isPassThroughTileCallback, moveTile, getTileFeatureCallback);
		return cubeFallCount + cubeSlideCount > 0;
	}

	/// <summary>
	/// Horizontal and vertical runs are searched separately, so an L or T shape reports two runs to
	/// the callback.
	/// </summary>
	protected void checkForCombinations(GameBoard<Transform>.ProcessMatchDelegate processMatch) {
		gameBoard.CalculateHorizontalMatches(getCubeTypeCallback, canHoldCubeInTileCallback, isEmptyTileCallback, isCombinableCallback, processMatch);
		gameBoard.CalculateVerticalMatches(getCubeTypeCallback, canHoldCubeInTileCallback, isEmptyTileCallback, isCombinableCallback, processMatch);
	}

	/// <summary>
	/// The adjusted chances are indexed by cube Type, but the result is a prefab index. With types
	/// {0, 1, 2}, chances {25, 25, 50} and a roll of 60, the roll falls in the range 50–100, so
	/// prefab 2 is returned.
	/// </summary>
	protected int getRandomCubeType() {
		float[] adjustedDropChances = boardAnalyzer.GetAdjustedDropChance();
		float sum = adjustedDropChances.Sum();
		float roll = UnityEngine.Random.Range(0, sum);
		float total = 0;
		for (int i = 0; i < cubeTypes.Length; ++i) {
			int cubeType = cubeTypes[i];
			float fromNumber = total;
			total += adjustedDropChances[cubeType];
			if (fromNumber <= roll && roll < total) {
				return i;
			}
		}
		// If no range contains the roll, the last prefab is returned.
		return cubeTypes.Length - 1;
	}

	/// <summary>
	/// Re-analyzes the board and then lets the analyzer bias drops toward cube types with a collect
	/// target. The bias is based on moves used, moves available and progress toward that target.
	/// </summary>
	virtual protected void adjustDropChances() {
		// Analyze must run first so that AdjustDropChance works on current board counts.
		boardAnalyzer.Analyze(getCubeTypeCallback, canHoldCubeInTileCallback, isEmptyTileCallback, isCombinableCallback);

		// detect cube type that aims less to complete
		for (int i = 0; i < cubePrefabs.Length; ++i) {
			int totalCollect = levelData.collectCubesObjectives[i];
			if (totalCollect == 0) {
				continue;
			}

			int cubeType = cubeTypes[i];
			int collected = gameStats.GetStat(getStatIndex(cubeType));

			DropAISettings setting = null;
			// A named setting is applied only when settings exist and the level names one;
			// otherwise the analyzer adjusts with a null setting.
			if (dropAISettings != null && dropAISettings.Length > 0 && !string.IsNullOrEmpty(levelData.dropAISetting)) {
				setting = dropAISettingsLookup[levelData.dropAISetting];
			}

			boardAnalyzer.AdjustDropChance(cubeType, levelData.movesAvailable, gameStats.MoveUsed, totalCollect, collected, setting);
		}
	}

	/// <summary>
	/// These completion handlers set the cube's idle or landing animation. Spawns and falls bump,
	/// while shuffles, swaps and moves go straight to Idle.
	/// </summary>
	virtual protected void CubeSpawnComplete(Cube cube, bool isHorizontal) {
		cube.ChangeState("Bump");
	}

	virtual protected void CubeFallComplete(Cube cube, bool isHorizontal) {
		cube.ChangeState("Bump");
	}

	virtual protected void CubeShuffleComplete(Cube cube, bool isHorizontal) {
		cube.ChangeState("Idle");
	}

	virtual protected void CubeSwapComplete(Cube cube, bool isHorizontal) {
		cube.ChangeState("Idle");
	}

	virtual protected void CubeMoveComplete(Cube cube, bool isHorizontal) {
		cube.ChangeState("Idle");
	}

	/// <summary>
	/// Starts a 0.25 second countdown, after which updatePickedUpCube switches the dragged cube to
	/// its hold state.
	/// </summary>
	virtual protected void SelectedCubeMoveComplete(Cube cube, bool isHorizontal) {
		holdCubeDelay = 0.25f;
	}

	private void spawnNewCubesCallback(List<GameTile<Transform>> tiles) {
		int i = 0;

		// reverse tiles list so we can spawn from the bottom to top of
		// board properly
		tiles.Reverse();

		// New cubes spawn above the board, one row higher per tile. With the fixed drop height of
		// −1, the first tile's cube starts at y −2, the next at −3, and so on.
		foreach (var tile in tiles) {
			int x = (int) tile.X;
			// The fixed queue for the column wins while it still has entries; after that the drops
			// are weighted random.
			bool isDropQueueValid = cubeDropsQueue != null && cubeDropsQueue[x].Count > 0;
			int cubeType = isDropQueueValid ? cubeDropsQueue[x].Dequeue() : getRandomCubeType();
			// Queued empty or default markers are negative, so they also become random cubes.
			if (cubeType < 0) {
				cubeType = getRandomCubeType();
			}
			i++;
			// Indices past the cube prefabs refer to obstacles, so fixed drops can bring obstacles
			// onto the board.
			Transform prefab = cubeType < cubePrefabs.Length ? cubePrefabs[cubeType] : obstaclePrefabs[cubeType - cubePrefabs.Length];
			spawnCube(prefab, tile, new Vector3(x, getDropHeightForRow(x) - i, 1f));
		}
	}

	/// <summary>
	/// Cubes always occupy the CUBE layer.
	/// </summary>
	private Transform spawnCube(Transform prefab, GameTile<Transform> gameTile, Vector3 spawnPos) {
		return spawnObject(prefab, gameTile, spawnPos, TILE_LAYER_CUBE);
	}

	private Transform spawnCage(Transform prefab, GameTile<Transform> gameTile, Vector3 spawnPos) {
		return spawnObject(prefab, gameTile, spawnPos, TILE_LAYER_TOP);
	}

	/// <summary>
	/// Takes an instance from the pool, sends it falling to its tile, and registers it in the
	/// tile's layer at once. The tile thus counts as occupied before the animation ends.
	/// </summary>
	private Transform spawnObject(Transform prefab, GameTile<Transform> gameTile, Vector3 spawnPos, int tileLayer) {
		int x = (int) gameTile.X;
		int y = (int) gameTile.Y;

		// Depth is the base layer minus 0.01 per row of the start position. A cube at y 4 on layer
		// 1 gets z 0.96.
		spawnPos.z = Mathf.Round(spawnPos.z) - spawnPos.y * 0.01f;

		Transform cubeObject = objectPool.Spawn(prefab, spawnPos, Quaternion.identity);
		Cube cube = GetCubeFromObject(cubeObject);
		cube.Reset();
		cube.ChangeState("Fall");
		cube.Move(x, y, CubeSpawnComplete, FastPlay);

		Tile ourTile = GetTileFromObject(gameTile.UserData);
		ourTile.SetObject(cubeObject, tileLayer);
		return cubeObject;
	}

	/// <summary>
	/// Effects are not tracked by flipBoardCoordinates, so this overload negates y itself to land
	/// in display coordinates. A positive delay queues the spawn and returns null.
	/// </summary>
	virtual protected Transform spawnFx(int prefabIndex, Vector3 spawnPos, float delay = 0.0f) {
		Transform prefab = fxPrefabs[prefabIndex];
		spawnPos.y = -spawnPos.y;
		if (delay <= 0) {
			return Instantiate(prefab, spawnPos, Quaternion.identity) as Transform;
		}
		delaySpawn(prefab, spawnPos, Quaternion.identity, delay);
		return null;
	}
	/// <summary>
	/// Same as the other overload, but the caller chooses the rotation and whether y is flipped.
	/// </summary>
	virtual protected Transform spawnFx(int prefabIndex, Vector3 spawnPos, Quaternion rotation, bool flipY, float delay = 0.0f) {
		Transform prefab = fxPrefabs[prefabIndex];
		if (flipY) {
			spawnPos.y = -spawnPos.y;
		}
		if (delay <= 0) {
			return Instantiate(prefab, spawnPos, rotation) as Transform;
		}
		delaySpawn(prefab, spawnPos, rotation, delay);
		return null;
	}

	/// <summary>
	/// The spawn is queued on spawnDelayManager. onExecuteDelayedSpawnEvent instantiates it when
	/// the delay elapses.
	/// </summary>
	protected void delaySpawn(Transform prefab, Vector3 spawnPos, Quaternion rotation, float delay) {
		var data = new SpawnDelayData() {
			prefab = prefab,
			position = spawnPos,
			rotation = rotation
		};
		spawnDelayManager.AddEvent(delay, SpawnDelayData.EVENT_ID_SPAWN_FX, data);
	}

	/// <summary>
	/// The payload of one delayed effect spawn, consumed by onExecuteDelayedSpawnEvent.
	/// </summary>
	protected class SpawnDelayData {
		public const int EVENT_ID_SPAWN_FX = 1;

		public Transform prefab;
		public Vector3 position;
		public Quaternion rotation;
	}

	/// <summary>
	/// Returns the object to the pool and empties the tile slot. Callers must ensure the object
	/// came from the pool.
	/// </summary>
	virtual protected void despawnCube(Transform cubeObject, Tile tile, int layer) {
		objectPool.Despawn(cubeObject);
		tile.SetObject(null, layer);
	}

	/// <summary>
	/// Resolves the wall's grid side from its object before removing it from the grid and
	/// destroying it.
	/// </summary>
	protected void despawnWall(Transform wallObject) {
		int x1, y1, x2, y2;
		Wall.Dir wallDir = wallGrid.GetWallCoordinate(wallObject, out x1, out y1, out x2, out y2);
		wallGrid.RemoveWall(wallDir, x1, y1);
		Destroy(wallObject.gameObject);
	}

	/// <summary>
	/// Ignores sides without a wall and walls that are already breaking or destroyed.
	/// </summary>
	protected void breakWall(Wall.Dir wallDir, int x, int y) {
		if (wallGrid.HasWall(wallDir, x, y) == false) {
			return;
		}
		Transform wallObject = wallGrid.GetUserData(wallDir, x, y);
		Wall wall = GetWallFromObject(wallObject);
		if (wall.IsBreaking == false && wall.IsDestroyed == false) {
			breakWall(wall);
		}
	}

	virtual protected void breakWall(Wall wall) {
		wall.Break();
	}

	/// <summary>
	/// Tile slots are exchanged at once while the cubes animate to their new tiles at
	/// CubeSwapSpeedMultiplier. The pair is recorded so that an invalid swap can be reverted.
	/// </summary>
	virtual protected void swapCubes(GameTile<Transform> gameTileA, GameTile<Transform> gameTileB) {
		Tile tileA = GetTileFromObject(gameTileA.UserData);
		Tile tileB = GetTileFromObject(gameTileB.UserData);

		Transform objectA = tileA.GetObject(TILE_LAYER_CUBE);
		Transform objectB = tileB.GetObject(TILE_LAYER_CUBE);

		Cube cubeA = GetCubeFromObject(objectA);
		Cube cubeB = GetCubeFromObject(objectB);

		// Both slots are emptied before reassignment so the exchange works even though each tile's
		// object is read first.
		tileA.SetObject(null, TILE_LAYER_CUBE);
		tileB.SetObject(null, TILE_LAYER_CUBE);

		cubeA.ChangeState("Switch");
		cubeB.ChangeState("Switch");

		cubeA.Move((int) gameTileB.X, (int) gameTileB.Y, CubeSwapSpeedMultiplier, CubeSwapComplete, FastPlay);
		cubeB.Move((int) gameTileA.X, (int) gameTileA.Y, CubeSwapSpeedMultiplier, CubeSwapComplete, FastPlay);

		tileA.SetObject(objectB, TILE_LAYER_CUBE);
		tileB.SetObject(objectA, TILE_LAYER_CUBE);

		// This records the swap for revertInvalidMove and marks a pending swap check in
		// updateProcessInputCallback.
		lastSwappedCubes[0] = gameTileA;
		lastSwappedCubes[1] = gameTileB;
	}

	/// <summary>
	/// Detaches and returns the object without despawning it, so the caller takes ownership of
	/// where it goes.
	/// </summary>
	protected Transform removeObjectFromTile(GameTile<Transform> gameTile, int layer) {
		Tile tile = GetTileFromObject(gameTile.UserData);
		Transform go = tile.GetObject(layer);
		tile.SetObject(null, layer);
		return go;
	}

	/// <summary>
	/// Selection succeeds only for a plain cube with no Blocker in its cube layer and no cage above
	/// it. On failure pickedGameTile is cleared.
	/// </summary>
	protected Cube trySelectCube(int x, int y) {
		pickedGameTile = gameBoard[x, y];
		Cube cube = GetCubeFromGameTile(pickedGameTile, TILE_LAYER_CUBE);
		Blocker blocker = GetCubeFromGameTile(pickedGameTile, TILE_LAYER_TOP) as Blocker;
		if (cube != null && !(cube is Blocker) && blocker == null) {
			return cube;
		}
		pickedGameTile = null;
		return null;
	}

	/// <summary>
	/// Places an already detached cube into the destination slot and animates it there. When
	/// forced, an ongoing move is finished first.
	/// </summary>
	private void moveSelectedCube(Transform movingCubeObj, GameTile<Transform> toGameTile, int toLayer, bool forceMove, float speedMultiplier) {
		Tile toTile = GetTileFromObject(toGameTile.UserData);
		toTile.SetObject(movingCubeObj, toLayer);

		Cube movingCube = GetCubeFromObject(movingCubeObj);
		// EndMove lets a new drag step start from the end of the current move instead of fighting
		// it.
		if (movingCube.IsMoving && forceMove) {
			movingCube.EndMove();
		}
		movingCube.ChangeState("Move");
		movingCube.Move((int) toGameTile.X, (int) toGameTile.Y, speedMultiplier, SelectedCubeMoveComplete, FastPlay);
	}

	/// <summary>
	/// Moves the object between tile slots at once and then animates it to the destination tile.
	/// </summary>
	private void moveCube(GameTile<Transform> fromGameTile, GameTile<Transform> toGameTile,
					int fromLayer, int toLayer, bool forceMove, float speedMultiplier) {
		Tile fromTile = GetTileFromObject(fromGameTile.UserData);
		Tile toTile = GetTileFromObject(toGameTile.UserData);

		Transform go = fromTile.GetObject(fromLayer);
		toTile.SetObject(go, toLayer);
		fromTile.SetObject(null, fromLayer);

		Cube cube = GetCubeFromObject(go);
		if (cube.IsMoving && forceMove) {
			cube.EndMove();
		}
		cube.ChangeState("Move");
		cube.Move((int) toGameTile.X, (int) toGameTile.Y, speedMultiplier, CubeMoveComplete, FastPlay);
	}

	/// <summary>
	/// Sets the object's z to its layer index plus the offset, replacing the per-row depth applied
	/// at spawn.
	/// </summary>
	protected void offsetZOrder(GameTile<Transform> gameTile, int layer, float offset) {
		Tile tile = GetTileFromObject(gameTile.UserData);
		Transform go = tile.GetObject(layer);
		Vector3 pos = go.position;
		pos.z = layer + offset;
		go.position = pos;
	}

	/// <summary>
	/// Every column uses the same drop height, just above the top row.
	/// </summary>
	private float getDropHeightForRow(int x) {
		return -1f;
	}

	/// <summary>
	/// Tiles that are blocked or blank can never hold a cube.
	/// </summary>
	protected bool canHoldCubeInTileCallback(GameTile<Transform> gameTile) {
		Tile tile = GetTileFromObject(gameTile.UserData);
		return !tile.IsBlocked && !tile.IsBlank;
	}

	/// <summary>
	/// Empty means able to hold a cube and nothing in the cube layer yet.
	/// </summary>
	private bool isEmptyTileCallback(GameTile<Transform> tile) {
		if (!canHoldCubeInTileCallback(tile)) {
			return false;
		}
		return GetTileFromObject(tile.UserData).IsEmpty(TILE_LAYER_CUBE);
	}

	/// <summary>
	/// A tile blocks falling when the tile itself is blocked, when its cube-layer obstacle is
	/// stationary, or when a cage holds a cube in place.
	/// </summary>
	private bool isBlockedTileCallback(GameTile<Transform> tile) {
		if (GetTileFromObject(tile.UserData).IsBlocked) {
			return true;
		}

		Cube cube = GetCubeFromGameTile(tile, TILE_LAYER_CUBE);
		if (cube is Blocker) {
			Blocker blocker = (Blocker) cube;
			return blocker.IsStationary;
		}

		Blocker cage = GetCubeFromGameTile(tile, TILE_LAYER_TOP) as Blocker;
		// A cage on an empty tile does not block, so cubes can fall into caged empty cells.
		return cage != null && cube != null;
	}

	/// <summary>
	/// Blank tiles let falling cubes pass through them.
	/// </summary>
	private bool isPassThroughTileCallback(GameTile<Transform> gameTile) {
		Tile tile = GetTileFromObject(gameTile.UserData);
		return tile.IsBlank;
	}

	/// <summary>
	/// A cube can move when its tile can hold cubes, it is not a stationary obstacle, and no cage
	/// covers it.
	/// </summary>
	protected bool hasMovableCubeCallback(GameTile<Transform> tile) {
		if (!canHoldCubeInTileCallback(tile)) {
			return false;
		}
		Cube cube = GetCubeFromGameTile(tile, TILE_LAYER_CUBE);
		bool stationaryCube = false;
		if (cube is Blocker) {
			Blocker blocker = (Blocker) cube;
			stationaryCube = blocker.IsStationary;
		}
		Blocker cage = GetCubeFromGameTile(tile, TILE_LAYER_TOP) as Blocker;
		return cube != null && !stationaryCube && cage == null;
	}

	/// <summary>
	/// A tile can take part in a match when its cube layer holds no Blocker and any cage is
	/// combinable. An empty cube layer also passes this check.
	/// </summary>
	virtual protected bool isCombinableCallback(GameTile<Transform> tile) {
		if (!canHoldCubeInTileCallback(tile)) {
			return false;
		}

		Cube cube = GetCubeFromGameTile(tile, TILE_LAYER_CUBE);
		Blocker cage = GetCubeFromGameTile(tile, TILE_LAYER_TOP) as Blocker;
		// A null cube is not a Blocker, so empty tiles pass here and rely on the match search to
		// skip them.
		return !(cube is Blocker) && (cage == null || cage.IsCombinable);
	}

	/// <summary>
	/// This assumes a cube is present; the callers only ask about tiles the board already knows to
	/// hold one.
	/// </summary>
	private int getCubeTypeCallback(GameTile<Transform> tile) {
		Cube cube = GetCubeFromGameTile(tile, TILE_LAYER_CUBE);
		return cube.Type;
	}

	/// <summary>
	/// Moves one cube to its tile's precomputed target, or warps it through a portal. It returns
	/// false when the cube is still moving, or when the portal exit is occupied, so the board can
	/// try again later.
	/// </summary>
	private bool moveTileCallback(GameTile<Transform> gameTile, bool portalWarp) {
		Tile tile = GetTileFromObject(gameTile.UserData);
		Transform objectTransform = tile.GetObject(TILE_LAYER_CUBE);
		Cube cube = GetCubeFromObject(objectTransform);

		// A cube still animating is left alone so that it never gets two targets at once.
		if (cube.IsMoving) {
			return false;
		}

		// When warping, the cube goes to the exit tile only if that tile's cube slot is free.
		if (portalWarp) {
			GameTile<Transform> exitPortalGameTile = checkPortalWarp(gameTile);
			if (exitPortalGameTile == null) {
				return false;
			}
			WarpCubeThroughPortal(gameTile, exitPortalGameTile);
			return true;
		}

		int x = (int) gameTile.TargetX;
		int y = (int) gameTile.TargetY;
		// A change in X means a diagonal slide, animated at double speed. A straight fall uses the
		// normal speed.
		if (gameTile.X != gameTile.TargetX) {
			cube.ChangeState("Slide");
			cube.Move(x, y, 2f, CubeFallComplete, FastPlay);
		}
		else {
			cube.ChangeState("Fall");
			cube.Move(x, y, CubeFallComplete, FastPlay);
		}
		// Slot ownership moves to the target tile at once, so later checks in the same pass see
		// the destination as filled.
		Tile targetTile = GetTileFromObject(gameBoard[x, y].UserData);
		tile.SetObject(null, TILE_LAYER_CUBE);
		targetTile.SetObject(objectTransform, TILE_LAYER_CUBE);
		return true;
	}

	/// <summary>
	/// Finds the first portal in row order whose exit id equals the entry portal's entry id.
	/// </summary>
	protected GameTile<Transform> getPortalExitTile(Portal entryPortal) {
		foreach (var gameTile in gameBoard.AllTilesByRow()) {
			Portal portal = GetCubeFromGameTile(gameTile, TILE_LAYER_LOWER) as Portal;
			if (portal != null && portal.HasExit && portal.exitId == entryPortal.entryId) {
				return gameTile;
			}
		}
		return null;
	}
	/// <summary>
	/// Returns the exit tile only when its cube slot is empty; otherwise it returns null and the
	/// cube waits.
	/// </summary>
	private GameTile<Transform> checkPortalWarp(GameTile<Transform> gameTile) {
		Portal entryPortal = GetCubeFromGameTile(gameTile, TILE_LAYER_LOWER) as Portal;
		GameTile<Transform> exitPortalGameTile = getPortalExitTile(entryPortal);
		Tile exitTile = GetTileFromObject(exitPortalGameTile.UserData);
		if (exitTile.IsEmpty(TILE_LAYER_CUBE)) {
			return exitPortalGameTile;
		}
		return null;
	}

	/// <summary>
	/// Retargets the tile to the exit and moves the cube there at five times speed with no
	/// completion handler, transferring slot ownership at once.
	/// </summary>
	virtual protected void WarpCubeThroughPortal(GameTile<Transform> gameTile, GameTile<Transform> exitTile) {
		gameTile.SetTarget(exitTile.TargetX, exitTile.TargetY);
		int x = (int) exitTile.TargetX;
		int y = (int) exitTile.TargetY;
		Tile tile;
		Cube cube = GetCubeFromGameTile(gameTile, TILE_LAYER_CUBE, out tile);
		cube.Move(x, y, 5f, null, FastPlay);

		Transform objectTransform = tile.GetObject(TILE_LAYER_CUBE);
		tile.SetObject(null, TILE_LAYER_CUBE);

		Tile exitCubeTile = GetTileFromObject(exitTile.UserData);
		exitCubeTile.SetObject(objectTransform, TILE_LAYER_CUBE);
	}

	/// <summary>
	/// Runs shorter than three are ignored. Longer ones are recorded as combinations and counted in
	/// gameStats.
	/// </summary>
	private void processMatchCallback(GameTile<Transform> startTile, int matchCount, int xDir, int yDir) {
		if (matchCount < 3) {
			return;
		}
		combinationManager.AddCombination(startTile, matchCount, xDir, yDir, getCubeTypeCallback);
		gameStats.TrackCombination();
		
	}

	/// <summary>
	/// Counts qualifying runs without changing the board; used to validate swaps and shuffles.
	/// </summary>
	protected void countMatchCallback(GameTile<Transform> startTile, int matchCount, int xDir, int yDir) {
		if (matchCount < 3) {
			return;
		}
		combinationsCount++;
	}

	/// <summary>
	/// Breaks up a starting match by replacing one random cube of the run with a random new cube at
	/// the same position.
	/// </summary>
	private void removeMatchCallback(GameTile<Transform> startTile, int matchCount, int xDir, int yDir) {
		if (matchCount < 3) {
			return;
		}
		combinationsCount++;

		// The offset walks along the run's direction. For example, a horizontal run of 4 from (2,
		// 5) with offset 3 hits (5, 5).
		int offset = UnityEngine.Random.Range(0, matchCount);
		int x = (int) startTile.X + xDir * offset;
		int y = (int) startTile.Y + yDir * offset;
		GameTile<Transform> gameTile = gameBoard[x, y];
		Tile tile = GetTileFromObject(gameTile.UserData);

		Transform cubeObject = tile.GetObject(TILE_LAYER_CUBE);
		Vector3 pos = cubeObject.position;
		Cube cube = GetCubeFromObject(cubeObject);
		cube.Kill();

		despawnCube(cubeObject, tile, TILE_LAYER_CUBE);

		// The replacement can form another match, which the next pass in setupStartingCubes
		// catches.
		spawnCube(cubePrefabs[getRandomCubeType()], gameTile, pos);
	}

	/// <summary>
	/// Counts tiles that would move. A portal move counts only when its exit is free.
	/// </summary>
	protected bool countMoveTileCallback(GameTile<Transform> gameTile, bool portalWarp) {
		if (portalWarp) {
			if (checkPortalWarp(gameTile) == null) {
				return false;
			}
		}
		tileMoveCount++;
		return true;
	}

	/// <summary>
	/// Adds the number of tiles the fill pass would spawn into.
	/// </summary>
	protected void countSpawnNewCubesCallback(List<GameTile<Transform>> tiles) {
		spawnNewCubesCount += tiles.Count;
	}

	/// <summary>
	/// Packs the tile's cage, portal entry and exit, and wall sides into one flags value.
	/// Non-normal tiles report None.
	/// </summary>
	private TileFeature getTileFeatureCallback(GameTile<Transform> gameTile) {
		TileFeature feature = TileFeature.None;

		Tile tile = GetTileFromObject(gameTile.UserData);
		if (!tile.IsNormal) {
			return feature;
		}
		Transform go = tile.GetObject(TILE_LAYER_TOP);
		if (go) {
			feature |= TileFeature.Cage;
		}
		go = tile.GetObject(TILE_LAYER_LOWER);
		if (go) {
			Portal portal = GetCubeFromObject(go) as Portal;

			if (portal && portal.HasEntry) {
				feature |= TileFeature.PortalIn;
			}

			if (portal && portal.HasExit) {
				feature |= TileFeature.PortalOut;
			}
		}
		//adding wall feature
		int x = (int) gameTile.X;
		int y = (int) gameTile.Y;
		if (wallGrid.HasWall(Wall.Dir.Left, x, y)) {
			feature |= TileFeature.WallLeft;
		}
		if (wallGrid.HasWall(Wall.Dir.Right, x, y)) {
			feature |= TileFeature.WallRight;
		}
		if (wallGrid.HasWall(Wall.Dir.Top, x, y)) {
			feature |= TileFeature.WallTop;
		}
		if (wallGrid.HasWall(Wall.Dir.Bottom, x, y)) {
			feature |= TileFeature.WallBottom;
		}
		return feature;
	}

	/// <summary>
	/// Rounds the input to the nearest tile and negates y, turning display coordinates into board
	/// row and column.
	/// </summary>
	protected Vector2 getInputPosition() {
		Vector2 input = M3InputManager.GetInstance().GetInputPosition();
		return new Vector2(Mathf.Round(input.x), -Mathf.Round(input.y));
	}

	/// <summary>
	/// These thin wrappers read the press, release and hold state from the shared M3InputManager.
	/// </summary>
	bool getInputPressed() {
		return M3InputManager.GetInstance().GetInputPressed();
	}
	bool getInputReleased() {
		return M3InputManager.GetInstance().GetInputReleased();
	}

	bool getInputHold() {
		return M3InputManager.GetInstance().GetInputHold();
	}

	/// <summary>
	/// DragSwap uses pick and drop animations, while the other styles use select and idle.
	/// </summary>
	virtual protected void OnCubeSelected(Cube cube) {
		cube.ChangeState(playStyle == GameScene.PlayStyle.DragSwap ? "Pick" : "Select");
	}

	virtual protected void OnCubeDeselected(Cube cube) {
		cube.ChangeState(playStyle == GameScene.PlayStyle.DragSwap ? "Drop" : "Idle");
	}

	virtual protected GameFlow.State updateWaitForUserInputCallback() {
		// After a shuffle starts, the flow stays here until shuffled cubes stop, then resolves any
		// matches the shuffle made.
		if (shufflingCubes != null) {
			if (isCubesShuffling()) {
				return gameFlow.GetState(Match3Flow.GameState.WaitForUserInput);
			}
			shufflingCubes = null;
			return gameFlow.GetState(Match3Flow.GameState.ResolveCombination);
		}

		// Drop tuning runs every idle frame, but only when moves are limited.
		if (!UnlimitedMoves)
		{
			adjustDropChances();
		}

		bool isHold = getInputHold();
		bool isPressed = getInputPressed();
		bool isReleased = getInputReleased();

		// When no swap exists, the next press shuffles instead of selecting, and the flow stays
		// idle.
		if (noMoreMoves && shouldShuffleBoard()) {
			shuffleBoard();
			noMoreMoves = false;
			return gameFlow.GetState(Match3Flow.GameState.WaitForUserInput);
		}
		// Holding on a tile selected by an earlier press moves the flow into ProcessInput.
		if (isHold && pickedGameTile != null) {
			return gameFlow.GetState(Match3Flow.GameState.ProcessInput);
		}
		// A press outside the board clears the selection. Inside the board it records the swipe
		// origin and tries to select the tile.
		if (isPressed) {
			Vector2 pos = getInputPosition();
			int x = (int) pos.x;
			int y = (int) pos.y;
			pickedGameTile = null;
			if (gameBoard.IsPositionValid(x, y)) {
				resetStartSwipePosition();
				trySelectCube(x, y);
			}
		}
		if (isReleased) {
			pickedGameTile = null;
		}
		// When the countdown has gone below zero, hints play and the countdown restarts; otherwise
		// it counts down by this frame's time.
		if (moveHintDelay < 0) {
			showHint();
		}
		else {
			moveHintDelay -= M3Time.deltaTime;
		}
		return gameFlow.GetState(Match3Flow.GameState.WaitForUserInput);
	}

	/// <summary>
	/// By default any press triggers the shuffle; derived scenes can demand something else.
	/// </summary>
	virtual protected bool shouldShuffleBoard() {
		return getInputPressed();
	}

	//
	// linked mode processing
	//

	private void matchByLinkProcessInputTransitionCallback(GameFlow.State fromState) {
		// Entering from idle starts the chain with the picked tile. Later re-entries do not add it
		// again.
		if (fromState.Id == (int) Match3Flow.GameState.WaitForUserInput) {
			linkedGameTiles.Add(pickedGameTile);
			OnCubeSelected(GetCubeFromGameTile(pickedGameTile, TILE_LAYER_CUBE));
		}
	}

	/// <summary>
	/// Holds the ordered chain of tiles in DragLink mode. The first tile fixes the cube type every
	/// later tile must share.
	/// </summary>
	private List<GameTile<Transform>> linkedGameTiles;

	/// <summary>
	/// While held, the chain grows by one neighbour of its last tile under the pointer when that
	/// tile holds a plain cube of the first cube's type. Releasing finishes the chain.
	/// </summary>
	private GameFlow.State matchByLinkUpdateProcessInputCallback() {
		bool isHold = getInputHold();

		// Releasing ends the chain whatever its length; finishLinkingCubes decides whether it
		// counts.
		if (isHold == false) {
			return finishLinkingCubes();
		}

		Vector2 pos = getInputPosition();
		int x = (int) pos.x;
		int y = (int) pos.y;

		GameTile<Transform> firstGameTile = linkedGameTiles.First();

		Cube firstCube = GetCubeFromGameTile(firstGameTile, TILE_LAYER_CUBE);

		GameTile<Transform> lastGameTile = linkedGameTiles.Last();
		// Only a neighbour of the chain's last tile that matches the input tile is considered.
		foreach (var gameTile in gameBoard.SurroundingTiles((int) lastGameTile.X, (int) lastGameTile.Y)) {
			if (gameTile.X != x || gameTile.Y != y) {
				continue;
			}

			Tile tile = GetTileFromObject(gameTile.UserData);
			if (tile.IsNormal == false) {
				continue;
			}

			// A tile under a cage that cannot be matched through cannot be linked.
			Transform cage = tile.GetObject(TILE_LAYER_TOP);
			if (cage) {
				Blocker cubeCage = GetCubeFromObject(cage) as Blocker;
				if (cubeCage && !cubeCage.IsCombinable) {
					continue;
				}
			}

			Transform cubeObject = tile.GetObject(TILE_LAYER_CUBE);
			if (cubeObject == false) {
				continue;
			}

			Cube cube = GetCubeFromObject(cubeObject);
			if (cube is Blocker) {
				continue;
			}

			if (cube.Type != firstCube.Type) {
				continue;
			}

			// Moving back onto the previous tile undoes the last link. For a chain A, B, C,
			// returning to B removes C and deselects it.
			if (linkedGameTiles.Contains(gameTile)) {
				if (linkedGameTiles.Count > 1) {
					int lastIndex = linkedGameTiles.Count;
					int index1 = lastIndex - 1;
					int index2 = lastIndex - 2;

					// Only the tile just before the last one triggers backtracking; revisiting
					// older tiles does nothing.
					if (gameTile == linkedGameTiles.ElementAt(index2)) {
						Cube lastCube = GetCubeFromGameTile(linkedGameTiles[index1], TILE_LAYER_CUBE);
						linkedGameTiles.RemoveAt(index1);
						OnCubeDeselected(lastCube);
					}
				}
			}
			else {
				// A new tile is appended and the loop stops, so at most one tile joins per frame.
				linkedGameTiles.Add(gameTile);
				OnCubeSelected(cube);
				break;
			}
		}
		return gameFlow.GetState(Match3Flow.GameState.ProcessInput);
	}

	virtual protected GameFlow.State finishLinkingCubes() {
		// A chain of fewer than three tiles is cancelled: every cube is deselected and the flow
		// returns to idle.
		if (linkedGameTiles.Count < 3) {
			foreach (var gameTile in linkedGameTiles) {
				Cube cube = GetCubeFromGameTile(gameTile, TILE_LAYER_CUBE);
				OnCubeDeselected(cube);
			}
			linkedGameTiles.Clear();
			return gameFlow.GetState(Match3Flow.GameState.WaitForUserInput);
		}

		// The whole chain is processed as one match, so walls between linked tiles break and cages
		// on them take hits.
		ProcessMatch(linkedGameTiles);
		linkedGameTiles.Clear();

		// Runs at once so that obstacles next to freshly combined cubes are hit before resolution
		// starts.
		breakBlockerByCombineRadius();

		return gameFlow.GetState(Match3Flow.GameState.ResolveCombination);
	}

	//
	// drag mode processing
	//
	private void matchByDragProcessInputTransitionCallback(GameFlow.State fromState) {
		// Entering from idle starts the drag at the picked tile. The hold animation is not armed
		// until the first step completes.
		if (fromState.Id == (int) Match3Flow.GameState.WaitForUserInput) {
			startDragTile = pickedGameTile;

			holdCubeDelay = 0;
			pickedUpCube = GetCubeFromGameTile(pickedGameTile, TILE_LAYER_CUBE);
			OnCubeSelected(pickedUpCube);
		}
	}

	/// <summary>
	/// The drag keeps the tile currently holding the dragged cube here, which is updated after
	/// every step.
	/// </summary>
	private GameTile<Transform> startDragTile;
	/// <summary>
	/// Seconds left before the dragged cube switches to its hold state. Values at or below zero
	/// mean no countdown is active.
	/// </summary>
	private float holdCubeDelay;
	private Cube pickedUpCube;

	/// <summary>
	/// The path finder keeps the board reference, so it is rebuilt whenever the board is recreated.
	/// </summary>
	private void initPathFindingData() {
		pathFinder = new PathFinder(gameBoard);
	}

	/// <summary>
	/// Counts down the delay armed by SelectedCubeMoveComplete and triggers the hold animation
	/// exactly once when it runs out.
	/// </summary>
	private void updatePickedUpCube() {
		if (holdCubeDelay <= 0f) {
			return;
		}
		holdCubeDelay -= Time.deltaTime;
		if (holdCubeDelay <= 0f) {
			pickedUpCube.ChangeState("Hold");
		}
	}

	/// <summary>
	/// While held, each new tile under the pointer pulls the dragged cube there along a found path,
	/// shifting every cube on the path back one step. Releasing ends the drag once cubes stop.
	/// </summary>
	private GameFlow.State matchByDragUpdateProcessInputCallback() {
		bool isHold = getInputHold();

		// Releasing only finishes after movement stops, so the last step lands before resolution.
		if (isHold == false && isCubesMoving() == false) {
			return finishedDraggingCube();
		}
		updatePickedUpCube();

		Vector2 pos = getInputPosition();
		int x = (int) pos.x;
		int y = (int) pos.y;

		int fromX = (int) startDragTile.X;
		int fromY = (int) startDragTile.Y;

		// The pointer must be on a new tile whose cube trySelectCube accepts. That call also
		// updates pickedGameTile.
		if ((fromX == x && fromY == y) ||
			false == (gameBoard.IsPositionValid(x, y) && trySelectCube(x, y))) {
			return gameFlow.GetState(Match3Flow.GameState.ProcessInput);
		}

		// A missing path or one longer than MAX_PATH_FIND_DISTANCE tiles leaves the cube where it
		// is.
		LinkedList<PathFinder.PathTile> path = pathFinder.Search(fromX, fromY, x, y);
		if (path == null || path.Count > GameScene.MAX_PATH_FIND_DISTANCE) {
			return gameFlow.GetState(Match3Flow.GameState.ProcessInput);
		}
		GameTile<Transform> prevTile = null;
		Transform movingCubeObj = null;
		// For a path A, B, C starting at the dragged cube's tile A, the cube is detached from A.
		// B's cube then moves to A and C's cube to B, and the dragged cube lands on C.
		foreach (PathFinder.PathTile p in path) {
			if (prevTile == null) {
				movingCubeObj = removeObjectFromTile(p.gameTile, TILE_LAYER_CUBE);
			}
			else {
				moveCube(p.gameTile, prevTile, TILE_LAYER_CUBE, TILE_LAYER_CUBE, true, 4f);
			}
			prevTile = p.gameTile;
		}
		// prevTile now holds the last path tile, which receives the detached cube.
		moveSelectedCube(movingCubeObj, prevTile, TILE_LAYER_CUBE, true, 4f);

		// The next step measures from the cube's new tile.
		startDragTile = prevTile;
		return gameFlow.GetState(Match3Flow.GameState.ProcessInput);
	}

	/// <summary>
	/// Deselects the dragged cube and goes straight to resolution, where any matches the drag made
	/// are found.
	/// </summary>
	private GameFlow.State finishedDraggingCube() {

		OnCubeDeselected(GetCubeFromGameTile(startDragTile, TILE_LAYER_CUBE));

		return gameFlow.GetState(Match3Flow.GameState.ResolveCombination);
	}

	//
	// standard mode processing
	//

	private void processInputTransitionCallback(GameFlow.State fromState) {
		// Entering from idle plays the selection animation on the picked cube.
		if (fromState.Id == (int) Match3Flow.GameState.WaitForUserInput) {
			OnCubeSelected(GetCubeFromGameTile(pickedGameTile, TILE_LAYER_CUBE));
		}
	}

	/// <summary>
	/// Turns the drag since the swipe origin into a one-tile direction along the dominant axis, or
	/// zero when the drag is short or exactly diagonal. For example, a delta of (45, 10) with
	/// threshold 30 gives (1, 0).
	/// </summary>
	protected Vector2 postProcessInputPosForSwipeBehaviour() {
		// the smart swipe feature will pick the dominant direction
		if (SmartSwipe) {
			Vector2 input = M3InputManager.GetInstance().GetScreenInputPosition();
			Vector2 delta = input - swipeStartPoint;

			int inputX = 0;
			int inputY = 0;

			// Screen y grows upward while board rows grow downward, hence the negated sign for
			// vertical swipes.
			if (Mathf.Abs(delta.x) > SWIPE_THRESHOLD && Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) {
				inputX = Math.Sign(delta.x);
			}
			else if (Mathf.Abs(delta.y) > SWIPE_THRESHOLD && Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) {
				inputY = Math.Sign(-delta.y);
			}
			else {
				return Vector2.zero;
			}
			return new Vector2(inputX, inputY);
		}
		return Vector2.zero;
	}

	/// <summary>
	/// Records the screen position of the current press as the origin for SmartSwipe deltas.
	/// </summary>
	protected void resetStartSwipePosition() {
		swipeStartPoint = M3InputManager.GetInstance().GetScreenInputPosition();
	}

	/// <summary>
	/// The board is free only when nothing moves, shuffles or combines, no restart is pending, and
	/// a swap exists.
	/// </summary>
	virtual public bool CanMove()
	{
		return !isCubesMoving() && !isCubesShuffling() && !isCubesCombining() && !restarting && !noMoreMoves;
	}


	/// <summary>
	/// A single objective's progress: required and collected counts plus a display name.
	/// </summary>
	public struct ObjectiveData {
		public int iRequired;
		public int iCollected;
		public string sName;
	}
	/// <summary>
	/// Lists every objective with a positive target: cube collection, obstacle breaking, objective
	/// tiles and score. Objectives with no target are left out of the list.
	/// </summary>
	virtual public void FillObjectivesStats(List<ObjectiveData> Objectives) {
		for (int i = 0; i < cubePrefabs.Length; ++i) {
			int CubeType = cubeTypes[i];
			int current = gameStats.GetStat(getStatIndex(CubeType));
			int target = levelData.collectCubesObjectives[i];
			if (target > 0) {
				ObjectiveData data;
				data.iCollected = current;
				data.iRequired = target;
				data.sName = cubePrefabs[i].name + " collected";

				Objectives.Add(data);
			}
		}

		for (int i = 0; i < obstaclePrefabs.Length; ++i) {
			Blocker blocker = GetCubeFromObject(obstaclePrefabs[i]) as Blocker;
			int current = gameStats.GetStat(getStatIndex(blocker));
			int target = levelData.breakObstaclesObjectives[i];
			if (target > 0) {
				ObjectiveData data;
				data.iCollected = current;
				data.iRequired = target;
				data.sName = obstaclePrefabs[i].name + " collected";

				Objectives.Add(data);
			}
		}
		{
			// The tile target is the number of objective tiles on the board rather than
			// levelData.collectObjectiveTile, so here every objective tile must be cleared.
			int target = totalObjectiveTiles();
			int current = totalObjectiveTiles() - remainingObjectiveTiles();
			if (target > 0) {
				ObjectiveData data;
				data.iCollected = current;
				data.iRequired = target;
				data.sName = "Tiles collected";

				Objectives.Add(data);
			}
		}
		{
			// Score appears only when the level sets a positive score objective.
			int target = levelData.scoreObjective;
			int current = CalculateScore();
			if (target > 0) {
				ObjectiveData data;
				data.iCollected = current;
				data.iRequired = target;
				data.sName = "Score collected";

				Objectives.Add(data);
			}
		}
	}

	/// <summary>
	/// Used by the virtual player to apply a swap without input. It selects the source, swaps it
	/// with the matching adjacent tile if the swap is valid, and forces the flow into RefillBoard.
	/// When no neighbour qualifies it returns to WaitForUserInput and reports false.
	/// </summary>
	public virtual bool EmulatePlayerMove(IGameTile SwapFrom, IGameTile SwapTo)
	{
		GameTile<Transform> fromTile = SwapFrom as GameTile<Transform>;
		GameTile<Transform> toTile = SwapTo as GameTile<Transform>;

		bool foundSwap = false;
		
		// Selection also sets pickedGameTile, which the deselection below relies on.
		trySelectCube((int)SwapFrom.X, (int)SwapFrom.Y);

		int targetX = (int)SwapTo.X;
		int targetY = (int)SwapTo.Y;

		// When shouldSwipe declines, no swap happens but the flow still moves to RefillBoard and
		// reports true.
		if (shouldSwipe(targetX, targetY))
		{
			foreach (var gameTile in gameBoard.AdjacentTiles((int)SwapFrom.X, (int)SwapFrom.Y))
			{
				if (false == isSwapValid(targetX, targetY, fromTile, gameTile))
				{
					continue;
				}
				OnCubeDeselected(GetCubeFromGameTile(pickedGameTile, TILE_LAYER_CUBE));
				foundSwap = true;
				swapCubes(fromTile, gameTile);
				break;
			}
			if (!foundSwap)
			{
				gameFlow.ChangeToState((int)Match3Flow.GameState.WaitForUserInput);
				return false;
			}
		}
		gameFlow.ChangeToState((int)Match3Flow.GameState.RefillBoard);
		return true;
	}

	/// <summary>
	/// Standard swap input. While holding, it swaps the picked cube with the neighbour under the
	/// pointer or in the SmartSwipe direction. Once the swap animation stops, it resolves the swap
	/// when a match exists, and reverts it otherwise unless invalid moves are allowed.
	/// </summary>
	virtual protected GameFlow.State updateProcessInputCallback() {
		bool isHold = getInputHold();
		bool isPressed = getInputPressed();
		bool isReleased = getInputReleased();

		bool isMoving = isCubesMoving();

		// During a revert the flow waits for the cubes to settle, then returns to idle.
		if (invalidMove) {
			if (isMoving) {
				return gameFlow.GetState(Match3Flow.GameState.ProcessInput);
			}
			invalidMove = false;
			return gameFlow.GetState(Match3Flow.GameState.WaitForUserInput);
		}

		// look for combination if necessary
		if (SmartSwipe || !isHold || isReleased) {
			// A swap is judged only after both cubes finish moving. Without SmartSwipe this waits
			// until the hold ends.
			if (!isMoving && lastSwappedCubes[0] != null) {
				combinationsCount = 0;
				checkForCombinations(countMatchCallback);

				// AllowInvalidMove sends any swap to resolution, even one that makes no match.
				if (AllowInvalidMove || combinationsCount > 0) {
					return gameFlow.GetState(Match3Flow.GameState.ResolveCombination);
				}
				else {
					// The swap back is started and the flag makes the next frames wait for it.
					invalidMove = true;
					revertInvalidMove();
					return gameFlow.GetState(Match3Flow.GameState.ProcessInput);
				}
			}
		}

		// A new swap is attempted only while holding, with cubes still and no swap pending.
		if (!isMoving && isHold && lastSwappedCubes[0] == null) {
			Vector2 pos = getInputPosition();
			int x = (int) pos.x;
			int y = (int) pos.y;
			bool foundMatch = false;
			// A fresh press restarts the SmartSwipe origin.
			if (isPressed) {
				resetStartSwipePosition();
			}

			// if we use smart swipe mode, we will not use the input position
			// but process the delta of input position against the start point
			Vector2 input = postProcessInputPosForSwipeBehaviour();
			// A SmartSwipe direction replaces the pointer tile with the neighbour one step from
			// the picked tile.
			if (input != Vector2.zero) {
				x = (int) (pickedGameTile.X + input.x);
				y = (int) (pickedGameTile.Y + input.y);
			}

			if (shouldSwipe(x, y)) {
				foreach (var gameTile in gameBoard.AdjacentTiles((int) pickedGameTile.X, (int) pickedGameTile.Y)) {
					if (false == isSwapValid(x, y, pickedGameTile, gameTile)) {
						continue;
					}
					foundMatch = true;
					OnCubeDeselected(GetCubeFromGameTile(pickedGameTile, TILE_LAYER_CUBE));
					swapCubes(pickedGameTile, gameTile);
					break;
				}
				// If a fresh press finds no valid neighbour, the selection is dropped and the flow
				// goes back to idle.
				if (!foundMatch && isPressed) {
					return gameFlow.GetState(Match3Flow.GameState.WaitForUserInput);
				}
			}
		}

		return gameFlow.GetState(Match3Flow.GameState.ProcessInput);
	}

	/// <summary>
	/// Always allows the swipe here; derived scenes can veto particular targets.
	/// </summary>
	virtual protected bool shouldSwipe(int x, int y) {
		return true;
	}

	/// <summary>
	/// The candidate must hold a cube and sit exactly at the input tile. It also needs a normal
	/// tile, no obstacle cube, no cage, and no wall between it and the selected tile.
	/// </summary>
	virtual protected bool isSwapValid(int inputX, int inputY, GameTile<Transform> selectedTile, GameTile<Transform> swapTile) {
		if (GetCubeFromGameTile(swapTile, GameScene.TILE_LAYER_CUBE) == null) {
			return false;
		}
		// Because candidates come from AdjacentTiles, this equality check also makes the input
		// tile a neighbour.
		if (swapTile.X != inputX || swapTile.Y != inputY) {
			return false;
		}
		if (!GetTileFromObject(swapTile.UserData).IsNormal) {
			return false;
		}
		Cube cube = GetCubeFromGameTile(swapTile, GameScene.TILE_LAYER_CUBE);
		if (cube is Blocker) {
			return false;
		}
		Cube cage = GetCubeFromGameTile(swapTile, GameScene.TILE_LAYER_TOP);
		if (cage is Blocker) {
			return false;
		}
		// A wall on the shared side blocks the swap even when both cubes are free.
		if (WallGrid.GetWallInBetween((int)selectedTile.X, (int)selectedTile.Y, (int)swapTile.X, (int)swapTile.Y) != Wall.Dir.None) {
			return false;
		}


		return true;
	}

	/// <summary>
	/// Swapping the same pair again puts both cubes back. It also rewrites lastSwappedCubes in
	/// reverse order, which the next entry into idle clears.
	/// </summary>
	virtual protected void revertInvalidMove() {
		swapCubes(lastSwappedCubes[0], lastSwappedCubes[1]);
	}

	/// <summary>
	/// Only cube-layer objects are checked, and destroyed cubes still animating out do not count as
	/// moving.
	/// </summary>
	protected bool isCubesMoving() {
		foreach (var tile in gameBoard.AllTilesByRow()) {
			Cube cube = GetCubeFromGameTile(tile, TILE_LAYER_CUBE);
			if (cube != null && cube.IsMoving && !cube.IsDestroyed) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Shuffles are animated moves, so the movement check doubles as the shuffle check; derived
	/// scenes may refine it.
	/// </summary>
	virtual protected bool isCubesShuffling() {
		return isCubesMoving();
	}

	/// <summary>
	/// Scans every layer. A destroyed object not yet despawned counts as combining, which keeps
	/// resolution going until despawnDestroyedCube removes it.
	/// </summary>
	protected bool isCubesCombining() {
		foreach (var tile in gameBoard.AllTilesByRow()) {
			for (int i = 0; i < Tile.TOTAL_TILE_LAYER; ++i) {
				Cube cube = GetCubeFromGameTile(tile, i);
				if (cube != null) {
					if (cube.IsCombining || cube.IsDestroyed) {
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// These lookups fetch components from transforms. GetComponent returns null when the component
	/// is absent.
	/// </summary>
	public static Tile GetTileFromObject(Transform gameObject) {
		return gameObject.GetComponent<Tile>();
	}

	public static Cube GetCubeFromObject(Transform gameObject) {
		return gameObject.GetComponent<Cube>();
	}

	/// <summary>
	/// Returns null for non-normal tiles and empty slots, and outputs the Tile so callers can also
	/// modify its slots.
	/// </summary>
	public static Cube GetCubeFromGameTile(GameTile<Transform> gameTile, int tileLayer, out Tile tile) {
		Transform gameObject = gameTile.UserData;
		tile = GetTileFromObject(gameObject);
		if (tile.IsNormal == false) {
			return null;
		}
		Transform cubeObject = tile.GetObject(tileLayer);
		return cubeObject ? GetCubeFromObject(cubeObject) : null;
	}

	public static Cube GetCubeFromGameTile(GameTile<Transform> gameTile, int tileLayer) {
		Tile tile;
		return GetCubeFromGameTile(gameTile, tileLayer, out tile);
	}

	// the cube on the tile itself (no direction): its cube layer
	public static Cube GetCubeFromGameTile(GameTile<Transform> gameTile, Constants.Direction direction = Constants.Direction.NONE) {
		return GetCubeFromGameTile(gameTile, TILE_LAYER_CUBE);
	}

	public static Wall GetWallFromObject(Transform wallObject) {
		return wallObject.GetComponent<Wall>();
	}

	/// <summary>
	/// Speeds cubes up the longer the player has been idle, capped at the maximum. With
	/// CubeSpeedUpRate 0.5, 2 seconds gives 2 and 10 seconds gives 6, capped at 3. FastPlay uses
	/// MAX_CUBE_SPEED as the multiplier.
	/// </summary>
	protected void adjustCubeSpeed() {
		float timeSinceLastMove = Time.time - gameStats.LastMoveTime;
		if (!FastPlay) {
			Cube.CubeSpeedMultiplier = Mathf.Min(1 + timeSinceLastMove * CubeSpeedUpRate, MAX_CUBE_SPEED_MULTIPLIER);
		}
		else {
			Cube.CubeSpeedMultiplier = MAX_CUBE_SPEED;
		}
	}

	/// <summary>
	/// Reports every swap move through the callback and returns the swap movement type as an int,
	/// since that is the only kind this board searches.
	/// </summary>
	virtual public int FindAllPossibleMoves(IGameBoard.OnNewMoveFoundDelegate newFound)
	{
		gameBoard.FindAllPossibleMoves(getCubeTypeCallback, hasMovableCubeCallback, canHoldCubeInTileCallback, isEmptyTileCallback, isCombinableCallback, getTileFeatureCallback, newFound, false);
		return (int)MovementType.SwapTile;
	}

	/// <summary>
	/// Searches for a swap that would make a match, refilling hintTiles and hintSwap with the one
	/// it finds.
	/// </summary>
	virtual protected bool hasValidMoves() {
		return gameBoard.FindValidMoveBySwap(getCubeTypeCallback, hasMovableCubeCallback, canHoldCubeInTileCallback, isEmptyTileCallback, isCombinableCallback, getTileFeatureCallback, hintTiles, hintSwap);
	}

	/// <summary>
	/// Restarts the countdown and plays the hint on each tile from the last valid-move search.
	/// </summary>
	virtual protected void showHint() {
		moveHintDelay = MOVE_HINT_DELAY;

		foreach (var tile in hintTiles) {
			playHintForTile(tile);
		}
	}

	/// <summary>
	/// Spawns the hint effect when one is configured, logs the tile otherwise, and always plays the
	/// cube's hint animation.
	/// </summary>
	virtual protected void playHintForTile(GameTile<Transform> gameTile) {
		if (hintFxPrefab >= 0) {
			spawnFx(hintFxPrefab, new Vector3(gameTile.X, gameTile.Y));
		}
		else {
			Debug.Log("HINT: [" + gameTile.X + "," + gameTile.Y + "]");
		}

		Cube cube = GetCubeFromGameTile(gameTile, TILE_LAYER_CUBE);
		// This assumes the hinted tile still holds a cube.
		cube.ChangeState("Hint", 1);
	}

	/// <summary>
	/// Returns the collected count for the cube's stat slot, using the same mapping as tracking.
	/// </summary>
	virtual public int CountCollectedCube(Cube cube) {
		return gameStats.GetStat(getStatIndex(cube));
	}

	/// <summary>
	/// Stat slots are laid out as cube types first, then obstacles from cubePrefabs.Length + 1,
	/// then objective tiles after the obstacles. With 5 cubes and 3 obstacles, obstacle i uses 6 +
	/// i and the first objective tile uses 9.
	/// </summary>
	virtual public int getStatIndex(Cube cube) {
		if (cube is Blocker) {
			return getStatIndex(cube as Blocker);
		}
		return getStatIndex(cube.Type);
	}

	virtual public int getStatIndex(int cubeType) {
		return cubeType;
	}

	/// <summary>
	/// Instances are matched by name, including the "(Clone)" suffix Unity adds to instantiated
	/// copies. An unknown blocker gives -1.
	/// </summary>
	virtual public int getStatIndex(Blocker blocker) {
		int index = cubePrefabs.Length + 1;
		for (int i = 0; i < obstaclePrefabs.Length; ++i) {
			if (obstaclePrefabs[i].name == blocker.name ||
						obstaclePrefabs[i].name + "(Clone)" == blocker.name) {
				return index + i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Only objective-tile prefabs advance the counter, so the second objective-tile prefab gets
	/// base + 1 even if other tile prefabs sit between them.
	/// </summary>
	virtual public int getStatIndex(ObjectiveTile tile) {
		int index = cubePrefabs.Length + obstaclePrefabs.Length + 1;
		int tileCounter = 0;
		for (int i = 0; i < tilePrefabs.Length; ++i) {
			if (GetTileFromObject(tilePrefabs[i]) is ObjectiveTile) {
				if (tilePrefabs[i].name == tile.name ||
				   tilePrefabs[i].name + "(Clone)" == tile.name) {
					return index + tileCounter;
				}
				tileCounter++;
			}
		}
		return -1;
	}

	/// <summary>
	/// Every cube collect target must be met; targets of 0 always pass.
	/// </summary>
	virtual protected bool collectCubesObjectivesCleared() {
		for (int i = 0; i < cubePrefabs.Length; ++i) {
			int cubeType = cubeTypes[i];
			int current = gameStats.GetStat(getStatIndex(cubeType));
			int target = levelData.collectCubesObjectives[i];
			if (current < target) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Every obstacle target must be met, counted by the stat slot of each obstacle prefab.
	/// </summary>
	virtual protected bool breakObstaclesObjectivesCleared() {
		for (int i = 0; i < obstaclePrefabs.Length; ++i) {
			Blocker blocker = GetCubeFromObject(obstaclePrefabs[i]) as Blocker;
			int current = gameStats.GetStat(getStatIndex(blocker));
			int target = levelData.breakObstaclesObjectives[i];
			if (current < target) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// This compares tiles brought to level 0 with the level's required count, not with the total
	/// number of objective tiles.
	/// </summary>
	virtual protected bool collectObjectiveTilesCleared() {
		int current = totalObjectiveTiles() - remainingObjectiveTiles();
		return (current >= levelData.collectObjectiveTile);
	}
	
	/// <summary>
	/// Public access to the objective-tile check, used by IsObjectiveTile.
	/// </summary>
	public bool IsObjectiveTilesCleared()
	{
		return collectObjectiveTilesCleared();
	}


	/// <summary>
	/// A score objective of 0 is satisfied from the start.
	/// </summary>
	virtual protected bool scoreObjectiveCleared() {
		return CalculateScore() >= levelData.scoreObjective;
	}

	virtual public int CalculateScore() {
		return gameStats.Score;
	}

	/// <summary>
	/// Counts objective tiles on the board whatever their level.
	/// </summary>
	protected int totalObjectiveTiles() {
		int count = 0;
		foreach (var gameTile in gameBoard.AllTilesByRow()) {
			ObjectiveTile tile = GetTileFromObject(gameTile.UserData) as ObjectiveTile;
			if (tile) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Sums each objective tile's MaxLevel, the total number of hits all of them can take.
	/// </summary>
	protected int totalObjectiveTilesLevel() {
		int count = 0;
		foreach (var gameTile in gameBoard.AllTilesByRow()) {
			ObjectiveTile tile = GetTileFromObject(gameTile.UserData) as ObjectiveTile;
			if (tile) {
				count += tile.MaxLevel;
			}
		}
		return count;
	}


	/// <summary>
	/// Counts objective tiles still above level 0.
	/// </summary>
	protected int remainingObjectiveTiles() {
		int count = 0;
		foreach (var gameTile in gameBoard.AllTilesByRow()) {
			ObjectiveTile tile = GetTileFromObject(gameTile.UserData) as ObjectiveTile;
			if (tile && tile.Level > 0) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Sums the levels still left on all objective tiles.
	/// </summary>
	protected int remainingObjectiveTilesLevel() {
		int count = 0;
		foreach (var gameTile in gameBoard.AllTilesByRow()) {
			ObjectiveTile tile = GetTileFromObject(gameTile.UserData) as ObjectiveTile;
			if (tile) {
				count += tile.Level;
			}
		}
		return count;
	}

	/// <summary>
	/// Objective tiles already brought to level 0.
	/// </summary>
	public int CountCollectedObjectiveTiles() {
		return totalObjectiveTiles() - remainingObjectiveTiles();
	}

	/// <summary>
	/// With a limit of 0 moves the level never runs out of moves.
	/// </summary>
	public virtual bool OutOfMoves() {
		return (levelData.movesAvailable > 0 && gameStats.MoveUsed >= levelData.movesAvailable);
	}


	virtual public int MovesUsed()
	{
		return gameStats.MoveUsed;
	}

	/// <summary>
	/// Meaningful only when movesAvailable is positive; with no limit it goes negative as moves are
	/// used.
	/// </summary>
	virtual public int MovesLeft()
	{
		return levelData.movesAvailable - gameStats.MoveUsed;
	}

	/// <summary>
	/// The level is won when all four objective groups are met at once.
	/// </summary>
	virtual public bool LevelCleared() {

		return (scoreObjectiveCleared() && 
				collectCubesObjectivesCleared() && 
				breakObstaclesObjectivesCleared() && 
				collectObjectiveTilesCleared());
	}

	/// <summary>
	/// Makes up to 20 attempts, each restarting from the arrangement left by the previous one. Each
	/// attempt stops any cube movement, shuffles movable cubes, and stops once a valid swap exists
	/// and no ready-made match remains.
	/// </summary>
	virtual protected void shuffleBoard() {
		gameStats.TrackShuffle();
		
		// Every attempt cancels in-flight targets and movement so that the shuffle starts from
		// settled cubes.
		for (int x = 0; x < 20; ++x) {
			foreach (var tile in gameBoard.AllTilesByRow()) {
				tile.ClearTarget();
				Cube cube = GetCubeFromGameTile(tile, TILE_LAYER_CUBE);
				if (cube && cube.IsMoving) {
					cube.ResetMovement();
				}
			}

			// The displacement buffer is reset for each attempt; shuffleCube fills it.
			shufflingCubes = new Transform[BoardHeight, BoardWidth];
			gameBoard.ShuffleBoard(hasMovableCubeCallback, shuffleCube);

			bool hasValidMove = hasValidMoves();
			combinationsCount = 0;
			checkForCombinations(countMatchCallback);

			// If every attempt fails, the last shuffle stays and a warning is logged.
			if (hasValidMove && combinationsCount == 0) {
				return;
			}
		}
		Debug.LogWarning("Couldn't shuffle board and avoid combination.");
	}

	/// <summary>
	/// Moves one cube to its tile's shuffle target. The target's current cube is parked in
	/// shufflingCubes first, so that when that tile later acts as a source the parked cube is moved
	/// instead of the newly placed one.
	/// </summary>
	private void shuffleCube(GameTile<Transform> gameTile) {
		int fromX = (int) gameTile.X;
		int fromY = (int) gameTile.Y;
		int toX = (int) gameTile.TargetX;
		int toY = (int) gameTile.TargetY;

		Tile fromTile = GetTileFromObject(gameBoard[fromX, fromY].UserData);
		Tile toTile = GetTileFromObject(gameBoard[toX, toY].UserData);

		// The target's cube is parked and the slot cleared before the incoming cube is placed.
		Transform toCubeObject = toTile.GetObject(TILE_LAYER_CUBE);
		shufflingCubes[toY, toX] = toCubeObject;
		toTile.SetObject(null, TILE_LAYER_CUBE);

		// A parked cube takes priority, because this source tile's slot may already hold a cube
		// moved in earlier.
		Transform cubeObject = shufflingCubes[fromY, fromX] ?? fromTile.GetObject(TILE_LAYER_CUBE);
		Cube cube = GetCubeFromObject(cubeObject);
		moveCubeForShuffle(cube, (int) gameTile.TargetX, (int) gameTile.TargetY);

		toTile.SetObject(cubeObject, TILE_LAYER_CUBE);

		// delete edge clone when there is an overlapping shut
		if (shufflingCubes[fromY, fromX] == null) {
			// The source slot is cleared only when its cube was not displaced earlier; otherwise
			// the slot already holds the cube that moved in.
			fromTile.SetObject(null, TILE_LAYER_CUBE);
		}
	}

	/// <summary>
	/// Shuffled cubes animate at normal speed and go idle when they arrive.
	/// </summary>
	virtual protected void moveCubeForShuffle(Cube cube, int targetX, int targetY) {
		cube.ChangeState("Shuffle");
		cube.Move(targetX, targetY, CubeShuffleComplete, FastPlay);
	}

	/// <summary>
	/// Blockers next to a cube that just combined take a hit. Each blocker breaks at most once
	/// while it is breaking, whatever the number of combining neighbours.
	/// </summary>
	protected void breakBlockerByCombineRadius() {
		foreach (var tile in gameBoard.AllTilesByRow()) {
			Blocker blocker = GetCubeFromGameTile(tile, TILE_LAYER_CUBE) as Blocker;
			if (blocker == null || !blocker.BreakableByCombineRadius) {
				continue;
			}
			foreach (var gameTile in gameBoard.AdjacentTiles((int) tile.X, (int) tile.Y)) {
				Cube surroundingCube = GetCubeFromGameTile(gameTile, TILE_LAYER_CUBE);
				if (surroundingCube == null || surroundingCube is Blocker) {
					continue;
				}
				// JustCombined marks cubes from the current combine, which is why this runs right
				// after matches are processed.
				if (surroundingCube.JustCombined && !blocker.IsBreaking) {
					breakBlocker(blocker);
				}
			}
		}
	}

	/// <summary>
	/// The score returned by Break is added. The obstacle is counted toward its objective only when
	/// this hit takes its level to 0 or below.
	/// </summary>
	virtual protected void breakBlocker(Blocker blocker, float delay = 0) {
		gameStats.TrackScore(blocker.Break(delay));
		if (blocker.Level <= 0) {
			gameStats.TrackStat(getStatIndex(blocker), 1);
		}
	}

	//*****
	///Workaround Method which returns the cube prefab type from the cube prefab name
	///This should ideally not require doing in this fashion, but with the current architecture
	///design of Match3, it is not possible to get the cube type directly
	///*****
	protected int getCubeTypeFromName(string prefabName)
	{
		// Returns 0 when no prefab matches, which gives the same result as a cube whose Type is 0.
		foreach (var cubePrefab in cubePrefabs)
		{
			if (cubePrefab.name == prefabName)
			{
				Cube cube = GetCubeFromObject(cubePrefab);
				return cube.Type;
			}
		}

		return 0;
	}

	/// <summary>
	/// Centres the camera on the board in display coordinates. For a 6×7 board that is (2.5, −3),
	/// then the inspector offset is added.
	/// </summary>
	virtual protected void setupCamera() {
		MainCamera.transform.position = new Vector3(BoardWidth / 2f - 0.5f, -(BoardHeight / 2f - 0.5f), MainCamera.transform.position.z);
		MainCamera.transform.position += (Vector3)CameraOffset;
	}

	/// <summary>
	/// Negates y for tiles, their layered objects and walls. Applying it twice restores the
	/// original positions, which Update relies on by calling it before and after the game logic.
	/// </summary>
	virtual public void flipBoardCoordinates() {
		foreach (var tile in gameBoard.AllTilesByRow()) {
			Transform gameObject = tile.UserData;
			Vector3 pos = gameObject.position;
			pos.y = -pos.y;
			gameObject.position = pos;

			Tile ourTile = GetTileFromObject(gameObject);
			if (ourTile.IsNormal == false) {
				continue;
			}

			for (int i = 0; i < Tile.TOTAL_TILE_LAYER; ++i) {
				Transform go = ourTile.GetObject(i);
				if (go == null) {
					continue;
				}
				Vector3 objPos = go.position;
				objPos.y = -objPos.y;
				go.position = objPos;
			}
		}
		foreach (var wallObject in wallGrid.AllWallObjects()) {
			Vector3 pos = wallObject.position;
			pos.y = -pos.y;
			wallObject.position = pos;
		}
	}

	/// <summary>
	/// Hooks for the screenshot path; derived scenes hide and restore their UI here.
	/// </summary>
	virtual public void DisableGUI() {
	}
	virtual public void EnableGUI() {
	}

	/// <summary>
	/// Waits one second and then for the end of the frame so that the rendered image is complete.
	/// It then reads the screen into a texture, writes it as a PNG named with the current time, and
	/// restores the UI if it was hidden.
	/// </summary>
	private IEnumerator ScreenshotTaker(string dir, bool includeUI) {
		takingScreenshot = true;
		if (!includeUI) {
			DisableGUI();
		}
		yield return new WaitForSeconds(1);
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
	
		Directory.CreateDirectory(dir);
		string fileName = String.Format(dir + "/screenshot_{0}.png", DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		// take screenshot
		Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
		screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		byte[] bytes = screenShot.EncodeToPNG();
		File.WriteAllBytes(fileName, bytes);
		Destroy(tex);
		Destroy(screenShot);
		Debug.Log(String.Format("Took screenshot to: {0}", fileName));
		if (!includeUI) {
			EnableGUI();
		}
		takingScreenshot = false;
	}

	/// <summary>
	/// Runs the screenshot as a coroutine, so it completes over later frames rather than during
	/// this call.
	/// </summary>
	public void TakeScreenshot(string dir, bool includeUI) {
		StartCoroutine (ScreenshotTaker (dir, includeUI));
	}
}
