/// <summary>
/// Subclasses use the stored flow, scene and id, and entry always goes through RealOnEnter, which
/// has the flow exit the previous state, optionally logs a numbered entry, and then calls the
/// overridable OnEnter. By default OnUpdate hands back the flow's current state, which keeps the
/// game where it is.
/// </summary>
public class DCBaseState : DiggyState
{
	protected DiggyCubesFlow cubeFlow;
    protected DiggyCubesGameScene gameScene;
    private DiggyCubesFlow.GameState stateId;

    public DCBaseState(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId)
    {
        cubeFlow = flow;
        gameScene = scene;
        this.stateId = stateId;
    }
    /// <summary>
    /// Static, so all state instances share one count, and a Dispose on any state resets it for
    /// every state.
    /// </summary>
    private static int STATE_COUNTER = 0;

    public DiggyCubesFlow.GameState StateId
    {
        get { return stateId; }
    }

    public DiggyCubesFlow GetGameFlow()
    {
        return cubeFlow;
    }
    public DiggyCubesGameScene GetGameScene()
    {
        return gameScene;
    }
    
    public virtual void OnEnter(GameFlow.State fromState)
    {
        CheckTutorial();
    }
	
	public void RealOnEnter (GameFlow.State fromState) 
	{
        // A null fromState, as on the first entry, skips the exit call.
        if (fromState != null) {
            cubeFlow.InvokePreviousStateExit (fromState.Id);
		}
		
        
        if (!DiggyCubesGameScene.DISABLE_LOGS)
        {
            STATE_COUNTER++;

            UnityEngine.Debug.Log(STATE_COUNTER + " - Entering State : " + stateId.ToString());
        }

		OnEnter (fromState);
	}

    protected void CheckTutorial()
    {
    }
	
	public virtual GameFlow.State OnUpdate()
	{

		// Overrides switch states by returning a different state.
		return cubeFlow.CurrentState;
	}
	
	public virtual void OnExit()
	{
        if (!DiggyCubesGameScene.DISABLE_LOGS)
        {
            UnityEngine.Debug.Log("Exiting State : " + stateId.ToString());
        }
    }
    
    public virtual void OnGUI()
    {
       
    }

    public virtual void Dispose()
    {
        STATE_COUNTER = 0;
        // With these references cleared, the state should not be entered or updated again.
        cubeFlow = null;
        gameScene = null;
    }
}
