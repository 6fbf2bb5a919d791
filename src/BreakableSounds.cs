/*
 * Gathers the obstacles and tiles broken during one turn and plays one sound per kind when the
 * turn's removals end, so a blast that breaks many cages sounds once. A hit and a full break
 * sound the same.
 */
using System.Collections.Generic;

public class BreakableSounds
{
	private static BreakableSounds instance;

	// the kinds broken this turn, in the order they were first broken
	private List<ObjectiveId> broken = new List<ObjectiveId>();

	public static BreakableSounds Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new BreakableSounds();
			}
			return instance;
		}
	}

	public void BreakSomething(ObjectiveId objectiveId, bool fullyBroken)
	{
		if (!broken.Contains(objectiveId))
		{
			broken.Add(objectiveId);
		}
	}

	// plays the sound of each kind broken since the last call, then forgets them
	public void PlaySFX()
	{
		foreach (ObjectiveId objectiveId in broken)
		{
			DCSoundManager.GetInstance().PlaySfx(GetSoundName(objectiveId));
		}
		Reset();
	}

	public void Reset()
	{
		broken.Clear();
	}

	// the sound of hitting an obstacle or tile of this kind (the names DCWaitForInputState plays
	// when a cube bumps into one)
	private static string GetSoundName(ObjectiveId objectiveId)
	{
		switch (objectiveId)
		{
			case ObjectiveId.Moss_Tiles:
				return "MossBump";
			case ObjectiveId.Treasure_Chests:
				return "ShellBump";
			case ObjectiveId.Slime:
				return "SlimeBump";
			case ObjectiveId.Net:
				return "NetBump";
			default:
				return "TileBump";
		}
	}
}
