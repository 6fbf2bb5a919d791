/*
 * Reads a level's walls and spawn areas from a JSON file under StreamingAssets/ContainerData and
 * deserializes it with JsonFx into this class and its nested WallData and SpawnArea types. It then
 * rebuilds them under the scene's WallContainer and SpawnContainer objects. LoadData checks that
 * both containers exist before touching the file, then passes their transforms to
 * PopulateTransformObject. That method clears each container's children and creates one collider
 * object per wall and one SpawnPoint object with two corner children per spawn area. Vectors are
 * stored as float arrays in x, y, z order, with w added for rotations.
 */
using UnityEngine;
using System;
using System.IO;
using JsonFx;
using JsonFx.Json;

namespace PhysicsPuzzle
{
	/// <summary>
	/// This is a class designed to make the process of loading levels a bit simpler.
	/// 
	/// It saves only what is necessary to properly recreate the setup: the walls and the spawn areas.
	/// 
	/// Make sure the scene holds the 'WallContainer' and 'SpawnContainer' objects.
	/// In order to load, call LoadData() with the container file name.
	/// </summary>
	[Serializable]
	[JsonName("ContainerData")]
	public class PhysicsPuzzlePhysicalData
	{
		// where json format data is stored.
		public static string BASE_PATH = Application.dataPath + "/StreamingAssets/" + "ContainerData/";
		// file format.
		private static string FILE_EXT = ".json";
		// id of level.
		public string id = string.Empty;
		// texture name of background.
		public string bgTextureName = string.Empty;
		// save all wall data.
		public WallData[] wallData = new WallData[0];
		// save spawn area data.
		public SpawnArea[] spawnArea = new SpawnArea[0];

		// custom data class for a wall
		[Serializable]
		[JsonName("WallData")]
		public class WallData
		{
			/// <summary>
			/// Wall positions and scale take three floats, the rotation four (x, y, z, w) and the
			/// collider size and center two each; an array shorter than that makes
			/// PopulateTransformObject throw when it reads past the end.
			/// </summary>
			public string name;
			public float[] worldPosition;
			public float[] worldRotation;
			public float[] localScale;
			public float[] boxSize;
			public float[] boxCenter;
		}

		// custom data class for spawn area.
		[Serializable]
		[JsonName("SpawnArea")]
		public class SpawnArea
		{
			/// <summary>
			/// The corners are three-float world positions for the area's Point1 and Point2
			/// children.
			/// </summary>
			public string name;
			public float[] point1Position;
			public float[] point2Position;
		}

		/// <summary>
		/// The file read is BASE_PATH + containerFileName + FILE_EXT, so "Level1" becomes
		/// .../StreamingAssets/ContainerData/Level1.json.
		/// </summary>
		public static PhysicsPuzzlePhysicalData LoadData(string containerFileName)
		{
			GameObject gobjWallParent;
			GameObject gobjSpawnParent;

			// check requirements.
			if (!CheckForRequirements(out gobjWallParent, out gobjSpawnParent))
			{
				// Nothing is read or built; the caller gets a fresh instance whose wall and spawn
				// arrays are empty.
				return new PhysicsPuzzlePhysicalData();
			}

			// Read the data from Json format file.
			StreamReader reader = new StreamReader(BASE_PATH + containerFileName + FILE_EXT);
			// The StreamReader constructor throws if the file or folder is missing, so a bad name
			// ends in an exception rather than an empty result.
			string fileContent  = reader.ReadToEnd();
			
			// close the ref.
			reader.Close();

			// setting the JSON reader format.
			{
				JsonReaderSettings settings	= new JsonReaderSettings ();
				settings.TypeHintName		= "__Type";
			}

			// Reading processes.
			JsonReader jsonReader = new JsonReader(fileContent);
			PhysicsPuzzlePhysicalData data = jsonReader.Deserialize<PhysicsPuzzlePhysicalData>();
			
			// rebuild the scene objects.
			data.PopulateTransformObject (gobjWallParent.transform, gobjSpawnParent.transform);
			return data;
		}

