/*
 * One running tutorial (a level, event or map tutorial) as TutorialSystem drives it: it is
 * started, moved on step by step, tells what closes its current step, and ends. Each kind of
 * flow keeps its own state.
 */
using System;

public abstract class ATutorialFlow
{
	public new abstract TutorialType GetType();

	public abstract ActionClose GetActionClose();

	public abstract string GetTutorialId();

	public abstract bool HasStarted();

	public abstract bool HasEnded();

	public abstract void StartTutorial();

	public abstract void ProgressTutorial();

	public abstract void ForEach(Action<TutorialAction> onLoop);

	protected abstract void DoAction();

	protected abstract void EndTutorial();
}
