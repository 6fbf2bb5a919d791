/*
 * Finds matching runs of cubes on the board and derives clusters, neighbour rings and bomb types
 * from them. CheckForCombinations runs the board's horizontal and vertical scans with this class's
 * tile callbacks. processMatchCallback keeps runs of three or more whose first cube is not an
 * item, storing them in Combinations and counting them in the game stats. The other public methods
 * read Combinations, so their results follow the last scan; cubes are read from tile layer 1 and
 * overlaying blockers from layer 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCCombinationManager : CombinationManager<Transform>
{
	public DCCombinationManager(GameBoard<Transform> gameBoard) : base(gameBoard)
    { 
    }

    public ClusterMatch<Transform> GetAllMatchesAsClusterMatch()
    {
        int totalMatch = 0;

        ClusterMatch<Transform> cluster = new ClusterMatch<Transform>();
        // Combinations holding an item are removed from the list itself, and i steps back so the
        // entry that slides into slot i is still checked.
        for (int i = 0; i < Combinations.Count; i++)
        {
            Combination<Transform> combination = Combinations[i];
            
            bool containsItem = CheckIfItems(combination);
            //if combination contains item, we don't stack/combine that item, so ignore it.
            if(containsItem)
            {
                Combinations.RemoveAt(i);
                i--;
                Debug.LogError("THERE ARE ITEMS IN COMBINATION");
                continue;
            }

            int combinationCount = combination.Count;
            totalMatch += combinationCount;

            // Tiles of every kept combination go into one cluster, so crossing horizontal and
            // vertical runs end up together.
            foreach (GameTile<Transform> combinationTile in combination.AllTiles())
            {
                cluster.AddTileToCluster(combinationTile);
            }
        }

        return cluster;
    }
	
	bool CheckIfItems(Combination<Transform> combination)
    {
        foreach (GameTile<Transform> combinationTile in combination.AllTiles())
        {
            if (IsCubeInTileAnItem(combinationTile))
                return true;
        }
		
		return false;
    }

    bool IsCubeInTileAnItem(GameTile<Transform> gameTile)
    {
        Cube cube = GameScene.GetCubeFromGameTile(gameTile, 1);
        if (cube == null) //tile has no cube
            return false;
        
        DCCube dcCube = (DCCube)cube;
        return dcCube.IsAnItem; //if this is true, cube in tile is an item.
    }

    public void CheckForCombinations()
    {
		// Clear runs once, before both scans, so runs found by either scan in this call land in
		// the same result.
		Clear();

        //horizontal match checking
        gameBoard.CalculateHorizontalMatches(getCubeTypeCallback,
											 canHoldCubeInTileCallback,
											 isEmptyTileCallback,
                                             isCombinableCallback,
                                             processMatchCallback);

        //vertical match checking
        gameBoard.CalculateVerticalMatches(getCubeTypeCallback,
											 canHoldCubeInTileCallback,
											 isEmptyTileCallback,
                                             isCombinableCallback,
                                             processMatchCallback);
    }

    private void processMatchCallback(GameTile<Transform> startTile, int matchCount, int xDir, int yDir)
    {
        // Only the run's first tile is checked for an item here; GetAllMatchesAsClusterMatch later
        // drops combinations with an item on any tile.
        if (IsCubeInTileAnItem(startTile))
            return;

        // Runs of one or two cubes are reported by the scans but ignored; a run of 3 is the
        // smallest that is stored.
        if (matchCount < 3)
            return;

        AddCombination(startTile, matchCount, xDir, yDir, getCubeTypeCallback);
		DiggyCubesGameScene.Instance.DCGameStats.TrackCombination();
    }
	
	bool isPassThroughTileCallback(GameTile<Transform> gameTile)
	{
		Tile tile = GameScene.GetTileFromObject(gameTile.UserData);
		return tile.IsBlank;
	}

    bool hasMovableCubeCallback(GameTile<Transform> tile)
    {
        if (!canHoldCubeInTileCallback(tile))
            return false;
		
		Cube tileCube = GameScene.GetCubeFromGameTile(tile, 1);
		
		bool cubeIsStationary = false;
		if(tileCube is Blocker)
		{
			Blocker blockerCube = (Blocker)tileCube;
			cubeIsStationary = blockerCube.IsStationary;
		}
		
		Blocker tileBlocker = GameScene.GetCubeFromGameTile(tile, 0) as Blocker; //Get blocker from gametile
				
		// Movable means the tile can hold a cube, that cube is not a stationary blocker, and no
		// blocker lies on layer 0 above it.
		return tileCube != null && !cubeIsStationary && tileBlocker == null;//we cannot interchange stationary blocker cubes
    }

    /// <summary>
    /// The callback to process.
    /// </summary>
    /// <param name='tile'>
    /// Is tile combinable.
    /// </param>
    bool isCombinableCallback(GameTile<Transform> tile)
    {
        if (!canHoldCubeInTileCallback(tile))
            return false;

        Cube tileCube = GameScene.GetCubeFromGameTile(tile, 1);

        // Cubes of type 6 and colour-bomb cubes never take part in a match.
        if (tileCube.Type == 6 || ((DCCube)tileCube).CubeStatusProperty == CubeStatus.BombColor)
            return false;

        Blocker tileBlocker = GameScene.GetCubeFromGameTile(tile, 0) as Blocker;
        // Blocker cubes on layer 1 never combine; a layer-0 blocker lets the cube under it match
        // only when that blocker is combinable.
        return !(tileCube is Blocker) && (tileBlocker == null || tileBlocker.IsCombinable);
    }
	
	/// <summary>
    /// Gets the cube type in a given tile.
    /// </summary>
    /// <returns>
    /// The cube type.
    /// </returns>
    /// <param name='tile'>
    /// the tile
    /// </param>
	int getCubeTypeCallback(GameTile<Transform> tile) {
		Cube tileCube = GameScene.GetCubeFromGameTile(tile, 1);
		return tileCube.Type;
	}
	
	/// <summary>
	/// The callback to check if the given board tile can hold a cube.
	/// </summary>
	/// <param name="tile">the tile</param>
	/// <returns>true or false</returns>
    bool canHoldCubeInTileCallback(GameTile<Transform> gameTile)
	{
		Tile tile = GameScene.GetTileFromObject(gameTile.UserData);
		// Blocked or blank tiles and tiles with no layer-1 cube cannot hold a cube; the movable,
		// combinable and empty checks all start with this test.
		if (tile.IsBlocked || tile.IsBlank)
            return false;

        Cube tileCube = GameScene.GetCubeFromGameTile(gameTile, 1);
        if(tileCube == null)
            return false;
		
		return true;
	}
	
	/// <summary>
	/// This callback is to checm if the given tile is an empty tile.
	/// This considers the objects that are hold by the tile as well.
	/// </summary>
	/// <param name="tile">the tile</param>
	/// <returns>true or false</returns>
	bool isEmptyTileCallback(GameTile<Transform> tile) {
        if (!canHoldCubeInTileCallback(tile))
            return false;

		return GameScene.GetTileFromObject(tile.UserData).IsEmpty();
	}
	
    public List<GameTile<Transform>> GetTileRadius(GameTile<Transform> gameTile)
    {
        Combination<Transform> combination = GetCombinationOfTile(gameTile);
        if (combination == null)
            return null;

        return GetTileRadius(combination);
    }

    public List<GameTile<Transform>> GetClusterRadius(MatchBehaviour match)
    {
        if (match == null)
            return null;

        List<GameTile<Transform>> radius = new List<GameTile<Transform>>();
        int combinationCount = match.Count;

        // Each neighbour of a matched tile is added once, leaving out tiles that are themselves
        // targets of the match.
        match.DoBehavior(gt => {
            foreach (GameTile<Transform> testTile in gameBoard.AdjacentTiles((int)gt.X, (int)gt.Y))
            {
                if (radius.Contains(testTile) == false &&
                    match.IsTarget(testTile) == false)
                {
                    radius.Add(testTile);
                }
            }
        });

        return radius;
    }

    public List<GameTile<Transform>> GetTileRadius(Combination<Transform> combination)
    {
        if (combination == null)
            return null;

        List<GameTile<Transform>> radius = new List<GameTile<Transform>>();
        int combinationCount = combination.Count;

        // Tiles are copied out first so the loop below can exclude neighbours that belong to the
        // combination itself.
        List<GameTile<Transform>> tilesInCombination = new List<GameTile<Transform>>();

        foreach (GameTile<Transform> tileInCombination in combination.AllTiles())
        {
            tilesInCombination.Add(tileInCombination);
        }

        foreach (GameTile<Transform> combinationTile in tilesInCombination)
        {
            foreach (GameTile<Transform> testTile in gameBoard.AdjacentTiles((int)combinationTile.X, (int)combinationTile.Y))
            {
                if (radius.Contains(testTile) == false &&
                    tilesInCombination.Contains(testTile) == false)
                {
                    radius.Add(testTile);
                }
            }
        }

        return radius;
    }

    public Combination<Transform> GetCombinationOfTile(GameTile<Transform> tile)
    {
        // Returns the first combination holding the tile; a tile in both a horizontal and a
        // vertical run gets whichever was added first.
        foreach (Combination<Transform> combination in Combinations)
        {
            foreach (GameTile<Transform> tilesInCombination in combination.AllTiles())
            {
                if (tilesInCombination == tile)
                {
                    return combination;
                }
            }
        }
        return null;
    }
	
	public CubeStatus ProcessCombinationForBombCreation(Combination<Transform> pCombination)
	{
		// Basic Check to ignore all cascading effects.
		// Combi bombs are not created during cascading effects.
        bool containsCascadeStatus = false;
        int combiBombCand = 0;
		// Any cube of type 13 in the combination means no bomb: Normal is returned before the size
		// rules are checked.
		foreach(GameTile<Transform> combinationTile in pCombination.AllTiles())
		{
			DCCube combinationCube = GameScene.GetCubeFromGameTile(combinationTile, 1) as DCCube;
			if(combinationCube != null && combinationCube.Type == 13)
			{
                containsCascadeStatus = true;
                break;
			}
		}
		
		if(containsCascadeStatus)
		{
			return CubeStatus.Normal;
		}
		
		
		//Do normal bomb creation check.
		
		//criteria for color bomb
		bool isColorBomb = (pCombination.IsLorT && pCombination.Count >= 8 ? true :
							(!pCombination.IsLorT && pCombination.Count >= 5 ? true :
								false));
		
		//criteria for area bomb
		bool isAreaBomb = (pCombination.IsLorT && pCombination.Count >= 5 && pCombination.Count <= 7 ? true : false);
		
		//criteria for line bomb
		bool isLineBomb = (pCombination.Count == 4 ? true : false);
		
		
		// By the rules above, straight combinations of 5 or more and L or T shapes of 8 or more
		// are colour candidates, L or T shapes of 5 to 7 are area candidates, and any combination
		// of exactly 4 is a line candidate; an L of 6 is area, a straight 6 is colour.
		// determineRemovables is null unless the flow's state at that index is a
		// DCDetermineRemovables.
		DCDetermineRemovables determineRemovables = DiggyCubesGameScene.Instance.DiggyGameFlow.GetBaseState(8) as DCDetermineRemovables;
        if (isColorBomb && DiggyCubesGameScene.Instance.DCLevelDataProperty.isColorBombEnabled)
        {
			// During moves compensation a colour candidate becomes a horizontal or vertical line
			// bomb with even odds, as Random.Range(0, 2) returns 0 or 1.
			if (determineRemovables != null && determineRemovables.IsDoingMovesCompensation) {
				//in the new shuffle:
				
				bool createHorizontal = Random.Range(0, 2) == 0;
				if (createHorizontal) {
					return CubeStatus.BombLineHorizontal;
				}
				else {
					return CubeStatus.BombLineVertical;
				}
			}
			else 
            	return CubeStatus.BombColor;
        }
		else if (isAreaBomb && DiggyCubesGameScene.Instance.DCLevelDataProperty.isAreaBombEnabled) {
			return CubeStatus.BombArea;
		}
		else if (isLineBomb || ((isColorBomb && !DiggyCubesGameScene.Instance.DCLevelDataProperty.isColorBombEnabled) || (isAreaBomb && !DiggyCubesGameScene.Instance.DCLevelDataProperty.isAreaBombEnabled))) {
			if (DiggyCubesGameScene.Instance.DCLevelDataProperty.isLineBombEnabled) {
    			return CubeStatus.BombLineVertical;
			}
		}
		
		return CubeStatus.Normal;
	}
}
