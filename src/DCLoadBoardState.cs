/*
 * Loads a level or the next board and fills its tiles with starting cubes, bombs, whirlpools,
 * current directions and cages. OnEnter does all the setup in one call. For a fresh level it sets
 * isFromInitialization, so DCGameModifierState skips its modifiers on the first pass. OnUpdate
 * waits briefly if any starting bomb was applied, then moves on to InitializeBoard.
 */
using UnityEngine;

public class DCLoadBoardState : DCBaseState 
{
    /// <summary>
    /// Seconds to wait after starting bombs are applied before leaving, measured by summing
    /// Time.deltaTime.
    /// </summary>
    private const float TRANSFORM_DELAY = 0.50f;

    public bool isFromInitialization = false;
    /// <summary>
    /// Set on entry and cleared on exit, so it reads true only while this state is active.
    /// </summary>
    public bool bombsFromLoadBoard;
    private bool hasCubesTransforming = false;
    private float transformDelayTimer = 0.0f;

    private bool willGoToBriefingState = true;

    public DCLoadBoardState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
    {
    } 

    public override void OnEnter(GameFlow.State fromState)
    {   
        base.OnEnter(fromState);        
        this.bombsFromLoadBoard = true;
        transformDelayTimer = 0.0f;

        if (willGoToBriefingState)
        {
            isFromInitialization = true;
            gameScene.LoadLevel();
        }
        else
        {
            gameScene.LoadNextBoard();
        }
                
        this.GetGameScene().transform.localPosition = new Vector3(1000f, 1000f, 1f);
        
        gameScene.DiggyCubesReloadBoard();
        
        UpdateCheckeredTiles();
        SetupStartingCubes();
    }
    
    public override GameFlow.State OnUpdate()
    {
        // The 0.5 s delay lasts about 30 updates at 60 frames per second. The update that reaches
        // it still returns the current state, and the next one moves on.
        if(hasCubesTransforming)
        {
            transformDelayTimer += Time.deltaTime;

            if(transformDelayTimer >= TRANSFORM_DELAY)
            {
                transformDelayTimer = 0.0f;
                hasCubesTransforming = false;
            }

            return GetGameFlow().CurrentState;
        }

        return GetGameFlow().GetState(DiggyCubesFlow.GameState.InitializeBoard);
    }

    public override void OnExit()
    {
        this.bombsFromLoadBoard = false;

        base.OnExit();
    }

    private void UpdateCheckeredTiles()
    {
        DCGameBoard<Transform> grid = gameScene.DCGameBoardProperty;
        
        foreach (GameTile<Transform> gameTile in grid.AllTilesByRow())
        {
            Tile tile = GameScene.GetTileFromObject(gameTile.UserData);
            
            // UpdateCheckeredTile receives the row (Y) before the column (X).
            if (tile is DCTile)
            {
                ((DCTile) tile).UpdateCheckeredTile(gameTile.Y, gameTile.X);
            }
        }        
    }

