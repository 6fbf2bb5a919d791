/*
 * Level settings read from JSON by JsonFx. The constructor fills every field with an empty or zero
 * value. Clone and CopyFrom make copies that share no gravity or cubesList objects, and LoadData
 * reads a named file through FileManager.
 */
using UnityEngine;
using System;
using PhysicsPuzzle.CustomTypes;
using JsonFx.Json;

namespace PhysicsPuzzle
{
	[System.Serializable]
	[JsonFx.Json.JsonName( "GameplayData") ]
	public class PhysicsPuzzleGameplayData
	{
		public string id;
		public string levelName;
		public string levelDescription;
		public string limitsID;
		public string objectivesID;
		public string containerID;
		public int maxTileCount;
		public PPVector2 gravity;
		public int[] cubesList;

		public PhysicsPuzzleGameplayData()
		{
			id = string.Empty;
			levelName = string.Empty;
			levelDescription = string.Empty;
			limitsID = string.Empty;
			objectivesID = string.Empty;
			containerID = string.Empty;
			maxTileCount = 0;
			gravity = new PPVector2(0,0);
			cubesList = new int[]{};
		}
		
		/// <summary>
		/// LoadData puts this folder before file names, so "level1" is read as
		/// "LevelData/level1.json"; BASE_PATH points at the same folder under StreamingAssets.
		/// </summary>
		private static string FILENAME = "LevelData/";
		public static string BASE_PATH = Application.dataPath + "/StreamingAssets/" + FILENAME;
		public static string FILE_EXT = ".json";

		public PhysicsPuzzleGameplayData Clone()
		{
			return new PhysicsPuzzleGameplayData() {
				id = this.id,
				levelName = this.levelName,
				levelDescription = this.levelDescription,
				limitsID = this.limitsID,
				objectivesID = this.objectivesID,
				containerID = this.containerID,
				maxTileCount = this.maxTileCount,
				gravity = new PPVector2(this.gravity.x , this.gravity.y),
				cubesList = (int[])this.cubesList.Clone()
			};
		}

		public void CopyFrom(PhysicsPuzzleGameplayData data)
		{
			this.id = data.id;
			this.levelName = data.levelName;
			this.levelDescription = data.levelDescription;
			this.limitsID = data.limitsID;
			this.objectivesID = data.objectivesID;
			this.containerID = data.containerID;
			this.maxTileCount = data.maxTileCount;
			this.gravity = new PPVector2(data.gravity.x , data.gravity.y);
			// A null cubesList stays null; otherwise the array is copied.
			this.cubesList = data.cubesList != null ? (int[])data.cubesList.Clone() : null;
		}
		
		public static PhysicsPuzzleGameplayData LoadData(string gameplayFileName)
		{
			string myStr = FileManager.LoadAppFile (FILENAME + gameplayFileName + FILE_EXT);
			
			JsonFx.Json.JsonReader reader = new JsonReader(myStr);
			PhysicsPuzzleGameplayData data = reader.Deserialize<PhysicsPuzzleGameplayData>();

			return data;
		}
	}
}
