/*
 * Keeps one scene-wide instance that creates prefab copies by id and records each copy in a per-id
 * list. When the holder is destroyed, it destroys every copy it made and clears its static
 * reference.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCPrefabsHolder : MonoBehaviour
{
	private static DCPrefabsHolder _instance = null;

	public static DCPrefabsHolder Instance
	{
		get { 
			return _instance; 
		}
	}

	[SerializeField] GameObject whirlpoolPrefab;

	Dictionary<PREFAB_IDS, List<GameObject>> prefabInstances;

	public enum PREFAB_IDS
	{
		WHIRLPOOL
	}

	public GameObject InstantiatePrefab(PREFAB_IDS id)
	{
		GameObject ret = null;
		switch(id)
		{
		case PREFAB_IDS.WHIRLPOOL:
			ret = SafeInstantiate(id, whirlpoolPrefab);
			break;
		}

		return ret;
	}

	/// <summary>
	/// Returns null and records nothing when the prefab reference is unassigned. Otherwise it
	/// creates the id's list on first use.
	/// </summary>
	GameObject SafeInstantiate(PREFAB_IDS id, GameObject prefab)
	{
		if(prefab == null)
		{
			return null;
		}

		if(!prefabInstances.ContainsKey(id))
		{
			prefabInstances.Add(id, new List<GameObject>());
		}
		
		GameObject whirlpool = Instantiate(prefab) as GameObject;
		prefabInstances[id].Add(whirlpool);

		return whirlpool;
	}

	void Awake()
	{
		_instance = this;

		// Created here, so InstantiatePrefab must not be called before this Awake has run.
		prefabInstances = new Dictionary<PREFAB_IDS, List<GameObject>>();
	}

	void OnDestroy()
	{
		// Log
		Debug.LogWarning("DCPrefabsHolder Singleton removed instance reference");

		// Destroy all prefabs
		foreach(KeyValuePair<PREFAB_IDS, List<GameObject>> prefabList in prefabInstances)
		{
			foreach(GameObject prefab in prefabList.Value)
			{
				Destroy(prefab);
			}
			prefabList.Value.Clear();
		}
		prefabInstances.Clear();

		_instance = null;
	}

}