    private void SetupStartingCubes()
    {
        DCSoundManager.GetInstance().PlaySfx("CubesPassingThroughBoardsIn", true, 0);
        
        foreach(GameTile<Transform> gameTile in GetGameScene().DCGameBoardProperty.AllTilesByRow())
        {
            Tile tile = GameScene.GetTileFromObject(gameTile.UserData);
            
            if(tile != null && tile is DCBreakableTile)
            {
                ((DCBreakableTile) tile).SetYOffset(gameScene.BoardYOffset);
            }
            
            // Non-normal and blocked tiles get no cube, whirlpool, current direction or cage.
            if(tile.IsNormal == false || tile.IsBlocked == true)
                continue;
                
            int x =(int)gameTile.X;
            int y =(int)gameTile.Y;
            
            int cubeIndex = gameScene.GetCubeIndexData(x, y);
            
            // Level data uses -1 for a random cube type and -2 for no cube. Any other out-of-range
            // index is logged and clamped: 9 with six prefabs spawns prefab 5.
            if(cubeIndex == -1)
            {
                cubeIndex = gameScene.GetRandomCubeType(false);
            }

            if (cubeIndex != -2)
            {
                if (cubeIndex < 0 || cubeIndex >= gameScene.cubePrefabs.Length)
                {
                    Debug.LogError("Trying to spawn cube out of bounds at index " + cubeIndex);
                }

                Vector3 spawnPosition = new Vector3((float)gameTile.X, (float)gameTile.Y, 1f);
                cubeIndex = Mathf.Clamp(cubeIndex, 0, gameScene.cubePrefabs.Length - 1);
                gameScene.spawnCube(gameScene.cubePrefabs[cubeIndex], gameTile, spawnPosition, false, 1f, global::UnityEngine.Random.Range(1.0f, 1.5f));
                
                // After each spawn, matches formed with cubes already placed are removed,
                // repeating for up to 20 passes until a pass finds none.
                for(int i=0; i<20; i++)
                {
                    gameScene.CombinationsCount = 0;	
                    gameScene.CheckAndRemoveCombinations();
                    if(gameScene.CombinationsCount==0)
                        break;
                }
            
                // The bomb entry is an enum name parsed for each tile. A non-zero value turns the
                // spawned cube into that bomb and starts the leaving delay. Tiles set to no cube
                // skip this step.
                CubeStatus bombStatus = (CubeStatus)System.Enum.Parse(typeof(CubeStatus), gameScene.DCLevelDataProperty.boardBombsData[y][x]);
                        
                if((int)bombStatus != 0)
                {
                    DCCube bombCube = GameScene.GetCubeFromGameTile(gameTile) as DCCube;
                    if(bombCube != null)
                    {
                        hasCubesTransforming = true;
                        bombCube.SetCubeStatus(bombStatus, false);
                    }                        
                }
            }
						
			if(gameScene.DCLevelDataProperty.whirlpoolData[y][x])
			{
				GameObject whirlpool = DCPrefabsHolder.Instance.InstantiatePrefab(DCPrefabsHolder.PREFAB_IDS.WHIRLPOOL);
				whirlpool.transform.parent = tile.transform;
				
				((DCTile) tile).isWhirlpool = true;

				whirlpool.transform.localPosition = new Vector3(0, -0.75f, 0);
			}
            
            // Current tiles take their direction from the level's sub-property, parsed as an
            // OceanCurrentDirection name; empty entries leave the direction as it was.
            if(tile is BCOceanCurrentTile && !string.IsNullOrEmpty(gameScene.DCLevelDataProperty.tileSubProperty[y][x]))
            {
                string direction = gameScene.DCLevelDataProperty.tileSubProperty[y][x];
                OceanCurrentDirection oceanDirection = (OceanCurrentDirection) System.Enum.Parse(typeof(OceanCurrentDirection), direction);
                ((BCOceanCurrentTile) tile).SetDirection(oceanDirection);
            }
            
            // A negative cage index means the tile gets no cage.
            cubeIndex = gameScene.GetCageIndexData(x, y);
            if(cubeIndex < 0)
            {
                continue;
            }
            
            //spawn as cage
            Transform cube = gameScene.spawnCage(gameScene.obstaclePrefabs[cubeIndex], gameTile, new Vector3((float)gameTile.X, (float)gameTile.Y, 0));
            
            DCBlocker cageReference = cube.GetComponent<DCBlocker>();
            // Multiplying cages remember their prefab and are registered as multiplying obstacles,
            // the same setup a spread copy gets in DCGameModifierState.
            if(cageReference != null && cageReference.IsMultiplying == true)
            {
                cageReference.blockerPrefab = gameScene.obstaclePrefabs[cubeIndex];
                gameScene.MultiplyingBlockers.AddObstacle(gameTile);
            }
        }

        // Borders are set up once, after every tile has been filled.
        gameScene.BorderSetup.SetupBoardBorder(gameScene);
    }
}
