/*
 * Prepares the selected level's board data, counts tile instances across its boards, then loads
 * GameScene, asynchronously when a Pro licence is present.
 */
using UnityEngine;

using System.Collections;

public class IngameLoaderScreen : MonoBehaviour 
{
	void Start()
	{
		StartCoroutine(LoadIngameRoutine());
	}
	
	protected IEnumerator LoadIngameRoutine()
	{
		var rawData = AdventureMapLoader.GetInstance ().GetRawDCLevelData (PlayerProfile.GetInstance ().SelectedLevel);
		IngameDataLoader.GetInstance().LoadBoardData(rawData);
		// Each yield return 0 lets a frame pass between steps.
		yield return 0;
		
		//for the new shuffle
		IngameDataLoader.GetInstance().CountTileInstancesAcrossAllBoards();
		yield return 0;
		
		if(!DiggyCubesGameScene.DISABLE_LOGS)Debug.Log("Passing by Resource Destroyer.");
		
		if(Application.HasProLicense())
			Application.LoadLevelAsync("GameScene");
		else 
			Application.LoadLevel("GameScene");
	}
    

}
