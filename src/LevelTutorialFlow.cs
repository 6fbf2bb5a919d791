/*
 * Drives one level or event tutorial through its list of scripted actions, one step at a time.
 * StartTutorial runs the first action. Each ProgressTutorial clears the screen through the shared
 * TutorialSystem and runs the next action, and the last step ends the flow. The started and ended
 * flags gate every entry point, so calls made out of order do nothing. DoAction turns an action's
 * data into highlight, mascot, message, timeout and hand-animation calls, and the board queries
 * let input code ask whether a tile may be touched during the current step.
 */
using UnityEngine;
using System;


public class LevelTutorialFlow : ATutorialFlow 
{
	TutorialSystem tSystem;
	LevelTutorial tutorial;

	int eventIndex;
	bool started, ended, isActionSkipped;
	/// <summary>
	/// Only the "Event" string changes this in the constructor; any other value keeps the field's
	/// default, which GetTutorialId tests against LEVEL.
	/// </summary>
	TutorialType tutorialType;

	public LevelTutorialFlow(LevelTutorial t, TutorialSystem tutoSys)
	{
		tutorial = t;
		this.tSystem = tutoSys;

		if(tutorial.tutorialType == "Event")
		{
			tutorialType = TutorialType.EVENT;
		}

		started = ended = false;
	}
	
	public override bool HasStarted()
	{
		return started;
	}
	
	public override bool HasEnded()
	{
		return ended;
	}

	public bool ImmediatelyShowUI
	{
		get
		{
			return tutorial.immediatelyShowUI;
		}
	}

	public ActionClose LastActionClose 
	{
		get 
		{
			if(tutorial == null)
				return ActionClose.NONE;

			if(tutorial.events == null || tutorial.events.actions.Length == 0)
				return ActionClose.NONE;

			return tutorial.events.actions [tutorial.events.actions.Length - 1].actionClose;
		}
	}

	public override TutorialType GetType ()
	{
		return tutorialType;
	}
	
	/// <summary>
	/// Before StartTutorial this reports TAP; after the end it keeps reporting the final action's
	/// close rule instead of reading eventIndex.
	/// </summary>
	public override ActionClose GetActionClose ()
	{
		if(!started)
			return ActionClose.TAP;

		if(ended)
			return tutorial.events.actions[tutorial.events.actions.Length-1].actionClose;
		else
			return tutorial.events.actions[eventIndex].actionClose;
	}
	
	/// <summary>
	/// Only LEVEL flows get the "Level_" prefix, so an event tutorial's id is its bare target.
	/// </summary>
	public override string GetTutorialId ()
	{
		return (tutorialType == TutorialType.LEVEL ? "Level_" : string.Empty) + tutorial.target;
	}

