/*
 * Fills the briefing's goal grid for a level. Every slot is hidden first, then one slot is
 * switched on per goal with an icon and a target count, and the grid is repositioned. Cube and
 * litter levels use the cubesGoals list, and target-tile levels use objectiveGoals keyed by sprite
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelObjectiveGridUI : MonoBehaviour {

	[SerializeField]private List<LevelObjectiveItem> objItems;
	[SerializeField]private UIGrid			objectiveGrid;
	
	[SerializeField]private UILabel			targetScore;
	
	void Awake()
	{
		
	}
	
	void OnDestroy()
	{
		this.targetScore = null;
		
		this.objItems.Clear();
		this.objItems = null;
		
		this.objectiveGrid = null;
	}
	
	public void SetupObjectiveGrid(RawDCLevelData rawLevelData, DiggyCubesGameScene.LevelObjectiveType levelObjType)
	{
		this.HideObjectiveItems();
		
		switch(levelObjType)
		{
			case DiggyCubesGameScene.LevelObjectiveType.CollectCube:
			case DiggyCubesGameScene.LevelObjectiveType.CollectLitter:
				this.SetupPanelCollectCubes(rawLevelData);
				break;
			case DiggyCubesGameScene.LevelObjectiveType.CollectTargetTiles:
				this.SetupPanelTargetObjectives(rawLevelData);
				break;
		}
		
		// The target score label, when assigned, shows the level's bronze score.
		if(this.targetScore != null)
			this.targetScore.text = rawLevelData.scoreBronze + ""; 
		
	}
	
	private void HideObjectiveItems()
	{
		int totalItemCount = this.objItems.Count;
		for(int i=0; i < totalItemCount; i++)
		{
			this.objItems[i].gameObject.SetActive(false);
		}
	}
	
	private void SetupPanelCollectCubes(RawDCLevelData rawLevelData)
	{
		List<int> cubeTargets = rawLevelData.cubesGoals;
		
		// itemIndex counts every goal entry, while cubeIdx counts only shown slots. Goals [3, 0,
		// 5] give slot 0 sprite cube_01 with 3 and slot 1 sprite cube_03 with 5.
		int itemIndex = 0;
		int cubeIdx = 0;
		foreach(int targetCount in cubeTargets)
		{
			if(targetCount > 0)
			{
				int localTargetCount = targetCount;
				
				LevelObjectiveItem actualObjective = this.objItems[cubeIdx];
				actualObjective.gameObject.SetActive(true);
				
				actualObjective.ChangeSpriteIcon2D("cube_" + (itemIndex + 1).ToString("00"));
				actualObjective.UpdateCount(localTargetCount);
				
				cubeIdx++;
				
				// Goals beyond the slot count are dropped.
				if(cubeIdx >= this.objItems.Count)
					break;
			}
			
			itemIndex++;
		}
		
		this.objectiveGrid.Reposition();
	}
	
	private void SetupPanelTargetObjectives(RawDCLevelData rawLevelData)
	{
		DCSerializableStringIntDictionary targetObjectiveDicts = rawLevelData.objectiveGoals;
		List<string> keyStrings = targetObjectiveDicts.Keys; 
		
		int itemIndex = 0;
		//loop each key then check the value of the key in the dictionary, use the key as icon
		foreach(string key in keyStrings)
		{
			// Values sit in a parallel list looked up by the key's position, so a repeated key
			// reads the value of its first match.
			int keyIdx = keyStrings.IndexOf(key);
			int keyValue = targetObjectiveDicts.values[keyIdx];
			
			LevelObjectiveItem actualObjective = this.objItems[itemIndex];
			actualObjective.gameObject.SetActive(true);
			
			actualObjective.ChangeSpriteIcon2D(key);
			actualObjective.UpdateCount(keyValue);
			
			itemIndex++;
			
			if(itemIndex >= this.objItems.Count)
				break;
			
		}
		
		this.objectiveGrid.Reposition();
	}
}