		// check for required game objects, otherwise loading progress is met with failure.
		public static bool CheckForRequirements(out GameObject gobjWall, out GameObject gobjSpawn)
		{
			// GameObject.Find matches by name among active objects only, so an inactive container
			// counts as missing.
			gobjWall 				= GameObject.Find("WallContainer");
			gobjSpawn 				= GameObject.Find("SpawnContainer");

			// check for errors.
			if (gobjWall == null || gobjSpawn == null) {
				Debug.LogError("PhysicsPhysicalData:  Both 'WallContainer', 'SpawnContainer' and 'BGTexture' should exist in order to continue operation");
				return false;
			}

			// everything is found.
			return true;
		}

		// populate the transform data to proper variables
		public void PopulateTransformObject(Transform transformWallObject, Transform transformSpawnObject)
		{
			// destroy all existing child in wall object
			while (transformWallObject.childCount > 0) 
			{
				// DestroyImmediate removes the child at once, so childCount falls on each pass; a
				// deferred Destroy would leave the count unchanged and the loop would not end.
				UnityEngine.Object.DestroyImmediate(transformWallObject.GetChild(0).gameObject, false);
			}

			// reading each wall data.
			for (int i = 0; i < wallData.Length; i++) 
			{
				// reconstruct a wall
				GameObject wallObject = new GameObject(wallData[i].name);

				// position from the data.
				wallObject.transform.parent		= transformWallObject;
				// The parent is set first, so position and rotation are applied as world values
				// while localScale is relative to WallContainer.
				wallObject.transform.position	= this.Float3ToVector3(wallData[i].worldPosition);
				wallObject.transform.rotation	= this.Float4ToQuaternion(wallData[i].worldRotation);
				wallObject.transform.localScale	= this.Float3ToVector3(wallData[i].localScale);

				// add the component.
				BoxCollider2D boxCollider2D		= wallObject.AddComponent<BoxCollider2D>();
				// Center and size are in the wall's local space and are therefore scaled by its
				// localScale.
				boxCollider2D.center			= this.Float2ToVector2(wallData[i].boxCenter);
				boxCollider2D.size				= this.Float2ToVector2(wallData[i].boxSize);
			}

			// destroy all existing child in spawn object
			while (transformSpawnObject.childCount > 0) 
			{
				UnityEngine.Object.DestroyImmediate(transformSpawnObject.GetChild(0).gameObject, false);
			}
			
			// reading each spawn area data.
			for (int i = 0; i < spawnArea.Length; i++) 
			{
				// reconstruct a spawn area
				GameObject spawnAreaObject = new GameObject(spawnArea[i].name);				
				spawnAreaObject.transform.parent		= transformSpawnObject;
				// With the area at the world origin, each corner's saved world position equals the
				// localPosition that SpawnPoint reads, provided SpawnContainer has no rotation or
				// scale.
				spawnAreaObject.transform.position		= Vector3.zero;

				// Point 1 object.
				GameObject spawnPointObject1		= new GameObject("Point1");
				spawnPointObject1.transform.parent	= spawnAreaObject .transform;
				spawnPointObject1.transform.position	= this.Float3ToVector3(spawnArea[i].point1Position);

				// Point 2 object.
				GameObject spawnPointObject2		= new GameObject("Point2");
				spawnPointObject2.transform.parent	= spawnAreaObject .transform;
				spawnPointObject2.transform.position	= this.Float3ToVector3(spawnArea[i].point2Position);
				
				// add the component.
				SpawnPoint spawnPoint				= spawnAreaObject.AddComponent<SpawnPoint>();
				spawnPoint.spawnCorner1				= spawnPointObject1;
				spawnPoint.spawnCorner2				= spawnPointObject2;
			}
		}

		/* Some utility helper functions */
		private Quaternion Float4ToQuaternion(float[] float4)
		{
			// Values are used as stored, without normalizing.
			return new Quaternion(float4[0], float4[1], float4[2], float4[3]);
		}
		
		private float[] QuaternionToFloat4(Quaternion quat)
		{
			return new float[] {quat.x, quat.y, quat.z, quat.w};
		}
		
		private Vector3 Float3ToVector3(float[] float3)
		{
			return new Vector3(float3[0], float3[1], float3[2]);
		}
		
		private float[] Vector3ToFloat3(Vector3 vect3)
		{
			return new float[] {vect3.x, vect3.y, vect3.z};
		}
		
		private float[] Vector2ToFloat2(Vector2 vect2)
		{
			return new float[] {vect2.x, vect2.y};
		}
		
		private Vector2 Float2ToVector2(float[] float2)
		{
			return new Vector2(float2[0], float2[1]);
		}
	}
}
