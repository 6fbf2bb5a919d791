/*
 * Runs a world-map tutorial as a sequence of scripted actions over the shared TutorialSystem, with
 * the same started/ended gating and step order as the level flow. Each step may highlight UI, show
 * mascots and messages, disable map parts, pan the camera or toggle a cinematics banner. Finishing
 * records the tutorial as complete in the player profile under its id.
 */
using System;


public class MapTutorialFlow : ATutorialFlow
{
	TutorialSystem tSystem;
	MapTutorialData tutorial;
	
	int eventIndex;
	bool started, ended;

	public MapTutorialFlow(MapTutorialData t, TutorialSystem tutoSys)
	{
		tutorial = t;
		this.tSystem = tutoSys;
		started = ended = false;
	}

	public override TutorialType GetType()
	{
		return TutorialType.MAP;
	}

	/// <summary>
	/// Unlike the level flow, this reports TAP both before starting and after ending.
	/// </summary>
	public override ActionClose GetActionClose()
	{
		if(!started || ended)
			return ActionClose.TAP;
		
		return tutorial.events.actions[eventIndex].actionClose;
	}
	
	public override string GetTutorialId()
	{
		return tutorial.id;
	}

	public override bool HasStarted ()
	{
		return started;
	}
	
	public override bool HasEnded ()
	{
		return ended;
	}

	public override void StartTutorial ()
	{
		if(started || ended)
			return;

		started = true;
		eventIndex = 0;
		DoAction();
	}
	
	public override void ProgressTutorial ()
	{
		if(!started || ended)
			return;

		// Clear runs before the next action, and gets true only when no action follows.
		bool hasNextAction = (eventIndex >= 0 && (eventIndex + 1 < tutorial.events.actions.Length));

		tSystem.Clear(!hasNextAction);
		
		if(hasNextAction)
		{
			eventIndex++;
			DoAction();
		}
		else
		{
			EndTutorial();
		}
	}

	protected override void DoAction ()
	{
		if(!started || ended)
			return;

		TutorialAction currentAction = tutorial.events.actions[eventIndex];

		if(currentAction.uiHighlights != null)
		{
			CreateUIHighlights(currentAction.uiHighlights);
		}

		if(currentAction.animationClip != null)
		{
			tSystem.CreateAnimation(currentAction.animationClip);
		}

		if(currentAction.mascot != null && !string.IsNullOrEmpty(currentAction.mascot.mascotToUse))
		{
			tSystem.UseMascot(currentAction.mascot);
		}
		else
		{
			tSystem.ClearMascot();
		}

		if(currentAction.mascot2 != null && !string.IsNullOrEmpty(currentAction.mascot2.mascotToUse))
		{
			tSystem.UseMascot(currentAction.mascot2, false);
		}
		else
		{
			tSystem.ClearMascot(false);
		}

		// Messages with empty text are skipped, so an action can carry a message object without
		// showing anything.
		if(currentAction.message != null && !string.IsNullOrEmpty(currentAction.message.text))
		{
			tSystem.CreateMessage(currentAction.message);
		}

		if(currentAction.mapDisable != null)
		{
			tSystem.UpdateMapDisabledComponents(currentAction.mapDisable);
		}

		if(currentAction.enableDim)
		{
			tSystem.EnableDim();
		}

		if(currentAction.actionClose == ActionClose.TIMEOUT
		   || currentAction.actionClose == ActionClose.TAP_OR_TIMEOUT)
		{
			tSystem.BeginEndOnTimeOut(currentAction.actionCloseTimeout);
		}

		if(currentAction.panCamera != null)
		{
			tSystem.PanCameraAction(currentAction.panCamera);
		}

		if(currentAction.triggerMethod != null)
		{
			tSystem.TriggerMethodAction(currentAction.triggerMethod);
		}

		if(currentAction.tapButton != null)
		{
			tSystem.TapButtonAction(currentAction.tapButton);
		}

		// Both banner flags may be set on one action; the hide call comes second, so it wins.
		if(currentAction.showCinematicsBanner)
		{
			tSystem.ShowCinematicsBanner();
		}

		if(currentAction.hideCinematicsBanner)
		{
			tSystem.HideCinematicsBanner();
		}
	}
	
	void CreateUIHighlights(UIHighlights uiHighlights)
	{
		foreach(TutorialUIData uiData in uiHighlights.highlights)
		{
			tSystem.HighlightUI(uiData);
		}
	}

	protected override void EndTutorial ()
	{
		if(!started || ended)
			return;

		ended = true;

		tSystem.EndTutorial();
		// Completion is saved only after TutorialSystem.EndTutorial, and only on the first end,
		// because the ended flag blocks re-entry.
		PlayerProfile.GetInstance().SetTutorialComplete(tutorial.id);
	}

	/// <summary>
	/// Visits every action regardless of progress, and does nothing when the data or its action
	/// list is missing.
	/// </summary>
	public override void ForEach (Action<TutorialAction> onLoop)
	{
		if(tutorial == null)
			return;

		if(tutorial.events == null)
			return;

		if(tutorial.events.actions == null)
			return;

		foreach(TutorialAction action in tutorial.events.actions)
		{
			onLoop(action);
		}
	}
}
