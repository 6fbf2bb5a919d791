/// <summary>
/// Sets up a fixed turn cycle on top of GameFlow, where each state's default Update hands back the
/// next state. The order is InitializeBoard, Briefing, then a loop of WaitForUserInput,
/// ProcessInput, ResolveBooster, ResolveCombination and RefillBoard back to waiting. The wrappers
/// cast GameState to the int ids the base class uses, so callers can replace any state's delegates
/// by enum and start from any state.
/// </summary>
public class Match3Flow : GameFlow
{
	public enum GameState
	{
		InitializeBoard = 0,
		Briefing,
		WaitForUserInput,
		ProcessInput,
		ResolveBooster,
		ResolveCombination,
		RefillBoard,
        /// <summary>
        /// Not a real state; its value sizes the states array, so new states must go before it.
        /// </summary>
        Count,
    }
    
	public Match3Flow()
	{
		// Each State gets its enum value as id and sits at that same index.
		states = new State[(int)GameState.Count];
		states[(int)GameState.InitializeBoard] = new State((int)GameState.InitializeBoard);
        states[(int)GameState.Briefing] = new State((int)GameState.Briefing);
        states[(int)GameState.WaitForUserInput] = new State((int)GameState.WaitForUserInput);
        states[(int)GameState.ProcessInput] = new State((int)GameState.ProcessInput);
        states[(int)GameState.ResolveBooster] = new State((int)GameState.ResolveBooster);
        states[(int)GameState.ResolveCombination] = new State((int)GameState.ResolveCombination);
        states[(int)GameState.RefillBoard] = new State((int)GameState.RefillBoard);
		
		states[(int)GameState.InitializeBoard].Update = () => { return GetState(GameState.Briefing); };
		states[(int)GameState.Briefing].Update = () => { return GetState(GameState.WaitForUserInput); };
        states[(int)GameState.WaitForUserInput].Update = () => { return GetState(GameState.ProcessInput); };
		states[(int)GameState.ProcessInput].Update = () => { return GetState(GameState.ResolveBooster); };
		states[(int)GameState.ResolveBooster].Update = () => { return GetState(GameState.ResolveCombination); };
        states[(int)GameState.ResolveCombination].Update = () => { return GetState(GameState.RefillBoard); };
        // With these defaults, RefillBoard leads back to WaitForUserInput, so InitializeBoard and
        // Briefing are not revisited.
        states[(int)GameState.RefillBoard].Update = () => { return GetState(GameState.WaitForUserInput); };
	}
	
	public State GetState(GameState state)
	{
		return base.GetState((int)state);
	}
	
	public void SetUpdateDelegate(State.UpdateDelegate update, GameState state)
	{
		base.SetUpdateDelegate(update, (int)state);
    }
    
	public void SetTransitionDelegate(State.TransitionDelegate transition, GameState state)
	{
		base.SetTransitionDelegate(transition, (int)state);
    }
	
    public void SetExitTransitionDelegate(State.TransitionDelegate transition, GameState state)
	{
		base.SetExitTransitionDelegate(transition, (int)state);
	}
    
	public void Start(GameState state)
	{
		base.Start((int)state);
	}
	
	protected override void PrintDebugStateChanges(State nextState)
	{
    }
}
