/*
 * Holds one tutorial step: the game state that enters it, how it exits, the mascot and text
 * settings, and arrays of highlight masks and animations. The add and remove helpers rebuild these
 * arrays through a list instead of resizing them. A null array stands for an empty one, and every
 * reader here checks for it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using JsonFx.Json;

[Serializable]
[JsonName("TutorialTrigger")]
public class TutorialTrigger
{
	public DiggyCubesFlow.GameState enterOnState;

	public TRIGGER_EXIT_TYPE exitBy;

    public TutorialMascot mascot;

    public TutorialTextData tutorialText;

    public MaskPosition[] maskPositions;

	public TutorialAnimation[] animations;

    public string label = string.Empty;
	
    public TutorialTrigger()
	{
		
	}

	/// <summary>
	/// Appends a new mask for a named UI transform and sets its fields on the last entry, which is
	/// always the new one. World coordinate conversion is switched on for these entries.
	/// </summary>
	public void AddUIHighlight(string target, string type)
	{
		if (maskPositions == null)
		{
			maskPositions = new MaskPosition[1];
			maskPositions[0] = new MaskPosition();
		}
		else
		{
			List<MaskPosition> mPositions = new List<MaskPosition>(maskPositions);

			mPositions.Add(new MaskPosition());

			maskPositions = mPositions.ToArray();
			mPositions.Clear();
			mPositions = null;
		}

		int index = maskPositions.Length-1;
		maskPositions[index].convertToWorldCoordinate = true;
		maskPositions[index].transformTarget = target;
		maskPositions[index].maskType = type;
	}

	/// <summary>
	/// Grid cells are stored with y negated, so cell (3, 2) becomes x 3, y -2.
	/// convertToWorldCoordinate is left at the value a new MaskPosition has.
	/// </summary>
	public void AddGridHighlight(int gridX, int gridY, string type)
	{
		if (maskPositions == null)
		{
			maskPositions = new MaskPosition[1];
			maskPositions[0] = new MaskPosition();
		}
		else
		{
			List<MaskPosition> mPositions = new List<MaskPosition>(maskPositions);
			mPositions.Add(new MaskPosition());
			maskPositions = mPositions.ToArray();
			mPositions.Clear();
			mPositions = null;
		}

		maskPositions[maskPositions.Length-1].maskType = type;
		maskPositions[maskPositions.Length-1].x = gridX * 1.0f;
		maskPositions[maskPositions.Length-1].y = gridY * -1.0f;
	}
	
	/// <summary>
	/// When more than one mask exists, removes the first one whose floored x equals gridX and whose
	/// floored y, made positive, equals gridY. This way the entry stored for cell (3, 2) as (3, -2)
	/// is matched.
	/// </summary>
	public void RemoveGridHighlight(int gridX, int gridY)
	{
		if (maskPositions == null)
		{
			return;
		}

		if (maskPositions.Length == 1)
		{
			if (IsGridHighlighted(gridX, gridY))
			{
				maskPositions = null;
			}
			return;
		}

		int removeIndex = -1;
		for (int i=0; i<maskPositions.Length; ++i)
		{
			MaskPosition pos = maskPositions[i];
			if ((gridX == Mathf.FloorToInt(pos.x)) && (gridY == Mathf.Abs(Mathf.FloorToInt(pos.y))))
			{
				removeIndex = i;
				break;
			}
		}
		maskPositions = BCAssetUtils.RemoveFromArray<MaskPosition>(maskPositions, removeIndex);
	}

	public void AddAnimation() 
	{
		if (animations == null)
		{
			animations = new TutorialAnimation[1];
			animations[0] = new TutorialAnimation();
		}
		else
		{
			List<TutorialAnimation> mAnimations = new List<TutorialAnimation>(animations);

			mAnimations.Add(new TutorialAnimation());
			
			animations = mAnimations.ToArray();
			mAnimations.Clear();
			mAnimations = null;
		}
	}
	
	public void RemoveAnimation(int index)
	{
		if (animations == null)
		{
			return;
		}
		
		if (animations.Length == 1)
		{
			animations = null;
			return;
		}

        animations = BCAssetUtils.RemoveFromArray<TutorialAnimation>(animations, index);
	}
	
	/// <summary>
	/// Uses the same match as RemoveGridHighlight, undoing the y negation from AddGridHighlight: a
	/// mask at (3, -2) reports cell (3, 2) as highlighted.
	/// </summary>
	public bool IsGridHighlighted(int gridX, int gridY)
	{
		if (maskPositions == null)
		{
			return false;
		}

		foreach (MaskPosition pos in maskPositions)
		{
			if ((gridX == Mathf.FloorToInt(pos.x)) && (gridY == Mathf.Abs(Mathf.FloorToInt(pos.y))))
			{
				return true;
			}
		}
		return false;
	}

	public void Dispose()
	{
		maskPositions = null;

		
		animations = null;
	}
	
    public void CheckDefaults()
    {
        if (maskPositions != null)
        {
            foreach (MaskPosition position in maskPositions)
            {
                position.CheckDefaults();
            }
        }
    }
}
