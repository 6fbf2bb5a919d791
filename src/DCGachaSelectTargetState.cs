/// <summary>
/// Flow state GachaSelectTarget. No state leads here: PUB targets are picked in the PUB view while
/// the flow waits for input, so this state only hands the flow back to WaitForUserInput.
/// </summary>
public class DCGachaSelectTargetState : DCBaseState
{
	public DCGachaSelectTargetState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
	{
	}

	public override GameFlow.State OnUpdate()
	{
		return GetGameFlow().GetState(DiggyCubesFlow.GameState.WaitForUserInput);
	}
}
