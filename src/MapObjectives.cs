/*
 * Fills the level-goal panel for the selected level from its raw level data and picks one of three
 * modes in order. Cube goals win if any cube goal is nonzero, then a tile goal if the level has
 * objective goals, otherwise a score goal. Each mode turns on its own icon slots and sets both
 * description labels, and the grid is repositioned last.
 */
using UnityEngine;

public class MapObjectives : MonoBehaviour
{
	[SerializeField] private GameObject[] goalIcons;
	[SerializeField] private GameObject[] goalLabels;
	[SerializeField] private GameObject goalGrid;
	[SerializeField] private GameObject objectiveText;
	[SerializeField] private GameObject objectiveText2;
	
	/// <summary>
	/// Show level goals.
	/// </summary>
	public void SetupObjectives()
	{
		// Every icon starts hidden so that only the chosen mode's slots end up visible.
		foreach (GameObject icon in goalIcons)
		{
			icon.SetActive(false);
		}
		
		RawDCLevelData levelData        = AdventureMapLoader.GetInstance().GetRawDCLevelData(PlayerProfile.GetInstance().SelectedLevel);
		bool filterToShowCubesGoal      = false;
		bool filterToShowObjectiveGoal  = false;
		
		// Cube goals
		int cubeGoalCount = levelData.cubesGoals.Count;
		// Example: cubesGoals [0,5,0] stops at index 1 and picks cube mode, and the loop below
		// then shows icon 1 labelled "5".
		for(int i = 0; i < cubeGoalCount; i++)
		{
			int cubeValue = levelData.cubesGoals[i];
			if(cubeValue != 0)
			{
				filterToShowCubesGoal = true;
				break;
			}
		}
		
		if(filterToShowCubesGoal)
		{
			// Iterate through each cubes on map.
			for (int i=0; i < cubeGoalCount; i++)
			{
				int cubeValue = levelData.cubesGoals[i];
				if(cubeValue != 0)
				{
					goalIcons[i].SetActive(true);
					goalLabels[i].GetComponent<UILabel>().text = cubeValue.ToString();	
				}
			}
			
			objectiveText.GetComponent<UILabel>().text = "This is a cubes challenge";
            objectiveText2.GetComponent<UILabel>().text = "Collect cubes to complete the level";
		}
		// Tile goals
		else if (levelData.objectiveGoals.Keys.Count > 0)
		{
			
			foreach(GameObject go in goalIcons)
			{
				go.SetActive(false);
			}
			
			// Only the first objective key is shown, always in icon slot 6.
			string tileType = levelData.objectiveGoals.Keys[0];
			goalIcons[6].SetActive(true);
			goalLabels[6].GetComponent<UILabel>().text = 
				levelData.objectiveGoals.Get(tileType).ToString();
			
			objectiveText.GetComponent<UILabel>().text = "This is a tile challenge";
			objectiveText2.GetComponent<UILabel>().text = "Clear the tiles to complete the level";
		}
		else
		{
			// The score slot gets no label text.
			goalIcons[7].SetActive(true);
			
			objectiveText.GetComponent<UILabel>().text = "This is a score challenge";
			objectiveText2.GetComponent<UILabel>().text = "Reach the target score to complete the level";
		}
	
		// Runs after the icons are toggled so the grid re-arranges its children.
		goalGrid.GetComponent<UIGrid>().Reposition();
	}
}
