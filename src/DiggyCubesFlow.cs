/*
 * Builds the game's state machine on the GameFlow base. The constructor fills the base's state
 * array with one placeholder per GameState value. InitStates then creates one DCBaseState object
 * per value and registers each object's RealOnEnter and OnUpdate with the base under its id. The
 * remaining methods map enum values to int ids and find the matching state object by linear search
 * through baseStates, so that exit, GUI and dispose calls can be forwarded. Those lookups find
 * nothing until InitStates has run, and DisposeStates empties the list again.
 */
using UnityEngine;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
public class DiggyCubesFlow : GameFlow
{
    #region Fields

    // ReSharper disable once MemberCanBePrivate.Global
    public enum GameState
    {
        LoadBoard,
        Briefing,
        InitializeBoard,
        WaitForUserInput,
        Shuffle,
        NoValidMoves,
        Pause,
        Gacha,
        DetermineRemovables,
        PauseBoardTutorial,
        SwapCubes,
        UndoSwap,
        ClearRemovables,
        OnGachaFilled,
        SpawnCubes,
        NoMoreMoves,
        BoardSwitch,
        TriggerBombs,
        TriggerGacha,
        ConvertMoves,
        CubeCollectCompensation,
        EndGame,
        GachaSelectTarget,
        GachaExecuteAction,
        ComboCommendation,
        BoardAnimation,
        BombAnimation,
        Roulette,
        GameModifier,
        PreDetermineCollection,
        /// <summary>
        /// Not a state itself: it sizes the states array and the constructor skips it, so the 30
        /// real values map to indices 0 to 29.
        /// </summary>
        Count,
    }

    private DCLoadBoardState loadBoardState;
    private DCBriefingState briefingState;
    private DCInitializeState initState;
    private DCWaitForInputState inputState;
    private DCShuffleState shuffleState;
    private DCNovalidMovesState noValidMovesState;
    private DCPauseState pauseState;
    private DCGachaState gachaState;
    private DCDetermineRemovables determineRemovables;
    private DCClearRemovables clearRemovables;
    private DCOnGachaFilledState onGachaFilled;
    private DCUndoSwapState undoSwapState;
    private DCSwapCubesState swapCubesState;
    private DCSpawnCubesState spawnState;
    private DCNoMoreMovesState noMoreMovesState;
    private DCBoardSwitchState boardSwitchState;
    private DCTriggerBombsState triggerBombsState;
    private DCTriggerGachaState triggerGachaState;
    private DCCollectCubeCompensation collectCubesState;
    private DCConvertMovesState convertMovesState;
    private DCEndGameState endGameState;
    private DCGachaSelectTargetState gachaSelectTargetState;
    private DCGachaExecuteActionState gachaExecuteActionState;
    private DCGameModifierState gameModifierState;
    private DCPreDetermineCollections preDetermineState;
    private DCComboCommendation comboCommendationState;
    private DCBoardAnimationState boardAnimationState;
    private DCBombAnimationState bombAnimationState;
    private DCRouletteState rouletteState;
    private DCPauseBoardTutorialState pauseBoardTutorial;
    /// <summary>
    /// Holds one object per GameState value after InitStates; its order differs from the enum and
    /// does not matter, since every lookup matches on StateId.
    /// </summary>
    private List<DCBaseState> baseStates = new List<DCBaseState>();

    #endregion Fields

    #region Constructors and Destructors

    public DiggyCubesFlow()
    {
        // Indexed by the int value of GameState, so the enum values must stay contiguous from zero
        // for every state to get a slot.
        states = new GameFlow.State[(int)GameState.Count];

        foreach (GameState gState in System.Enum.GetValues(typeof(GameState)))
        {
            if (gState != GameState.Count)
            {
                Debug.Log ("gState: " + gState.ToString ());
                // Each placeholder's default Update returns that same state, keeping the flow
                // where it is; the foreach variable is fresh on each pass, so each lambda captures
                // its own value.
                states [(int)gState] = new GameFlow.State ((int)gState);
                states [(int)gState].Update = () => {
                    return GetState (gState);
                } ;
            }

        }
    }

    #endregion Constructors and Destructors

    #region Public Methods and Operators

