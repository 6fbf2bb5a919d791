/*
 * Fills a fixed set of objective slots for a level. All slots are hidden first; then, depending on
 * the objective type, slots are shown in order for each nonzero cube goal or for each entry of the
 * target goal map. Each shown slot gets an icon looked up by sprite name and a count. Filling
 * stops once every slot is used. The bronze score goes to the score label when one is assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uLevelObjectivesGrid : MonoBehaviour 
{
	[SerializeField] protected uObjectiveItem[]	objectives;
	[SerializeField] GridLayoutGroup                grid;
	[SerializeField] Text 		                    score;

	[SerializeField] Sprite[]		                objectiveImages;

	// Get the sprite specified on the array
	protected Sprite GetSprite(string id)
	{
		// Linear search by sprite name that returns the first match, or null, which
		// ChangeSpriteIcon2D treats as keeping the current icon.
		if (objectiveImages != null)
		{
			foreach (Sprite sprt in objectiveImages)
			{
				if (sprt.name == id)
				{
					return sprt;
				}
			}
		}
		
		return null;
	}

	void OnDestroy ()
	{
		objectives = null;
		grid 	   = null;
		score	   = null;
	}

	public void SetupObjectiveGrid(RawDCLevelData rawLevelData, DiggyCubesGameScene.LevelObjectiveType levelObjType)
	{
		// hide all objectives first
		HideObjectiveItems();
		// Other objective types leave every slot hidden.
		switch(levelObjType)
		{
			case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
			case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
			case DiggyCubesGameScene.LevelObjectiveType.Rescue:
				SetupPanelCollectCubes(rawLevelData);
				break;
			case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
				SetupPanelTargetObjectives(rawLevelData);
				break;
		}

		if(score!=null)
			score.text = rawLevelData.scoreBronze.ToString();
	}

	void HideObjectiveItems()
	{
		for (int i = 0, iCount = objectives.Length; i < iCount; i++)
		{
			objectives[i].gameObject.SetActive(false);
		}
	}

	protected virtual void SetupPanelCollectCubes(RawDCLevelData rawLevelData)
	{
		// get cube goals
		List<int> cubeGoals = rawLevelData.cubesGoals;
		// loop through the cubes and get only those with non zeros count
		int loopCount  = 0;
		int itemsCount = 0;
		// loopCount advances for every goal, zeros included, so the icon follows the goal's
		// position rather than the slot. Goals [0,4,2] put cube_02 with 4 in slot 0 and cube_03
		// with 2 in slot 1.
		foreach (int cubeCount in cubeGoals)
		{
			if (cubeCount > 0)
			{
				int count = cubeCount;
				uObjectiveItem objItem = objectives[itemsCount];
				// show the object and change the count and ui icon
				objItem.gameObject.SetActive(true);
				// Goal positions are passed 1-based.
				objItem.ChangeSpriteIcon2D(GetSprite(GetCubeProperName(loopCount+1)));
				objItem.UpdateCount(count);
				itemsCount ++;
				
				// check for max items
				if (itemsCount >= objectives.Length)
				{
					break;
				}
			}
			
			loopCount ++;
		}
	}

	protected virtual void SetupPanelTargetObjectives(RawDCLevelData rawLevelData)
	{
		DCSerializableStringIntDictionary targetObjMap = rawLevelData.objectiveGoals;
		List<string> keys = targetObjMap.Keys;
		int itemsCount = 0;
		foreach (string key in keys)
		{
			// Keys and values are parallel lists, so the key's position indexes its value; for a
			// repeated key the first position is used.
			int keyIdx = keys.IndexOf(key);
			int value = targetObjMap.values[keyIdx];
			
			uObjectiveItem objItem = objectives[itemsCount];
			// show the object and change the count and ui icon
			objItem.gameObject.SetActive(true);
			objItem.ChangeSpriteIcon2D(GetSprite(key));
			objItem.UpdateCount(value);
			itemsCount ++;
			
			// check for max items
			if (itemsCount >= objectives.Length)
			{
				break;
			}
		}
	}

	protected string GetCubeProperName(int index)
	{
		// Example: 3 gives "cube_03", while 11 to 13 map to the named resource sprites.
		switch(index)
		{
			case 11: return "resourcesCoral"; 
			case 12: return "resourcesPearl";
			case 13: return "key";
			default: return "cube_" + index.ToString("00");
		}
	}
}
