/*
 * Creates removal behaviours. Single bombs are chosen by cube status. Combo bombs are chosen from
 * the statuses of two swapped cubes, and creating them also rewrites those cubes' statuses. Both
 * bomb factories return null when no case applies, so callers must handle null. The combo checks
 * run in a fixed order, and the first enabled match wins.
 */
using UnityEngine;

public class RemovalBehaviourFactory
{
	public RemovalBehaviourFactory()
	{
	}

	public static MatchBehaviour CreateMatchBehaviour()
	{
		return new MatchBehaviour();
	}

	/// <summary>
	/// Statuses not listed here, such as Normal or the combo statuses, give null.
	/// </summary>
	public static GenericBombBehaviour CreateBombBehaviour(CubeStatus status)
	{
		GenericBombBehaviour result = null;
		switch (status)
		{
		case CubeStatus.BombLineHorizontal:
		// Colour-combined line and area statuses use the same blast shapes as their plain bombs.
		case CubeStatus.BombColorLineBombHorizontal:
			result = new HorizontalBombBehaviour();
			break;
		case CubeStatus.BombLineVertical:
		case CubeStatus.BombColorLineBombVertical:
			result = new VerticalBombBehaviour();
			break;
		case CubeStatus.BombArea:
		case CubeStatus.BombColorAreaBomb:
			result = new AreaBombBehaviour();
			break;
		case CubeStatus.BombColor:
			result = new ColorBombBehaviour();
			break;
		}
		return result;
	}

	/// <summary>
	/// For the first five combos, picked takes the combo status and swap is reset to Normal. The
	/// colour-mixing combos instead give the non-colour cube a colour-combined status and write its
	/// Type into cubeType. If no combo is enabled for the pair, both statuses and cubeType are left
	/// unchanged and null is returned.
	/// </summary>
	public static GenericBombBehaviour CreateComboBombBehaviour(DCCube picked, DCCube swap, ref int cubeType)
	{
		DiggyCubesGameScene instance = DiggyCubesGameScene.Instance;
		if (instance == null)
		{
			Debug.LogError("Creating Combo Bomb Behaviour Game Scene instance");
			return null;
		}
		CubeStatus cubeStatusProperty = picked.CubeStatusProperty;
		CubeStatus cubeStatusProperty2 = swap.CubeStatusProperty;
		GenericBombBehaviour result = null;
		// Any two line bombs qualify, in either orientation, so a horizontal plus a vertical also
		// makes a cross.
		if (IsLineBomb(cubeStatusProperty) && IsLineBomb(cubeStatusProperty2) && instance.DCLevelDataProperty.isCrossBombEnabled)
		{
			picked.SetCubeStatus(CubeStatus.BombCross);
			swap.SetCubeStatus(CubeStatus.Normal, true);
			result = new CrossBombBehaviour();
		}
		else if (cubeStatusProperty == CubeStatus.BombArea && cubeStatusProperty2 == CubeStatus.BombArea && instance.DCLevelDataProperty.isDoubleAreaBombEnabled)
		{
			picked.SetCubeStatus(CubeStatus.BombDoubleAreaBomb);
			swap.SetCubeStatus(CubeStatus.Normal, true);
			result = new DoubleAreaBombBehaviour();
		}
		else if (((cubeStatusProperty == CubeStatus.BombArea && cubeStatusProperty2 == CubeStatus.BombLineHorizontal) || (cubeStatusProperty2 == CubeStatus.BombArea && cubeStatusProperty == CubeStatus.BombLineHorizontal)) && instance.DCLevelDataProperty.isTripleLineBombEnabled)
		{
			picked.SetCubeStatus(CubeStatus.BombTripleLineClearHorizontal);
			swap.SetCubeStatus(CubeStatus.Normal, true);
			result = new AreaHorizontalBombBehaviour();
		}
		else if (((cubeStatusProperty == CubeStatus.BombArea && cubeStatusProperty2 == CubeStatus.BombLineVertical) || (cubeStatusProperty2 == CubeStatus.BombArea && cubeStatusProperty == CubeStatus.BombLineVertical)) && instance.DCLevelDataProperty.isTripleLineBombEnabled)
		{
			picked.SetCubeStatus(CubeStatus.BombTripleLineClearVertical);
			swap.SetCubeStatus(CubeStatus.Normal, true);
			result = new AreaVerticalBombBehaviour();
		}
		else if (cubeStatusProperty == CubeStatus.BombColor && cubeStatusProperty2 == CubeStatus.BombColor && instance.DCLevelDataProperty.isSuperBombEnabled)
		{
			picked.SetCubeStatus(CubeStatus.BombBoardClear);
			swap.SetCubeStatus(CubeStatus.Normal, true);
			result = new SuperBombBehaviour();
		}
		else if (((IsLineBomb(cubeStatusProperty) && cubeStatusProperty2 == CubeStatus.BombColor) || (IsLineBomb(cubeStatusProperty2) && cubeStatusProperty == CubeStatus.BombColor)) && instance.DCLevelDataProperty.isColoredLineBombEnabled)
		{
			// The colour bomb keeps its status. The line bomb's cube provides cubeType and becomes
			// a colour-combined line bomb of the same orientation.
			if (cubeStatusProperty == CubeStatus.BombColor)
			{
				cubeType = swap.Type;
				if (swap.CubeStatusProperty == CubeStatus.BombLineHorizontal)
				{
					swap.SetCubeStatus(CubeStatus.BombColorLineBombHorizontal, true);
				}
				else if (swap.CubeStatusProperty == CubeStatus.BombLineVertical)
				{
					swap.SetCubeStatus(CubeStatus.BombColorLineBombVertical, true);
				}
			}
			else
			{
				cubeType = picked.Type;
				if (picked.CubeStatusProperty == CubeStatus.BombLineHorizontal)
				{
					picked.SetCubeStatus(CubeStatus.BombColorLineBombHorizontal, true);
				}
				else if (picked.CubeStatusProperty == CubeStatus.BombLineVertical)
				{
					picked.SetCubeStatus(CubeStatus.BombColorLineBombVertical, true);
				}
			}
			result = new ColorLineBombBehaviour();
		}
		else if (((cubeStatusProperty == CubeStatus.BombColor && cubeStatusProperty2 == CubeStatus.BombArea) || (cubeStatusProperty2 == CubeStatus.BombColor && cubeStatusProperty == CubeStatus.BombArea)) && instance.DCLevelDataProperty.isColoredAreaBombEnabled)
		{
			// As above: the area bomb's cube provides cubeType and takes the colour-combined area
			// status.
			if (cubeStatusProperty == CubeStatus.BombColor)
			{
				cubeType = swap.Type;
				swap.SetCubeStatus(CubeStatus.BombColorAreaBomb, true);
			}
			else
			{
				cubeType = picked.Type;
				picked.SetCubeStatus(CubeStatus.BombColorAreaBomb, true);
			}
			result = new ColorAreaBombBehaviour();
		}
		return result;
	}

	/// <summary>
	/// True only for the horizontal and vertical line statuses.
	/// </summary>
	private static bool IsLineBomb(CubeStatus status)
	{
		if (status != CubeStatus.BombLineVertical)
		{
			return status == CubeStatus.BombLineHorizontal;
		}
		return true;
	}
}
