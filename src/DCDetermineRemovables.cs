/*
 * Works out, on entering this game-flow state, which board tiles will be removed in the coming
 * pass, then chooses the next state on update. OnEnter resets the per-pass results and records the
 * state it came from. DetermineAllRemovables then builds a match, a bomb list, or both, from one
 * of four sources: a gachapon action, cube-collect compensation, bombs queued in the trigger-bombs
 * state, or the player's pick or swap (a cascade match when nothing is picked). GetBombs follows
 * chain reactions recursively into leveled BombSequence lists, and ColorBombTargetChecker picks
 * colour-bomb targets using a shared chosen colour. OnUpdate sends play to BoardAnimation when
 * something will be removed, and otherwise to end-game, roulette, spawn, board-switch, undo or
 * commendation states.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCDetermineRemovables : DCBaseState {
    private DCGameBoard<Transform> gameBoard;    
    private int bombCreatedScore;
    private int bombExplosionScore;
    private bool isDoingMovesCompensation;
    /// <summary>
    /// Set by DetermineAllRemovables inside OnEnter; OnUpdate branches on it, so OnEnter must run
    /// before OnUpdate.
    /// </summary>
    private bool hasRemovables;
    private MatchBehaviour _match;
    /// <summary>
    /// Set to true when entered from GachaExecuteAction; nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool gachaponActivated;
    /// <summary>
    /// One list per chain level: level 0 holds the bombs that go off first, and a later level holds
    /// bombs caught by an earlier level's blasts.
    /// </summary>
    private List<List<GameTile<Transform>>> _bombSequence = new List<List<GameTile<Transform>>>();

    private bool isColorBomb;
    /// <summary>
    /// Every bomb behaviour to run this pass, in the order found; ColorBombTargetChecker reads it
    /// to keep bomb centres out of colour-bomb targets.
    /// </summary>
    private List<GenericBombBehaviour> _bombs;
    /// <summary>
    /// Tiles GetBombs has already visited, bombs or not, so a tile is expanded at most once across
    /// the whole chain.
    /// </summary>
    private List<GameTile<Transform>> bombInBombs;
    private List<GameTile<Transform>> _matchRadius;

    private bool didPlayBombsSfx;
    private bool didPlayTileSfx;
    private bool didPlayCubeSfx;

    private int bombAffectedWithoutTheBombs = 0;

    private DCTriggerBombsState triggerBomb;

    /// <summary>
    /// -1 means no colour is chosen yet; otherwise it holds the cube Type value that colour bombs
    /// target.
    /// </summary>
    private int typeOfCubeToUseByColor = -1;
    /// <summary>
    /// Kept from OnEnter because both DetermineAllRemovables and OnUpdate branch on where the flow
    /// came from.
    /// </summary>
    private GameFlow.State previousState;

    public DCDetermineRemovables(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId) {

    }

    /// <summary>
    /// These getters expose values rebuilt on each OnEnter, so they describe only the latest pass.
    /// </summary>
    public int BombCreationScore {
        get{ return bombCreatedScore; }
    }
    
    public int BombExplosionScore {
        get { return bombExplosionScore; }
    }

    public bool IsDoingMovesCompensation {
        get { return isDoingMovesCompensation; }
    }

    public bool IsColorBomb {
        get { return isColorBomb; }
    }

    public MatchBehaviour match {
        get { return _match; }
    }

    public List<List<GameTile<Transform>>> BombSequence {
        get { return _bombSequence; }
    }

    public List<GenericBombBehaviour> bombs {
        get{ return _bombs; }
    }

    public List<GameTile<Transform>> matchRadius {
        get { return _matchRadius; }
    }

    public int GetBombAffectedCubesExcludingTheBombs {
        get { return bombAffectedWithoutTheBombs; }
    }

    /// <summary>
    /// Order matters here: previousState and the resets must be in place before
    /// DetermineAllRemovables runs, because it branches on previousState and adds to the score and
    /// counter fields.
    /// </summary>
    public override void OnEnter(GameFlow.State fromState) {  
        base.OnEnter(fromState);

        bombCreatedScore = 0;
        bombExplosionScore = 0;

        bombAffectedWithoutTheBombs = 0;

        didPlayBombsSfx = false; 
        didPlayTileSfx = false; 
        didPlayCubeSfx = false;

        previousState = fromState;

        typeOfCubeToUseByColor = -1;

        // The trigger-bombs state is looked up once and then reused on every later entry.
        if (triggerBomb == null) {
            triggerBomb = (DCTriggerBombsState)GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.TriggerBombs);            
        }
        // Clearing before dropping the reference means any caller still holding the list returned
        // by bombs or matchRadius also sees it emptied.
        _match = null;
        if (_bombs != null) {
            _bombs.Clear();
        }
        _bombs = null;
        if (_matchRadius != null) {
            _matchRadius.Clear();
        }
        _matchRadius = null;

        gameBoard = gameScene.DCGameBoardProperty;
        // The combination check runs before the removal pass reads the board.
        gameScene.DCCombinationManagerProperty.CheckForCombinations();
        hasRemovables = DetermineAllRemovables();
        
        if (hasRemovables)
        {
            // The scene's combo counter grows once per pass that removes something; OnUpdate's
            // end-of-game path goes to ComboCommendation once it reaches 3.
            gameScene.comboCounter++;
        }
    }

    /// <summary>
    /// True only on CollectBonus levels with no objective tiles left; for example, 0 remaining
    /// gives true and 2 remaining gives false.
    /// </summary>
    private bool HasCollectedObjectivesOnBoard () {
        if (gameScene.GetLevelObjectiveType != DiggyCubesGameScene.LevelObjectiveType.CollectBonus) {
            return false;
        }
        if (gameScene.GetRemainingObjectiveTiles() <= 0) {
            return true;
        }
        return false;
    }

	public override GameFlow.State OnUpdate() {
        // Only a two-tile swap counts as a player move; tapping one special cube with no swap
        // target does not.
        bool isPlayerMove = gameScene.TileToSwap != null && gameScene.PickedGameTile != null;
		if(!hasRemovables) {

            // With nothing to remove at game end, the checks below run in priority order: pending
            // bombs, a ready gachapon, a combo of 3 or more, a return from compensation to
            // EndGame, and then a choice of compensation.
            if (gameScene.IsEndOfGame()) {

                // The flag stays true afterwards, because nothing in this class resets it.
                isDoingMovesCompensation = true;
                DiggyCubesFlow.GameState previousGameState = GetGameFlow().GetBaseState(previousState.Id).StateId;


                // The gachapon check below only runs on levels with charged bombs; on other levels
                // it stays false.
                bool hasBombInBoard           = triggerBomb.BombsInBoard != null && triggerBomb.BombsInBoard.Length > 0 ;

                bool hasGachaponReqmetAndReady = false;


                // The gachapon counts as ready if any HUD view has one whose mana requirement is
                // met and whose current target type is not None.
                if (gameScene.DCLevelDataProperty.isChargedBombEnabled)
                {
                    for (int i = 0; i < gameScene.UGuiHUD.GachaponViewCount(); i++)
                    {
                        if (gameScene.UGuiHUD.GetGachaponView(i).Gachapon != null
                            && gameScene.UGuiHUD.GetGachaponView(i).Gachapon.IsManaRequirementMet
                            && gameScene.UGuiHUD.GetGachaponView(i).Gachapon.GetCurrentTargetType() != GachaponTargetType.None)
                        {
                            hasGachaponReqmetAndReady = true;
                        }
                    }
                }
            
                DCTriggerBombsState triggerBombState = (DCTriggerBombsState)GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.TriggerBombs);
                DCTriggerGachaState triggerGachaState = (DCTriggerGachaState)GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.TriggerGacha);

                // This refreshes HasPUBForTrigger before the branch below reads it.
                triggerGachaState.CheckIfHasPUBForTrigger();

                // FirstEnter sends the flow to TriggerBombs even when no bombs are on the board.
                if(hasBombInBoard || triggerBombState.FirstEnter) {
                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.TriggerBombs);
                    
                } else if(hasGachaponReqmetAndReady && triggerGachaState.HasPUBForTrigger) {
                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.TriggerGacha);
       
                }else if (gameScene.comboCounter >= 3) {
           
                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.ComboCommendation);
                } else if (GetGameFlow().GetBaseState(previousState.Id).StateId == DiggyCubesFlow.GameState.ConvertMoves
                    || GetGameFlow().GetBaseState(previousState.Id).StateId == DiggyCubesFlow.GameState.CubeCollectCompensation) {

                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.EndGame);
                }

                // This is reached only when the previous state was neither compensation state and
                // the combo counter is below 3. When a gachapon is ready but has nothing to
                // trigger, this test fails and control falls through to BoardSwitch.
                if (!hasBombInBoard && !hasGachaponReqmetAndReady) {

                    if (gameScene.DCLevelDataProperty.isAreaBombEnabled) {
                        return GetGameFlow().GetState(DiggyCubesFlow.GameState.ConvertMoves);// movement to move convertion
                    }
                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.CubeCollectCompensation);// Movement to cube collect
                }                                                                                                 
                
                //movement to go back to board switch
                return GetGameFlow().GetState(DiggyCubesFlow.GameState.BoardSwitch);
            }

            //Check if game is out of moves
            if (gameScene.GetRemainingMoves() <= 0 && !gameScene.IsEndOfGame()) {

                // Running out of moves in mid-game with nothing to remove leads to Roulette, ahead
                // of every objective check below.
                return GetGameFlow().GetState(DiggyCubesFlow.GameState.Roulette);
            }

			
            // On litter levels, a swap or gacha action that removed nothing is followed by
            // spawning cubes.
            if(previousState.Id == (int)DiggyCubesFlow.GameState.SwapCubes ||
                previousState.Id == (int)DiggyCubesFlow.GameState.GachaExecuteAction) {
                
                if(gameScene.DCLevelDataProperty.isLitter) {
                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.SpawnCubes);
                }
            }

            if(gameScene.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.CollectBonus && HasCollectedObjectivesOnBoard()) {
                return GetGameFlow().GetState(DiggyCubesFlow.GameState.BoardSwitch);
            }

            // BeatScore levels never use HasAchievedAllObjectives; on every other level, meeting
            // all objectives switches the board.
            if (gameScene.GetLevelObjectiveType == DiggyCubesGameScene.LevelObjectiveType.BeatScore) {
                if (gameScene.GetRemainingMoves() <= 0) {
                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.BoardSwitch);
                }
            }
            else if (gameScene.HasAchievedAllObjectives() && gameScene.GetLevelObjectiveType != DiggyCubesGameScene.LevelObjectiveType.BeatScore) {
                return GetGameFlow().GetState(DiggyCubesFlow.GameState.BoardSwitch);
            }

			// Only a player swap that removed nothing is undone; a pass without a swap goes to
			// ComboCommendation either way.
			if(gameScene.EnableUndoSwap) {
				if(isPlayerMove) {
                    return GetGameFlow().GetState(DiggyCubesFlow.GameState.UndoSwap);
				}

                return GetGameFlow().GetState(DiggyCubesFlow.GameState.ComboCommendation);
			}

            return GetGameFlow().GetState(DiggyCubesFlow.GameState.ComboCommendation);
		} else {                
            // A move is spent only for a player swap that removes something while moves remain;
            // cascades and gacha or bomb passes do not spend one.
            if (isPlayerMove && gameScene.GetRemainingMoves() > 0)
            {
                gameScene.DCGameStats.TrackMove();
                gameScene.movesUsedBeforeMovesComp = gameScene.DCGameStats.MoveUsed;
                // This is read after TrackMove, so the HUD shows the count after this move is
                // spent.
                int realMove = gameScene.GetRemainingMoves();
                UIDataManager.Instance.ChangeValue("MoveConstraint", ""+realMove);
                gameScene.UGuiHUD.AnimateDroppedMove();
                // The moves counter blinks at five or fewer remaining; for example, 5 blinks and 6
                // does not.
                if (realMove <= 5)
                {
                    gameScene.UGuiHUD.PlayBlinkingMoves(gameScene.GetRemainingMoves());
                }
			}
		}		
		return GetGameFlow().GetState(DiggyCubesFlow.GameState.BoardAnimation);
	}

	public override void Dispose () {
		gameBoard = null;               
		base.Dispose();
	}

	/// <summary>
	/// Picks the source of removals from previousState and the trigger-bombs queue, fills _match,
	/// _bombs and _bombSequence, and returns whether there is any match target or any bomb.
	/// </summary>
	private bool DetermineAllRemovables() {
		_bombSequence.Clear();
        bool isTutorialRelated = false;

        if(previousState.Id == (int)DiggyCubesFlow.GameState.GachaExecuteAction) {
            gachaponActivated = true;
            _match = new MatchBehaviour();
            // Item cubes are left out of the gacha targets, while empty tiles and non-item cubes
            // are kept.
            foreach(GameTile<Transform> target in gameScene.usedGachaponView.Gachapon.targets) {
                Tile t        = GameScene.GetTileFromObject(target.UserData);
                Cube cube     = GameScene.GetCubeFromGameTile(target);

                if(cube == null
                || (cube != null && !((DCCube)cube).IsAnItem)
                ) {
                    _match.AddSpecialTarget(target);
                }

            }
            _bombs = new List<GenericBombBehaviour>();
            bombInBombs = new List<GameTile<Transform>>();
            _bombSequence.Clear();

            // Bombs among the gacha targets land in level 0, and their chains are followed from
            // there.
            GetBombs(_match, 0);

        } else if(previousState.Id == (int)DiggyCubesFlow.GameState.CubeCollectCompensation) {
            // Compensation produces only a match of the listed cubes; no bombs are looked up and
            // no radius is computed.
            DCCollectCubeCompensation compensation = GetGameFlow().GetBaseState((int)DiggyCubesFlow.GameState.CubeCollectCompensation) as DCCollectCubeCompensation;
            List<GameTile<Transform>> cubesToCollect = compensation.CubesToCollect;
            _match = new MatchBehaviour();
            foreach(GameTile<Transform> gt in cubesToCollect) {
                _match.AddSpecialTarget(gt);
            }
        } else if(triggerBomb != null && triggerBomb.BombsInBoard != null && triggerBomb.BombsInBoard.Length > 0) {
            _bombs = new List<GenericBombBehaviour>();
            // A new list object replaces the old one, so a BombSequence reference taken earlier
            // keeps the previous contents.
            _bombSequence = new List<List<GameTile<Transform>>>();
            _bombSequence.Add(new List<GameTile<Transform>>());
            foreach(GameTile<Transform> gameTile in triggerBomb.BombsInBoard) {
                DCCube bombCube = GameScene.GetCubeFromGameTile(gameTile) as DCCube;
                if(bombCube != null) {
                    GenericBombBehaviour bombBehaviour = RemovalBehaviourFactory.CreateBombBehaviour(bombCube.CubeStatusProperty);
                    if(bombBehaviour != null) {
                        bombBehaviour.DetermineTargets(gameTile, ColorBombTargetChecker);
                        bombExplosionScore += bombBehaviour.BombExplosionScore();
                        _bombs.Add(bombBehaviour);
                        _bombSequence[0].Add(gameTile);
                    }
                }
            }
        } else {
            DCCube pickedCube = null;
            if (gameScene.PickedGameTile != null) {
                // Tutorial progress is checked only for swaps that come straight from SwapCubes.
                if (GetGameFlow().GetBaseState(previousState.Id).StateId == DiggyCubesFlow.GameState.SwapCubes && CheckIfTutorialRelated()) {
                    isTutorialRelated = true;
                }

                pickedCube = GameScene.GetCubeFromGameTile(gameScene.PickedGameTile) as DCCube;
                if (gameScene.TileToSwap != null) {                    

                    DCCube swapCube = GameScene.GetCubeFromGameTile(gameScene.TileToSwap) as DCCube; 
                    // A colour bomb swapped with a normal cube goes to SwapColorBomb, two specials
                    // go to CombineBombs, and any other pair, such as a non-colour special with a
                    // normal cube, goes to MatchCubes.
                    if((pickedCube.CubeStatusProperty == CubeStatus.BombColor && swapCube.CubeStatusProperty == CubeStatus.Normal)
                    || (pickedCube.CubeStatusProperty == CubeStatus.Normal   && swapCube.CubeStatusProperty == CubeStatus.BombColor)) {
                        SwapColorBomb();
                    } else if(pickedCube.CubeStatusProperty != CubeStatus.Normal && swapCube.CubeStatusProperty != CubeStatus.Normal) {
                        CombineBombs();
                    } else {
                        MatchCubes();
                    }
                } else {
                    // Tapping a special cube without a swap detonates it alone; the bomb's own
                    // behaviour is only the root of GetBombs, and its focus is not added to _bombs
                    // here.
                    if(pickedCube.CubeStatusProperty != CubeStatus.Normal) {
                        // get blast tiles
                        GenericBombBehaviour bombBehaviour = RemovalBehaviourFactory.CreateBombBehaviour(pickedCube.CubeStatusProperty);                                            
                        if(bombBehaviour != null) {
                            bombExplosionScore += bombBehaviour.BombExplosionScore();
                            bombBehaviour.DetermineTargets(gameScene.PickedGameTile, ColorBombTargetChecker);
                            _bombs = new List<GenericBombBehaviour>();
                            bombInBombs = new List<GameTile<Transform>>();
                            _bombSequence.Clear();
                            GetBombs(bombBehaviour, 0);
                        }
                    } else {
                        MatchCubes();                        
                    }
                }
            } else {
                // With no picked tile, the match is built from a null picked tile.
                MatchCubes();
            }
            
            // The cluster radius is computed only in this player or cascade branch, and only for a
            // non-empty match.
            if(_match != null && _match.Count > 0) {
                _matchRadius = gameScene.DCCombinationManagerProperty.GetClusterRadius(_match);
            }
        }

        bool hasMatched = (match != null && match.Count > 0) || (bombs != null && bombs.Count > 0);
        if(isTutorialRelated && hasMatched) {
            TutorialSystem.Instance.OnMatch();
        }

        // Counts tiles hit by bombs but not already matched and not a bomb's own centre. For
        // example, with no match, a bomb with Count 9 adds 8.
        if(bombs != null && bombs.Count > 0) {
            GenericBombBehaviour bomb;
            foreach(GenericBombBehaviour bombItr in bombs){
                bomb = bombItr;
                // count the tiles targeted by this bomb, excluding the bomb itself
                if(match == null) {
                    bombAffectedWithoutTheBombs += (bomb.Count - 1);
                } else {                    
                    bomb.DoBehavior(delegate(GameTile<Transform> gameTile) {
                        if(!match.IsTarget(gameTile) && gameTile != bomb.Focus) {
                            bombAffectedWithoutTheBombs++;
                        }
                    });
                }
            }
        }

        return hasMatched;
	}

    /// <summary>
    /// Either tile may be the tutorial's picked tile or swap tile; the result is true only if both
    /// tiles exist, both roles are met, and a tutorial is running.
    /// </summary>
    private bool CheckIfTutorialRelated() {
        bool isTutorial = false;

        bool hasPick = gameScene.PickedGameTile != null && gameScene.TileToSwap != null;

        bool isPick = TutorialSystem.Instance.IsPickedTile((int)gameScene.PickedGameTile.X, (int)gameScene.PickedGameTile.Y) ||
            TutorialSystem.Instance.IsPickedTile((int)gameScene.TileToSwap.X, (int)gameScene.TileToSwap.Y);

        bool isSwap = TutorialSystem.Instance.IsTileToSwap((int)gameScene.TileToSwap.X, (int)gameScene.TileToSwap.Y)
            || TutorialSystem.Instance.IsTileToSwap((int)gameScene.PickedGameTile.X, (int)gameScene.PickedGameTile.Y);

        if(hasPick && isPick && isSwap) {
            if(TutorialSystem.Instance.IsInTutorial) {
                isTutorial = true;
            }
        }

        return isTutorial;
    }
    
    /// <summary>
    /// An empty tile returns false.
    /// </summary>
    public static bool IsCubeInTileAnItem (GameTile<Transform> gt) {
        Cube btmCube = GameScene.GetCubeFromGameTile (gt);
        if (btmCube == null) {
            return false;
        }
        DCCube dcCube = (DCCube)btmCube;
        return dcCube.IsAnItem;
    }

	/// <summary>
	/// Every bomb list is reset, so GetBombs at level 0 collects the bombs that lie inside the
	/// fresh match.
	/// </summary>
	private void MatchCubes() {
		_match = null;
        _match = RemovalBehaviourFactory.CreateMatchBehaviour();
        _match.DetermineTargets(gameScene.PickedGameTile);
        _bombs = new List<GenericBombBehaviour>();
        bombInBombs = new List<GameTile<Transform>>();
        _bombSequence.Clear();
        if(_match != null) {
            GetBombs(_match, 0);
        }
    }

    /// <summary>
    /// Fires a colour bomb that targets the colour of the normal cube it was swapped with.
    /// </summary>
    private void SwapColorBomb() {
        DCCube pickedCube = GameScene.GetCubeFromGameTile(gameScene.PickedGameTile) as DCCube;
        DCCube swapCube =   GameScene.GetCubeFromGameTile(gameScene.TileToSwap) as DCCube;

        // Returning here leaves _match and _bombs null, so the pass has no removables and OnUpdate
        // takes the no-removables path (UndoSwap when undo is enabled).
        if(pickedCube != null && pickedCube.IsAnItem ) {
            return;
        }

        if(swapCube != null && swapCube.IsAnItem) {
            return;
        }

        GameTile<Transform> colorBombTile = null;
        if(pickedCube.CubeStatusProperty == CubeStatus.BombColor) {
            colorBombTile = gameScene.PickedGameTile;
            // The colour is set before DetermineTargets, so ColorBombTargetChecker uses this
            // colour instead of picking one at random.
            typeOfCubeToUseByColor = swapCube.Type;
        } else {
            colorBombTile = gameScene.TileToSwap;
            typeOfCubeToUseByColor = pickedCube.Type;
        }

        GenericBombBehaviour colorBomb = RemovalBehaviourFactory.CreateBombBehaviour(CubeStatus.BombColor);
        if(colorBomb != null) {
            colorBomb.DetermineTargets(colorBombTile, ColorBombTargetChecker);
            bombExplosionScore += colorBomb.BombExplosionScore();
            _bombs = new List<GenericBombBehaviour>();
            _bombs.Add(colorBomb);
            bombInBombs = new List<GameTile<Transform>>();
            bombInBombs.Add(colorBomb.Focus);
            _bombSequence.Clear();
            _bombSequence.Add(new List<GameTile<Transform>>());
            _bombSequence[0].Add(colorBomb.Focus);
            // The colour bomb sits alone in level 0, so bombs it catches are filed at level 1.
            GetBombs(colorBomb, 1);                                                       
        }
    }    

	/// <summary>
	/// Handles a swap of two special cubes by building one combined behaviour from both of them.
	/// </summary>
	private void CombineBombs() {
        // if they are the same, just combine normally
        DCCube pickedCube = GameScene.GetCubeFromGameTile(gameScene.PickedGameTile) as DCCube;
        DCCube swappedCube = GameScene.GetCubeFromGameTile(gameScene.TileToSwap) as DCCube;
        // The factory may also set typeOfCubeToUseByColor through the ref argument.
        GenericBombBehaviour bombBehaviour = RemovalBehaviourFactory.CreateComboBombBehaviour(pickedCube, swappedCube, ref typeOfCubeToUseByColor);
        if(bombBehaviour != null) {
            
            _bombs = new List<GenericBombBehaviour>();
            bombInBombs = new List<GameTile<Transform>>();
            _bombSequence.Clear();
            _bombSequence.Add(new List<GameTile<Transform>>());

            // we need to double tap because the simple call to DoBehaviour contains only the bombs
            // next in line. while what we really needed is the bombs that are created in the explosion
            // of the bombs that is created by the combination. 
            // example 1. L+L+L = converges to area
            //          L = L area = is the target so cubes get destroyed
            //          now the cubes that contain bombs the baseState will then look for these bombs
            // example 2. L+C = is a combination state
            //          C = we need to explode a color bomb
            //          the color bomb then spawns more C bombs
            //          we need to know if there are cubes to take care of or explode
            if(bombBehaviour is ColorLineBombBehaviour || bombBehaviour is ColorAreaBombBehaviour) {
                bombCreatedScore += bombBehaviour.BombGenerationScore();
                // ColorBombSingleExplosion puts the colour bomb into _bombs before the combined
                // behaviour's DetermineTargets call, so ColorBombTargetChecker already skips the
                // colour bomb's tile. firstTarget is always the non-colour bomb's tile.
                GameTile<Transform> firstTarget = null;
                DCCube baseCube = null;
                if(pickedCube.CubeStatusProperty != CubeStatus.BombColor) {
                    // the picked cube has the bomb
                    // explode the colors then get the affected cube and explode it.
                    ColorBombSingleExplosion(gameScene.TileToSwap);
                    firstTarget = gameScene.PickedGameTile;
                    baseCube = pickedCube;
                    Debug.LogError("MIXED WITH COLOR BOMB IS THE PICKED CUBE WITH STATUS OF " + pickedCube.CubeStatusProperty);
                } else {
                    // the swapped cube has the bomb
                    // explode the colors then get the affected cube and explode it.
                    ColorBombSingleExplosion(gameScene.PickedGameTile);
                    firstTarget = gameScene.TileToSwap;
                    baseCube = swappedCube;
                    Debug.LogError("MIXED WITH COLOR BOMB IS THE SWAPPED CUBE WITH STATUS OF " + swappedCube.CubeStatusProperty);
                }
                // we need to do a single explosion behaviour first
                // then the cubes that contain bombs will then be looked into
                bombBehaviour.DetermineTargets(firstTarget, ColorBombTargetChecker);

                // didn't iterate this since there has to be a color bomb here.
                GenericBombBehaviour baseBomb = RemovalBehaviourFactory.CreateBombBehaviour(baseCube.CubeStatusProperty);
                // The non-colour cube's own bomb also fires from the same tile; the Contains
                // checks keep that tile from being recorded twice.
                if ( baseBomb != null ) {
                    baseBomb.DetermineTargets( firstTarget, ColorBombTargetChecker );
                    bombExplosionScore += baseBomb.BombExplosionScore();
                    _bombs.Add( baseBomb );
                    if ( !bombInBombs.Contains( firstTarget ) ) {
                        bombInBombs.Add( firstTarget );
                    }
                    if ( !_bombSequence[0].Contains( firstTarget ) ) {
                        _bombSequence[0].Add( firstTarget );
                    }
                }
            } else {
                // A combination without a colour bomb is centred on the picked tile and earns both
                // scores.
                bombBehaviour.DetermineTargets(gameScene.PickedGameTile, ColorBombTargetChecker);
                bombCreatedScore += bombBehaviour.BombGenerationScore();
                bombExplosionScore += bombBehaviour.BombExplosionScore();
                _bombs.Add(bombBehaviour);
                bombInBombs.Add(bombBehaviour.Focus);
                _bombSequence[0].Add(bombBehaviour.Focus);
            }

            // Bombs caught by the combined blast are filed at level 1, after the level-0 entries
            // set up above.
            GetBombs(bombBehaviour, 1);
        }
    }

    /// <summary>
    /// Records a colour bomb by its tile only: no targets are computed and no explosion score is
    /// added. It needs _bombs, bombInBombs and _bombSequence[0] to exist already.
    /// </summary>
    private void ColorBombSingleExplosion(GameTile<Transform> target) {
        GenericBombBehaviour colorBomb = RemovalBehaviourFactory.CreateBombBehaviour(CubeStatus.BombColor);
        colorBomb.OverrideFocus(target);
        _bombs.Add(colorBomb);
        bombInBombs.Add(target);
        _bombSequence[0].Add(target);
    }

    


    /// <summary>
    /// Walks the tiles that behaviour targets, files each unvisited special cube at level index,
    /// then builds a behaviour for each newly filed bomb and recurses one level deeper. Scores and
    /// _bombs grow as it goes.
    /// </summary>
    private void GetBombs(IRemovalBehaviour behaviour, int index) {        
        // get all the bombs in current index
        if(behaviour == null) {
            return;
        }
        // we need to keep track of the bombs explored in Bombs
        // because some bombs return their center in the explosion
        // area which might lead to a stack overflow
        int start = index >= 0 && index < _bombSequence.Count ? _bombSequence[index].Count : 0;

        behaviour.DoBehavior(delegate(GameTile<Transform> gameTile) {            
            if(gameTile != null && !bombInBombs.Contains(gameTile)) {
                DCCube item = GameScene.GetCubeFromGameTile(gameTile) as DCCube;
                if(item != null && item.CubeStatusProperty != CubeStatus.Normal) {
                    // A list is appended whenever index + 1 >= Count, so the list at this index
                    // exists before it is written. For example, after Clear, the first bomb found
                    // at index 0 creates list 0.
                    if(index + 1 >= _bombSequence.Count) {
                        _bombSequence.Add(new List<GameTile<Transform>>());
                    }
                    _bombSequence[index].Add(gameTile);
                }
                // Non-bomb tiles are marked as visited too, so a tile reached by several blasts is
                // checked only once.
                bombInBombs.Add(gameTile);
            }
        });


        if(index >= 0 && index < _bombSequence.Count) {
            // the behaviour is stored in the index 0 of bombSequence
            // this behaviour is the behaviour of the picked cube. We need to store
            // the behaviour of the cubes in the cluster also.
            foreach(GameTile<Transform> gameTile in _bombSequence[index].GetRange(start, _bombSequence[index].Count - start)) {                
                DCCube item = GameScene.GetCubeFromGameTile(gameTile) as DCCube;
                if(item.CubeStatusProperty == CubeStatus.BombColor) {
                    // Random.Range with int bounds excludes the maximum, so each chained colour
                    // bomb gets a fresh colour from 1 to 5.
                    typeOfCubeToUseByColor = Random.Range(1, 6);
                }
                GenericBombBehaviour bombBehaviour = RemovalBehaviourFactory.CreateBombBehaviour(item.CubeStatusProperty);
                if(bombBehaviour != null) {
                    bombExplosionScore += bombBehaviour.BombExplosionScore();
                    bombBehaviour.DetermineTargets(gameTile, ColorBombTargetChecker);                    
                    _bombs.Add(bombBehaviour);                    
                    GetBombs(bombBehaviour, index + 1);
                }
            }
        }
	}

    /// <summary>
    /// Predicate passed to DetermineTargets. A tile is a target only if it holds a cube that is not
    /// a colour bomb, is not the centre of a bomb already in _bombs, and has the chosen Type. For
    /// example, with colour 3, a normal type-3 cube qualifies unless another bomb is centred on it.
    /// </summary>
    private bool ColorBombTargetChecker(GameTile<Transform> gameTile) {
        
        // A colour is chosen at most once per pass unless something else sets it; OnEnter puts it
        // back to -1.
        if( typeOfCubeToUseByColor == -1 ) {
            typeOfCubeToUseByColor = Random.Range(1, 6);
        }

        if(_bombs != null && _bombs.Count > 0) {
            // we don't want to include any of the bombs to the targets since we need access
            // to these bombs. 
            foreach(GenericBombBehaviour bomber in _bombs ) {
                // Centres are compared by coordinates, not by object reference.
                if( bomber.Focus.X == gameTile.X && bomber.Focus.Y == gameTile.Y )
                    return false;
            }
        }
        
        DCCube target = GameScene.GetCubeFromGameTile(gameTile) as DCCube;
        if(target == null) return false;

        if(target.CubeStatusProperty == CubeStatus.BombColor) {
            return false;
        }

        return (int)target.Type == typeOfCubeToUseByColor;
    }

    /// <summary>
    /// Returns the first bomb in _bombs centred at the tile's coordinates, or null when none
    /// matches or the list is null or empty.
    /// </summary>
    public GenericBombBehaviour GetBombFromTile(GameTile<Transform> gameTile) {
        if(_bombs == null) {
            return null;
        }
        if(_bombs.Count == 0) {
            return null;
        }
        foreach(GenericBombBehaviour behaviour in _bombs) {
            if(behaviour.Focus.X == gameTile.X && behaviour.Focus.Y == gameTile.Y) {
                return behaviour;
            }
        }
        return null;
    }
}
