/*
 * Names the animation states and layer indexes a cube state machine works with. It gives a base
 * whose virtual Reset, ChangeState, GetCurrentState and ToString do nothing or return empty
 * strings, so a cube using it accepts every change and reports no state. Subclasses override these
 * members to drive states per layer.
 */
using UnityEngine;

//
// Decouple to allow a cube state machine that does nothing to allow states to be removed at the account level.
//
public class CubeStateMachine : MonoBehaviour
{
    // string name of each state.
    public const string STATE_DEFAULT   = "Spawn";
    /// <summary>
    /// These names, with STATE_DEFAULT as "Spawn", are the strings ChangeState takes and
    /// GetCurrentState returns.
    /// </summary>
    public const string STATE_IDLE      = "Idle";
    public const string STATE_SELECT    = "Select";
    public const string STATE_PICK      = "Pick";
    public const string STATE_DROP      = "Drop";
    public const string STATE_HOLD      = "Hold";
    public const string STATE_MOVE      = "Move";
    public const string STATE_SWITCH    = "Switch";
    public const string STATE_COMBINE   = "Combine";
    public const string STATE_BLAST     = "Blast";
    public const string STATE_FALL      = "Fall";
    public const string STATE_BUMP      = "Bump";
    public const string STATE_SLIDE     = "Slide";
    public const string STATE_TELEPORT_IN  = "TeleportIn";
    public const string STATE_TELEPORT_OUT = "TeleportOut";
    public const string STATE_SHUFFLE   = "Shuffle";
    public const string STATE_HINT      = "Hint";
    public const string STATE_WIGGLE    = "Wiggle";
    
    // index for layer.
    public const int LAYER_BASE = 0;
    /// <summary>
    /// Values for the layer argument: 0 for the base layer and 1 for the effect layer.
    /// </summary>
    public const int LAYER_EFFECT = 1;

    // state handling class per layer.
    private StateController[] stateControllers;

    // reset the state machine.
    public virtual void Reset()
    {
    }

    // change the state of a given layer.
    public virtual void ChangeState(string newState, int layer)
    {
    }

    // return the current state of a given layer.
    public virtual string GetCurrentState(int layer)
    {
        // Returns an empty string for any layer, including out-of-range ones.
        return string.Empty;
    }

    // string representation of the state machine.
    public override string ToString()
    {
        return string.Empty;
    }
}
