using UnityEngine;

// state handling class per layer.
public class StateController : MonoBehaviour
{
    // the animator layer this controller follows
    public int LayerIndex;

    // the animator state its layer is in, as last reported by the state's StateBehaviour
    public StateBehaviour CurrentState { get; private set; }

    public void UpdateCurrentState(StateBehaviour state)
    {
        CurrentState = state;
    }
}
