/*
 * Sets up a three-state flow for boosters on top of GameFlow, keyed by ItemState. The
 * constructor's default updates move Activate to WaitForInput, WaitForInput to Resolve and Resolve
 * back to WaitForInput. Subclasses replace these through SetUpdateDelegate and
 * SetTransitionDelegate, and the enum-typed wrappers cast to the int indexes GameFlow takes.
 */
using UnityEngine;

public abstract class BoosterFlow : GameFlow
{
    // define the items state
    public enum ItemState
    {
        Activate,
        WaitForInput,
        Resolve,
        /// <summary>
        /// Count is not a state; it only sizes the states array.
        /// </summary>
        Count
    }

    // default constructor.
    public BoosterFlow()
    {
        //
        // Define the controller states for the booster's flow state machine.
        //
        states              = new State[(int)ItemState.Count];
        // Each state sits at the index equal to its enum value, which the casts in GetState and
        // Start rely on.
        states[0]           = new State((int)ItemState.Activate);
        states[1]           = new State((int)ItemState.WaitForInput);
        states[2]           = new State((int)ItemState.Resolve);

        states[0].Update    = () => { return GetState(ItemState.WaitForInput); };
        states[1].Update    = () => { return GetState(ItemState.Resolve); };
        states[2].Update    = () => { return GetState(ItemState.WaitForInput); };

    }

    // returns the given item state
    public new GameFlow.State GetState(ItemState state)
    {
        return base.GetState((int)state);
    }

    // Updates the given item state with a new update callback.
    public void SetUpdateDelegate(GameFlow.State.UpdateDelegate update, ItemState state)
    {
        base.SetUpdateDelegate(update, (int)state);
    }

    // Sets the given item state with a new transition callback.
    public void SetTransitionDelegate(GameFlow.State.TransitionDelegate transition, ItemState state)
    {
        base.SetTransitionDelegate(transition, (int)state);
    }

    // starts the flow state of booster
    public new void Start(ItemState state)
    {
        base.Start((int)state);
    }

    // virtual function. activate the booster's state.
    public virtual void Activate()
    {
        Start(ItemState.Activate);
    }
    
}
