/*
 * Passes control straight on: every update returns the GachaExecuteAction state, and the state it
 * was entered from is kept in previousState.
 */
using UnityEngine;

public class DCGachaState : DCBaseState 
{
    private GameFlow.State previousState;
    public DCGachaState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
    {

    }

    public override void OnEnter(GameFlow.State fromState)
    {
        base.OnEnter(fromState);
        previousState = fromState;
    }

    public override GameFlow.State OnUpdate()
    {
        return GetGameFlow().GetState(DiggyCubesFlow.GameState.GachaExecuteAction);
    }
}
