/*
 * Objective definition with a type, the cubes it requires by type and quantity, and a duration,
 * loaded from "ObjectivesData/<name>.json" through FileManager and read by JsonFx.
 */
using UnityEngine;
using System;
using JsonFx.Json;
using PhysicsPuzzle.CustomTypes;

namespace PhysicsPuzzle
{
	[System.Serializable]
	[JsonFx.Json.JsonName( "ObjectivesData") ]
	public class PhysicsPuzzleObjectivesData
	{
		public string id = string.Empty;
		public string type = string.Empty;
		
		[JsonFx.Json.JsonName( "RequireCubesData") ]
		[System.Serializable]
		public class RequireCubesData
		{
			public string type;
			public int quantity;
		}
		
		/// <summary>
		/// Starts as an empty array; duration starts at 0.
		/// </summary>
		public RequireCubesData[] requiredCubes = new RequireCubesData[0];

		public float duration = 0;
		
		private static string FILENAME = "ObjectivesData/";
		public static string BASE_PATH = Application.dataPath + "/StreamingAssets/" + FILENAME;
		private static string FILE_EXT = ".json";
		
		public static PhysicsPuzzleObjectivesData LoadData(string objectiveFileName)
		{
			string myStr = FileManager.LoadAppFile (FILENAME + objectiveFileName + FILE_EXT);
			
			JsonFx.Json.JsonReader reader = new JsonReader(myStr);
			PhysicsPuzzleObjectivesData data = reader.Deserialize<PhysicsPuzzleObjectivesData>();

			return data;
		}
	}
}
