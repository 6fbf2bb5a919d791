/*
 * Runs a state machine over the states array that subclasses fill, with each state's integer id
 * used as its index. Start picks the first state. Each Update call then runs the current state's
 * Update delegate under a stopwatch and takes its return value as the next state: null ends the
 * flow, and a different state runs the old state's ExitTransition, then the new state's
 * Transition. ChangeToState forces the same switch from outside, and the per-state timings feed
 * GetDebugPerfString.
 */
using System.Diagnostics;
using System.Text;
using UnityEngine;

public abstract class GameFlow
{
	protected GameFlow()
	{
	}
	
	/// <summary>
	/// Holds one state's delegates plus a ring buffer of its last 30 update durations in
	/// milliseconds.
	/// </summary>
	public class State
    {
		private const int ELAPSED_TIME_HISTORY_COUNT = 30;

        private Stopwatch   stopwatch;
        private long[]		elapsedTimes;
		private int			elapsedTimeIndex;

        public delegate State UpdateDelegate();
        public delegate void TransitionDelegate( State fromState );
        
        public UpdateDelegate Update;
        public TransitionDelegate Transition;
        public TransitionDelegate ExitTransition;

        public int Id { get; private set; }

        public State(int stateId)
        {
            Id = stateId;
            stopwatch = new Stopwatch();
			elapsedTimes = new long[ELAPSED_TIME_HISTORY_COUNT];
			elapsedTimeIndex = 0;
        }

        public void StartTimer()
        {
            stopwatch.Start();
        }

        /// <summary>
        /// Stores the elapsed time in the current slot and then advances the index, wrapping from
        /// 29 back to 0 so the oldest entry is overwritten.
        /// </summary>
        public void StopTimer()
        {
            stopwatch.Stop();
			elapsedTimes[elapsedTimeIndex] = stopwatch.ElapsedMilliseconds;
            stopwatch.Reset();
			
			++elapsedTimeIndex;

			if( elapsedTimeIndex == ELAPSED_TIME_HISTORY_COUNT )
				elapsedTimeIndex = 0;
        }

		/// <summary>
		/// Always divides by 30 and counts slots not yet filled as zero, so three updates of 10 ms
		/// give 30 / 30 = 1 ms.
		/// </summary>
		public float GetAverageElapsedTime()
		{
			long total = 0;

			foreach( long time in elapsedTimes )
				total += time;

			return total / (float)ELAPSED_TIME_HISTORY_COUNT;
		}
    } 

	protected State[] states;

    //==================== Public functions ======================

    public State CurrentState { get; private set; }

    public State GetState(int state)
    {
        return states[state];
    }

    public void SetUpdateDelegate(State.UpdateDelegate update, int state)
    {
        states[state].Update = update;
    }

    public void SetTransitionDelegate(State.TransitionDelegate transition, int state)
    {
        states[state].Transition = transition;
    }

    public void SetExitTransitionDelegate(State.TransitionDelegate transition, int state)
    {
        states[state].ExitTransition = transition;
    }

    /// <summary>
    /// Must run before Update or ChangeToState can switch states. The entry Transition gets null
    /// because there is no earlier state.
    /// </summary>
    public void Start(int state)
    {
        CurrentState = states[state];
        if (CurrentState.Transition != null)
            CurrentState.Transition(null);
    }
    
    /// <summary>
    /// An id outside the array throws. A null entry or the current state changes nothing, and the
    /// current id is returned either way.
    /// </summary>
    public int ChangeToState(int NewState)
    {
        State state = GetState( NewState );

        if (state != null && state != CurrentState)
        {
            PrintDebugStateChanges(state);

            // Transition out of old state
            if (CurrentState.ExitTransition != null)
                CurrentState.ExitTransition(state);

            // Transition into new state
            if (state.Transition != null)
                state.Transition(CurrentState);
                        
            // Assigned last so that the new state's Transition receives the old state as its
            // argument.
            CurrentState = state;
        }

        return CurrentState.Id;
    }
        
    public bool Update()
    {
        if (CurrentState == null)
            return false;

        CurrentState.StartTimer();
        // Update current state
        State next = CurrentState.Update();
        CurrentState.StopTimer();
        
        // A null return clears CurrentState, so every later Update returns false until Start is
        // called again.
        if( next == null )
        {
            CurrentState = null;
            return false;
        }

        // Check for state change
        if (next != CurrentState)
        {
            PrintDebugStateChanges(next);

            // Transition out of old state
            if (CurrentState.ExitTransition != null)
                CurrentState.ExitTransition(next);

            // Transition into new state
            if (next.Transition != null)
                next.Transition(CurrentState);
            
            CurrentState = next;
        }

        return true;
    }

	protected virtual void PrintDebugStateChanges( State nextState )
	{
	}

	public virtual string GetDebugPerfString()
	{
		StringBuilder s = new StringBuilder();

		foreach( State state in states )
		{
			s.Append("Id: ");
			s.Append(state.Id);
			s.Append("\tTime: ");
			// The average is multiplied by 1000 and rounded, so an average of 1.5 prints as 1500.
			s.Append(Mathf.Round(state.GetAverageElapsedTime() * 1000));
			s.Append("\n");
		}

		return s.ToString();
	}
}
