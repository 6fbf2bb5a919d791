/*
 * Decides what happens after a board's moves resolve. If no required, uncollected target tile
 * remains and another board follows, it waits three seconds and then starts the board switch
 * animation. If play has ended or the last board is reached, it moves to bomb triggering on a win,
 * or to the end-game state otherwise. OnEnter makes the decision and starts the timer, and the
 * timer callback clears fishIsMoving. OnUpdate holds the flow here until both that flag and the
 * scene's board-moving animation are clear.
 */
using State = GameFlow.State;
using UnityEngine;
using System;

public class DCBoardSwitchState : DCBaseState
{
    // Constructors and Destructors
    /// <summary>
    /// Initializes the state that switches to the next board once the current board has no required tiles left.
    /// </summary>
    public DCBoardSwitchState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId)
        : base(flow, scene, stateId)
    {

    }

    #region Fields
    const int BOARD_EDGE = 18;

    private Vector3 gameBoardPos;
    private bool doesBoardHaveRequiredTile;
    private bool fishIsMoving;
    #endregion

    #region methods
    public override void OnEnter(State fromState)
    {
        base.OnEnter(fromState);
        // Computed once on entry and kept for the whole stay in this state, so the switch decision
        // below is never revisited while the state runs.
        doesBoardHaveRequiredTile = BoardHasRequiredUncollectedTile();

        //Make the fish swim
        fishIsMoving = false;
        // A switch needs a following board: with LevelBoards.Count 3, BoardIndex 1 gives 2 < 3 and
        // the switch starts, while BoardIndex 2 gives 3, the last board, so no switch starts.
        if (!gameScene.IsEndOfGame() && !doesBoardHaveRequiredTile && (gameScene.BoardIndex + 1) < gameScene.LevelBoards.Count )
        {
            fishIsMoving = true;
            AnimateBoardOut();
        }
    }

    public override State OnUpdate()
    {
        // While the delay timer runs or the board is still moving, every path falls through to
        // stay in this state.
        if (!fishIsMoving && !gameScene.BoardSwitchAnimation.IsBoardMoving)
        {
            if (gameScene.IsEndOfGame() || (gameScene.BoardIndex + 1) >= gameScene.LevelBoards.Count )
            {
                // A won level goes straight to bomb triggering; only a level that is not won waits
                // for the HUD star animation before EndGame.
                if (gameScene.IsLevelWon())
                {
                    return this.GetGameFlow().GetState(DiggyCubesFlow.GameState.TriggerBombs);
                }

                // ReSharper disable once ConvertIfStatementToReturnStatement : Unity 5
                if (gameScene.UGuiHUD.IsStarUpAnimating)
                {
                    return this.GetGameFlow().CurrentState;
                }

                return this.GetGameFlow().GetState(DiggyCubesFlow.GameState.EndGame);
            }
        }

        // Also reached once a switch to a following board has finished, since only the end-of-game
        // or last-board case leaves this state here.
        return this.GetGameFlow().CurrentState;
    }

    private bool BoardHasRequiredUncollectedTile()
    {
        // Returns true at the first target tile that is required and not yet collected; an empty
        // board, or one holding only collected or optional targets, gives false.
        foreach (GameTile<Transform> tile in gameScene.DCGameBoardProperty.AllTilesByRow())
        {
            DCTile dcTile = (DCTile)GameScene.GetTileFromObject(tile.UserData);
            if (dcTile is DCTargetObjectTile)
            {
                var target = dcTile as DCTargetObjectTile;
                if (target != null && target.IsCollectibleRequired && !target.IsCollected)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void AnimateBoardOut()
    {
        APLHOTweenTimer timer = new APLHOTweenTimer();
        timer.Start(3f, CommenceBoardAnimation);
    }

    private void CommenceBoardAnimation()
    {
        // Cleared before the animation starts, so OnUpdate then waits on IsBoardMoving instead of
        // this flag.
        fishIsMoving = false;
        gameScene.BoardSwitchAnimation.CommenceBoardSwitch(true);
    }

    #endregion methods
}