    public void InitStates(DiggyCubesGameScene gameScene)
    {
        // Every state receives this flow, the scene and its own GameState id, which registration
        // and all later lookups key on.
        loadBoardState = new DCLoadBoardState(this, gameScene, GameState.LoadBoard);
        briefingState = new DCBriefingState(this, gameScene, GameState.Briefing);
        initState = new DCInitializeState(this, gameScene, GameState.InitializeBoard);
        inputState = new DCWaitForInputState(this, gameScene, GameState.WaitForUserInput);
        shuffleState = new DCShuffleState(this, gameScene, GameState.Shuffle);
        noValidMovesState = new DCNovalidMovesState(this, gameScene,GameState.NoValidMoves);
        pauseState = new DCPauseState(this, gameScene, GameState.Pause);
        gachaState = new DCGachaState(this, gameScene, GameState.Gacha);
        determineRemovables = new DCDetermineRemovables(this, gameScene, GameState.DetermineRemovables);
        clearRemovables = new DCClearRemovables(this, gameScene, GameState.ClearRemovables);
        onGachaFilled = new DCOnGachaFilledState(this, gameScene, GameState.OnGachaFilled);
        undoSwapState = new DCUndoSwapState(this, gameScene, GameState.UndoSwap);
        swapCubesState = new DCSwapCubesState(this, gameScene, GameState.SwapCubes);
        comboCommendationState = new DCComboCommendation(this, gameScene, GameState.ComboCommendation);
        boardAnimationState = new DCBoardAnimationState(this, gameScene, GameState.BoardAnimation);
        rouletteState = new DCRouletteState(this, gameScene, GameState.Roulette);
        spawnState = new DCSpawnCubesState(this, gameScene, GameState.SpawnCubes);
        noMoreMovesState = new DCNoMoreMovesState(this, gameScene, GameState.NoMoreMoves);
        boardSwitchState = new DCBoardSwitchState(this, gameScene, GameState.BoardSwitch);
        triggerBombsState = new DCTriggerBombsState(this, gameScene, GameState.TriggerBombs);
        triggerGachaState = new DCTriggerGachaState(this, gameScene, GameState.TriggerGacha);
        convertMovesState = new DCConvertMovesState(this, gameScene, GameState.ConvertMoves);
        endGameState = new DCEndGameState(this, gameScene, GameState.EndGame);
        gachaSelectTargetState = new DCGachaSelectTargetState(this, gameScene, GameState.GachaSelectTarget);
        gachaExecuteActionState = new DCGachaExecuteActionState(this, gameScene, GameState.GachaExecuteAction);
        collectCubesState = new DCCollectCubeCompensation(this, gameScene, GameState.CubeCollectCompensation);
        pauseBoardTutorial = new DCPauseBoardTutorialState(this, gameScene, GameState.PauseBoardTutorial);
        bombAnimationState = new DCBombAnimationState(this, gameScene, GameState.BombAnimation);
        gameModifierState = new DCGameModifierState(this, gameScene, GameState.GameModifier);
        preDetermineState = new DCPreDetermineCollections(this, gameScene, GameState.PreDetermineCollection);

        // A state created above but not added here gets no delegates and is invisible to
        // GetBaseState, InvokePreviousStateExit, OnGUI and DisposeStates.
        baseStates.Add(loadBoardState);
        baseStates.Add(briefingState);
        baseStates.Add(initState);
        baseStates.Add(inputState);
        baseStates.Add(shuffleState);
        baseStates.Add(noValidMovesState);
        baseStates.Add(pauseState);
        baseStates.Add(gachaState);
        baseStates.Add(determineRemovables);
        baseStates.Add(pauseBoardTutorial);
        baseStates.Add(clearRemovables);
        baseStates.Add(onGachaFilled);
        baseStates.Add(undoSwapState);
        baseStates.Add(comboCommendationState);
        baseStates.Add(boardAnimationState);
        baseStates.Add(rouletteState);
        baseStates.Add(swapCubesState);
        baseStates.Add(spawnState);
        baseStates.Add(noMoreMovesState);
        baseStates.Add(boardSwitchState);
        baseStates.Add(triggerBombsState);
        baseStates.Add(triggerGachaState);
        baseStates.Add(convertMovesState);
        baseStates.Add(endGameState);
        baseStates.Add(gachaSelectTargetState);
        baseStates.Add(gachaExecuteActionState);
        baseStates.Add(collectCubesState);
        baseStates.Add(bombAnimationState);
        baseStates.Add(gameModifierState);
        baseStates.Add(preDetermineState);

        foreach (DCBaseState dcState in baseStates)
        {
            // Registration is keyed by StateId, so the id passed to each constructor decides which
            // slot of the base array the object drives.
            SetTransitionDelegate(dcState.RealOnEnter, dcState.StateId);
            SetUpdateDelegate(dcState.OnUpdate, dcState.StateId);
        }
    }

    public DCBaseState GetBaseState(int stateId)
    {
        foreach (DCBaseState dcState in baseStates)
        {
            if ((int)dcState.StateId == stateId)
            {
                return dcState;
            }
        }

        // Returned for an id with no state object, which covers every id before InitStates and
        // after DisposeStates; callers casting with "as", such as the bomb animation state, then
        // also get null.
        return null;
    }

    /// <summary>
    /// Invokes the exit delegation of the previous state.
    /// This is not done using the normal state exit handling so that previous state exit can be invoked first after
    /// this new state has been entered. This is because for some states, the exit function requires the next state to be
    /// already initialised in the Game Flow.
    /// </summary>
    public void InvokePreviousStateExit(int fromStateId)
    {
        // Only the first state with a matching id gets OnExit; an id with no state object does
        // nothing.
        foreach (DCBaseState dcState in baseStates)
        {
            if ((int)dcState.StateId == fromStateId)
            {
                dcState.OnExit();
                break;
            }
        }
    }

    public GameFlow.State GetState(GameState state)
    {
        return base.GetState((int)state);
    }

    public DCBaseState GetBaseState(GameState state)
    {
        return GetBaseState((int)state);
    }

    public void SetUpdateDelegate(GameFlow.State.UpdateDelegate update, GameState state)
    {
        base.SetUpdateDelegate(update, (int)state);
    }

    public void SetTransitionDelegate(GameFlow.State.TransitionDelegate transition, GameState state)
    {
        base.SetTransitionDelegate(transition, (int)state);
    }

    public void Start(GameState state)
    {
        base.Start((int)state);
    }

    /// <summary>
    /// Empty override: no debug output about state changes comes from here.
    /// </summary>
    protected override void PrintDebugStateChanges(GameFlow.State nextState)
    {

    }

    public void OnGUI()
    {
        foreach (DCBaseState dcState in baseStates)
        {
            // Forwards GUI drawing only to the object whose id matches the base's current state,
            // and stops at the first match.
            if ((int)dcState.StateId == CurrentState.Id)
            {
                dcState.OnGUI();
                break;
            }
        }
    }

    public void DisposeStates()
    {
        // Each state is disposed before the list is cleared. Afterwards GetBaseState returns null,
        // and OnGUI and InvokePreviousStateExit find nothing until InitStates runs again.
        this.baseStates.ForEach((DCBaseState dcStates) =>
        {
            dcStates.Dispose();
        });

        this.baseStates.Clear();
    }

    #endregion Public Methods and Operators
}