	public bool EnterPauseBoard
	{
		get
		{
			if(!started || ended)
				return false;

			return tutorial.events.actions[eventIndex].enterPauseBoard;
		}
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

		// True while another action follows: eventIndex 2 of a 3-action list gives 3 < 3, which is
		// false, so that step is the last.
		bool hasNextAction = (eventIndex >= 0 && (eventIndex + 1 < tutorial.events.actions.Length));

		// Clearing happens before the next action draws, and Clear is told whether the tutorial is
		// finishing.
		tSystem.Clear(!hasNextAction);

		if(hasNextAction)
		{
			// Reset on each step, so by EndTutorial it only reflects whether the final action was
			// skipped.
			isActionSkipped = false;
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

		bool doAction = true;

		// A live-match step whose scripted match VerifyMatch rejects is skipped. ProgressTutorial
		// then recurses into DoAction for the next step, or ends the tutorial if this was the last
		// one.
		if(currentAction.actionClose == ActionClose.LIVE_TILE_MATCH && currentAction.boardHighlights != null)
		{
			doAction = tSystem.VerifyMatch(currentAction.boardHighlights);
		}

		if(!doAction)
		{
			isActionSkipped = true;
			ProgressTutorial();
			return;
		}

		if(currentAction.boardHighlights != null)
		{
			CreateBoardHighlights(currentAction.boardHighlights);
		}

		if(currentAction.uiHighlights != null)
		{
			CreateUIHighlights(currentAction.uiHighlights);
		}

		if(currentAction.animationClip != null)
		{
			tSystem.CreateAnimation(currentAction.animationClip);
		}

		// Each mascot slot is either filled or cleared on every step, so a mascot never lingers
		// from the previous action.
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

		if(currentAction.message != null)
		{
			tSystem.CreateMessage(currentAction.message);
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

		if(currentAction.throbObjectives)
		{
			tSystem.ThrobObjectives();
		}

		if(currentAction.throbTarget != string.Empty)
		{
			tSystem.ThrobTarget(currentAction.throbTarget);
		}

		if(currentAction.highlightTargetName != null)
		{
			tSystem.HighlightTargetObject(currentAction.highlightTargetName);
		}

		if(currentAction.highlightObjectives)
		{
			tSystem.HighlightGameObjectives();
		}

		if(currentAction.dragAnimation != null)
		{
			tSystem.CreateDragAnimation(currentAction.dragAnimation);
		}

		if(currentAction.triggerMethod != null)
		{
			tSystem.TriggerMethodAction(currentAction.triggerMethod);
		}

		if(currentAction.tapButton != null)
		{
			tSystem.TapButtonAction(currentAction.tapButton);
		}
		
		// While running, GetActionClose returns this same action's close rule. GetMatchDirection
		// gives -1 unless both a picked tile and a swap tile are set.
		if(GetActionClose() == ActionClose.LIVE_TILE_MATCH && currentAction.boardHighlights != null)
		{
			tSystem.AnimateHandOnPickedTile(GetMatchDirection(currentAction.boardHighlights),currentAction.boardHighlights.pickedTile);
		}
	}
	
	void CreateBoardHighlights(BoardHighlights boardHighlights)
	{
		if(boardHighlights.grids != null)
		{
			if(boardHighlights.mergeGrids)
			{
				// -1 marks an unset bound, so grid coordinates are expected to be non-negative.
				int maxX = -1, minX = -1, maxY = -1, minY = -1;

				foreach( GridPosition grid in boardHighlights.grids)
				{
					if(minX == -1 || grid.x < minX)
						minX = grid.x;
					if(maxX == -1 || grid.x > maxX)
						maxX = grid.x;
					if(minY == -1 || grid.y < minY)
						minY = grid.y;
					if(maxY == -1 || grid.y > maxY)
						maxY = grid.y;
				}

				float width, height;
				// One rectangle covers every listed tile plus a 0.75 margin. Tiles (2,3) and (4,5)
				// give a width and height of 3.75 centred at (3,4), which is passed as (3,-4)
				// because y is negated for HighlightBoard.
				width = (float)(maxX + 1 - minX) + 0.75f;
				height = (float)(maxY + 1 - minY) + 0.75f;

				float centerX, centerY;
				centerX = (float)(maxX + minX) / 2f;
				centerY = (float)(maxY + minY) / 2f;

				tSystem.HighlightBoard(centerX, -centerY, width, height);
			}
			else
			{
				foreach( GridPosition grid in boardHighlights.grids)
				{
					tSystem.HighlightTile(grid);
				}
			}
		}
		
		if(boardHighlights.roundMask != null)
		{
			foreach( GridPosition grid in boardHighlights.roundMask)
			{
				tSystem.HighlightTile(grid, true);
			}
		}

		if(boardHighlights.throbTarget != null)
		{
			foreach( GridPosition grid in boardHighlights.throbTarget)
			{
				tSystem.ThrobCubeTarget(grid);
			}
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
		
		if(isActionSkipped)
			tSystem.ActionSkipped();

		tSystem.EndTutorial();
	}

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

	public bool IsPickedTile(int _x, int _y)
	{
		// With no active step, or no board highlights in it, every tile counts as allowed, so
		// input is not restricted.
		if(!started || ended)
			return true;

		BoardHighlights boardHighlights = tutorial.events.actions[eventIndex].boardHighlights;

		if(boardHighlights == null)
			return true;

		return boardHighlights.IsPickedTile(_x, _y);
	}

	public bool IsTileToSwap(int _x, int _y)
	{
		if(!started || ended)
			return true;
		
		BoardHighlights boardHighlights = tutorial.events.actions[eventIndex].boardHighlights;
		
		if(boardHighlights == null)
			return true;
		
		return boardHighlights.IsTileToSwap(_x, _y);
	}

	int GetMatchDirection(BoardHighlights boardHighlights)
	{		
		if(boardHighlights == null)
			return -1;
		
		if(boardHighlights.pickedTile == null || boardHighlights.tileToSwap == null)
			return -1;

		// Columns are tested before rows, and only direct neighbours give a code. The result is 4
		// when the picked tile is one column right of the swap tile, 2 when one column left, 3
		// when one row greater and 1 when one row smaller; anything else returns -1.
		int x_diff = boardHighlights.pickedTile.x - boardHighlights.tileToSwap.x;
		if(x_diff == 1)
			return 4;
		else if(x_diff == -1)
			return 2;

		int y_diff = boardHighlights.pickedTile.y - boardHighlights.tileToSwap.y;
		if(y_diff == 1)
			return 3;
		else if(y_diff == -1)
			return 1;

		return -1;
	}

	/// <summary>
	/// Outside an active step, or with no board highlights or grids, no tile is dimmed. Otherwise only tiles
	/// listed in grids count, matched by truncating the tile's X and Y to int.
	/// </summary>
	public bool IsTileHighlighted(GameTile<Transform> gameTile)
	{
		if(!started || ended)
			return true;
		
		BoardHighlights boardHighlights = tutorial.events.actions[eventIndex].boardHighlights;
		
		if(boardHighlights == null)
			return true;

		// NOTE: the grids are the only boardhighlights being dimmed
		if(boardHighlights.grids == null)
			return true;
		foreach(GridPosition grid in boardHighlights.grids)
		{
			if(grid.x == (int)gameTile.X && grid.y == (int)gameTile.Y)
				return true;
		}
		
		return false;
    }
}
