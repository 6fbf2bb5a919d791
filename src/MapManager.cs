/*
 * Scene-level map controller. On Start it frees memory, finds every MapCube in the scene, orders
 * them by the number in their names, and assigns level and gate ids chapter by chapter. It also
 * sets the gold label, and it saves the player profile when the application quits.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class MapManager : MonoBehaviour 
{
	public enum Menus
	{
		map,
		menu
	}
	
	[SerializeField] private GameObject goldLabel;
	public Menus menuState = Menus.map;
	
	public int menuLayers = 0;
	
	[SerializeField]
	private List<MapCube> cubeMarkers;
	
	private void Awake()
	{
	}
	
	private void Start()
	{
		System.GC.Collect();
		Resources.UnloadUnusedAssets();

		this.SynchronizeCubeMarkersWithAdventureMapData();
		
		this.menuState = Menus.map;
		this.goldLabel.GetComponent<UILabel>().text = PlayerProfile.GetInstance().GetGold().ToString();
	}

	private void LocateAllCubeMarkers()
	{
		MapCube[] cubes = FindObjectsOfType<MapCube>();
		
		// note: need cubes with 0 as first element so it matches with id numbering starting from 0
		this.cubeMarkers = new List<MapCube>(cubes);
		// The sort key is the first run of digits in the GameObject name, e.g. "Cube12" gives 12,
		// so Cube2 sorts before Cube10. A name with no digits makes int.Parse throw.
		this.cubeMarkers.Sort(delegate(MapCube mc1, MapCube mc2) {
			int moveCount = int.Parse(Regex.Match(mc1.name, @"\d+").Value);
			int moveCount2 = int.Parse(Regex.Match(mc2.name, @"\d+").Value);
			return moveCount.CompareTo(moveCount2);
		});

	}
	
	private void SynchronizeCubeMarkersWithAdventureMapData()
	{
		this.LocateAllCubeMarkers();
		
		AdventureMapLoader mapLoader = AdventureMapLoader.GetInstance();
		
		
		// cubeIdx advances once per level inside the chapter and once more in this header after
		// the gate. For example, levels 1–5 fill cubes 0–4, cube 5 gets the gate, and the next
		// chapter starts at cube 6.
		for (int cubeIdx=0,chapIdx=0; chapIdx < mapLoader.AdventureDataProperty.Count && cubeIdx < this.cubeMarkers.Count;  ++cubeIdx, ++chapIdx) 
		{
			ChapterData chapDat = mapLoader.AdventureDataProperty[chapIdx];
			
			for (int level = chapDat.FirstLevelId; level <= chapDat.LastLevelId; ++level) 
			{
				this.cubeMarkers[cubeIdx].LevelNumber = level;
				++cubeIdx;
			}
			
			// gates/marker are always the last item per chapter
			this.cubeMarkers[cubeIdx].LevelNumber = chapDat.GateId;
		}

		this.SetupCubeStars();
	}
	
	private void SetupCubeStars()
	{
	}
    

	public void LoadScene()
	{
		SceneTransitionManager.ChangeScene("IngameLoader", false);
	}
	
	private void OnApplicationQuit()
	{
        PlayerProfile.GetInstance().Save();
	}
}
