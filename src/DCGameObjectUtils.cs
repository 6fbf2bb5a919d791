using System;

/// <summary>
/// Small helpers for game objects and effects.
/// </summary>
public static class DCGameObjectUtils
{
	// runs action once, seconds from now
	public static void CreateDelayedAction(float seconds, Action action)
	{
		new APLHOTweenTimer().Start(seconds, delegate() { action(); });
	}
}
