using UnityEngine;

public class DCBoardAnimationState : DCBaseState
{
    // Constructors and Destructors
    /// <summary>
    /// Initializes a state wherein a DC's Starting Animation plays in.
    /// </summary>
    public DCBoardAnimationState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
    {

    }

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState);
    }

    public override GameFlow.State OnUpdate()
    {
        if (this.gameScene.AdvancedBoardAnimation.IsAnimating)
        {
            //Continue BoardAnimation state until animation finishes.
            return this.GetGameFlow().CurrentState;
        }

        if (TutorialSystem.Instance.EnterPauseBoard)
        {
            return this.GetGameFlow().GetState(DiggyCubesFlow.GameState.PauseBoardTutorial);
        }
      
        return this.GetGameFlow().GetState(DiggyCubesFlow.GameState.PreDetermineCollection);
    }
}
