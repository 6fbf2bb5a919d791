/*
 * Holds the board while the tutorial system reports a timeout, polling each frame, then resumes at
 * ClearRemovables once IsInTimeOut turns false.
 */
using UnityEngine;

public class DCPauseBoardTutorialState : DCBaseState
{
	public DCPauseBoardTutorialState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
	{ }

	public override GameFlow.State OnUpdate() 
	{
		if(TutorialSystem.Instance.IsInTimeOut)
		{
			return GetGameFlow().CurrentState;
		}
		
		return GetGameFlow().GetState(DiggyCubesFlow.GameState.ClearRemovables);
		
	}
}
