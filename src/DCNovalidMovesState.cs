/// <summary>
/// Shows the no-valid-moves popup on entry and holds in place until the popup's completion callback
/// sets popUpAnimationComplete, then moves to EndGame. The flag is cleared on every entry, so each
/// visit waits for its own animation.
/// </summary>
public class DCNovalidMovesState : DCBaseState
{
	bool popUpAnimationComplete;

	public DCNovalidMovesState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
	{}

	public override void OnEnter(GameFlow.State fromState)
	{
		base.OnEnter(fromState);
		
		popUpAnimationComplete = false;
		
		gameScene.GetNovalidMoves.Show(() => 
		{
			popUpAnimationComplete = true;
		});
	}
	
	public override GameFlow.State OnUpdate() 
	{
		if(!popUpAnimationComplete)
		{
			return GetGameFlow().CurrentState;
		}
		else
		{
			return GetGameFlow().GetState(DiggyCubesFlow.GameState.EndGame);
		}
	}
	
	public override void OnExit() 
	{

	}
	
	public override void Dispose()
	{

		base.Dispose();
	}
}
