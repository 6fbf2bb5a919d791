/*
 * Wraps an Animator found on this object or its children and keeps its own record of the current
 * and previous state hashes, the time since the last switch and the frame it happened on. Every
 * transition method first updates that record through transitionToState, then drives the Animator.
 * TriggerTransition sets a trigger named by the state hash or by a given name, and JumpToState
 * crossfades straight to the state. Start assigns the animator and the transition dictionary, so
 * nothing may be called before it has run. Subclasses can supply another Animator or starting
 * state through the two virtual getters.
 */
using System.Collections.Generic;
using UnityEngine;

// control animator attached with animation state machine environment.
public class AnimatorController : MonoBehaviour
{
    // animator instance.
    private Animator animator;
    // valid transitions of a state.
    private Dictionary<int, List<int>> validTransitions;

    #region Monobehvior callback functions
    // initialize
    private void Start ()
    {
        animator            = getAnimator();
        CurrentState        = getDefaultState();
        PreviousState       = 0;
        // A large starting value keeps JustTriggeredTransition false until the first real
        // transition.
        TimeSinceLastTransition     = 1000f;
        validTransitions    = new Dictionary<int, List<int>>();
    }

    // called every frame.
    private void Update()
    {
        // JustTriggeredTransition stays true from a transition until this adds a nonzero delta on
        // a later Update.
        TimeSinceLastTransition += M3Time.deltaTime;
    }
    #endregion

    // return time since last transition has occur.
    public float TimeSinceLastTransition { get; private set; }
    // return last frame.
    public int LastTransitionFrame { get; private set; }
    // return flag.
    public bool JustTriggeredTransition { get { return (TimeSinceLastTransition == 0); } }
    // return current state.
    public int CurrentState { get; private set; }
    //  return previous state.
    public int PreviousState { get; private set; }

    // return animator used.
    protected virtual Animator getAnimator ()
    {
        return this.GetComponentInChildren<Animator>();
    }

    // default state for the animator.
    protected virtual int getDefaultState()
    {
        // The default state is the hash of "idle", the same value Animator.StringToHash gives for
        // that state name.
        return Animator.StringToHash("idle");
    }
    
    // add valid state transition.
    public void AddTransition(int fromState, int toState )
    {
        // Duplicate pairs are kept; calling this before Start throws because the dictionary is
        // created there.
        if (validTransitions.ContainsKey(fromState)) 
        {
            validTransitions[fromState].Add(toState);
        }
        else
        {
            List<int> newStateList = new List<int>();
            newStateList.Add(toState);
            validTransitions.Add(fromState, newStateList);
        }
    }

    // trigger the state into toState animation parameter.
    public void TriggerTransition(int toState )
    {
        // trigger state
        this.transitionToState(toState);
        
        // tell animator which state should be transitioned into.
        animator.SetTrigger(toState);
    }

    // trigger transition using the custom name supplied.
    public void TriggerTransition( int toState, string triggerName )
    {
        // trigger state.
        this.transitionToState(toState);

        // tell animator which animation parameter it needs to transit into.
        animator.SetTrigger(triggerName);
    }

    // trigger the state jumping directly to that state.
    public void JumpToState(int toState, float transitionDuration )
    {
        // trigger transition.
        this.transitionToState(toState);

        // immediately crossfading to new state.
        animator.CrossFade(toState, transitionDuration);
    }

    // transition into new state.
    private void transitionToState( int toState )
    {
        // cache the previous state before processing.
        PreviousState               = CurrentState;

        // assigning newest state.
        CurrentState                = toState;

        // progress time is set to 0
        TimeSinceLastTransition     = 0f;

        // get frame.
        LastTransitionFrame         = Time.frameCount;
    }
    
}
