using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// DCmap resources controller, used for handling resource collections on the map.
/// </summary>
public class DCMapResourcesController : MonoBehaviour {

	/// <summary>
	/// Object that stores references to necessary structure information on screen.
	/// </summary>
	DCMapStructuresLister structureListing;
	/// <summary>
	/// Gets or sets the structure listing.
	/// </summary>
	/// <value>The structure listing.</value>
	public DCMapStructuresLister StructureListing{
		get{
			if(structureListing == null){
				structureListing = FindObjectOfType<DCMapStructuresLister>();
			}
			return structureListing;
		}
		set{
			structureListing = value;
		}
	}

	/// <summary>
	/// Collection of structure collection button instances.
	/// </summary>
	List<DCMapStructureButton> collButtInstances;

	/// <summary>
	/// The structure collection button prefab.
	/// </summary>
	[SerializeField]
	DCMapStructureButton structureCollectionButtonPrefab;

	/// <summary>
	/// Reference to the top canvas.
	/// </summary>
	[SerializeField]
	Canvas topUICanvas;

	/// <summary>
	/// Reference to the map chapter.
	/// </summary>
	int mapChapter;

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public void Initialize(){

		LoadPlayerData();
	}

	/// <summary>
	/// Called after all player data has been loaded.
	/// Loads in necessary data needed to generate resouce collection buttons.
	/// </summary>
	private void LoadPlayerData(){
		// Get player chapter and load.
		mapChapter = PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs;
		AssignStructureCollectionButtonPrefabsToStructuresYesSirYesSirThreeBagsFull();
	}

	/// <summary>
	/// Attempts to use the structure instances that had been included in the prefabs, but because of cross canvases reference problems this is impossible.
	///	Also assign the correct structures while we're at it!
	/// </summary>
	private void AssignStructureCollectionButtonPrefabsToStructuresYesSirYesSirThreeBagsFull(){


		// Clear previous entries.
		if(collButtInstances != null && collButtInstances.Count > 0)
        {
            for (int i = 0; i < collButtInstances.Count; i++)
            {
                if (collButtInstances[i] != null)
                    Destroy(collButtInstances[i].gameObject);
            }
        }
        collButtInstances = new List<DCMapStructureButton>();
        
        int maxLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
		// Generate instances totally separately, because we can't just add an instance into the prefab.
		for (int i = 0; i < StructureListing.StructuresList.Count; i++) {

			DCStructure structureReference = structureListing.StructuresList[i];
            if (structureReference.StructureData.unlockingLevel + 1 > maxLevel)
            {
                continue;
            }

			GameObject newCol = Instantiate(structureCollectionButtonPrefab.gameObject) as GameObject;
			newCol.transform.position = structureListing.StructuresList[i].gameObject.transform.position;
			DCMapStructureButton colComponent = newCol.GetComponent<DCMapStructureButton>();
            collButtInstances.Add(colComponent);
            colComponent.Structure = structureReference;
			
			newCol.transform.parent = AdventureMapController.GetInstance().MapObjectCanvas.transform;
		}
	}

	public void RefreshStructure(string structureId)
	{
		for (int i = 0; i < collButtInstances.Count; i++) 
		{
			if (structureId == collButtInstances [i].Structure.StructureData.structureId) 
			{
				collButtInstances [i].RefreshStructure ();
				break;
			}
		}
	}
}
