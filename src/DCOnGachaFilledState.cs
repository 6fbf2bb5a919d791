/// <summary>
/// Does no work of its own and always moves on to SpawnCubes on its first update.
/// </summary>
public class DCOnGachaFilledState : DCBaseState
{
	public DCOnGachaFilledState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
	{ }

	public override GameFlow.State OnUpdate() 
	{
		return GetGameFlow().GetState(DiggyCubesFlow.GameState.SpawnCubes);
	}
}
