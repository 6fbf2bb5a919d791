/*
 * Limit definitions, each a type name and a numeric value, loaded from "LimitsData/<name>.json"
 * through FileManager and read by JsonFx.
 */
using UnityEngine;
using System.IO;
using System;
using JsonFx.Json;

namespace PhysicsPuzzle
{
	[System.Serializable]
	[JsonFx.Json.JsonName( "LimitsData") ]
	public class PhysicsPuzzleLimitsData
	{
		public string id = string.Empty;
		
		[JsonFx.Json.JsonName( "Limit") ]
		[System.Serializable]
		public class LimitData
		{
			public string limitType;
			public float limitValue;
		}
		/// <summary>
		/// Starts as an empty array, not null.
		/// </summary>
		public LimitData[] limitData = new LimitData[0];
		
		public static string BASE_PATH = Application.dataPath + "/StreamingAssets/LimitsData/";
		private static string FILE_EXT = ".json";
		
		public static PhysicsPuzzleLimitsData LoadData(string limitsFileName)
		{
			string myStr = FileManager.LoadAppFile("LimitsData/" + limitsFileName + FILE_EXT);
			
			JsonReaderSettings settings = new JsonReaderSettings();
			settings.TypeHintName = "__Type";
			
			JsonFx.Json.JsonReader reader = new JsonReader(myStr);
			PhysicsPuzzleLimitsData data = reader.Deserialize<PhysicsPuzzleLimitsData>();

			return data;
		}
	}
}
