/*
 * Recycles prefab instances instead of destroying them. Each prefab gets a Pool holding a FIFO
 * queue of inactive copies: Spawn takes one, or instantiates when the queue is empty, and Despawn
 * returns it. ObjectPool maps prefab to Pool for spawning and instance to Pool for despawning.
 * CreatePool must therefore run before PrecreateInstances or Spawn for that prefab, and only
 * instances it spawned can be despawned. Pools created with a parent group their idle copies under
 * one shared root object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{
	public class Pool
	{
		public Transform Prefab { get; private set; }
		
		public GameObject PoolParent { get; private set; }
		
		protected Queue<Transform> instances;
		
		public Pool(Transform original, bool hasParent = false)
		{
			Prefab = original;
			instances = new Queue<Transform>();
			if (hasParent)
			{
				PoolParent = new GameObject(original.name + "_POOL");
				PoolParent.transform.position = Vector3.zero;
			}
			else
			{
				PoolParent = null;
			}
		}
		
		public void DestroyInstances()
		{
			// Only queued idle instances are destroyed; instances currently spawned are not
			// tracked here and stay in the scene.
			foreach(Transform instance in instances)
			{
				if (instance != null && instance.gameObject != null)
					GameObject.Destroy(instance.gameObject);
			}
			instances.Clear();
			if (PoolParent != null)
			{
				GameObject.Destroy(PoolParent);
				PoolParent = null;
			}
		}
		
		public void PrecreateInstance(int count)
		{
			for (int a = 0; a < count; a++)
			{
				Transform instance = UnityEngine.Object.Instantiate(Prefab) as Transform;
				setInactive(instance);
				instances.Enqueue(instance);
			}
		}
		
		public virtual Transform Spawn(Vector3 position, Quaternion rotation)
		{
			Transform instance;
			if (instances.Count > 0)
			{
				instance = instances.Dequeue();
			}
			else
			{
				instance = UnityEngine.Object.Instantiate(Prefab) as Transform;
			}
			setActive(instance, position, rotation);
			return instance;
		}
		
		public void Despawn(Transform instance)
		{
			// Queue.Contains is a linear scan; it stops the same instance from being queued twice
			// and then spawned to two callers.
			if (instances.Contains(instance))
			{
				Debug.LogError("INSTANCE " + instance.name + " IS ALREADY IN POOL " + (PoolParent != null ? PoolParent.name : Prefab.name));
				return;				
			}
			setInactive(instance);
			instances.Enqueue(instance);
		}
		
		protected void setInactive(Transform instance)
		{
			if (PoolParent != null)
			{
				instance.parent = PoolParent.transform;
			}
			// Parked at float.MaxValue coordinates and deactivated; rotation and scale are reset
			// so a respawned copy carries no leftover transform.
			instance.position = new Vector3(float.MaxValue, float.MaxValue, 0);
			instance.rotation = Quaternion.identity;
            instance.localScale = Vector3.one;
			instance.gameObject.SetActive(false);
		}
		
		protected void setActive(Transform instance, Vector3 position, Quaternion rotation)
		{
			// Detaches from the pool parent before activating, so the spawned copy sits at the
			// scene root.
			instance.parent = null;
			instance.gameObject.SetActive(true);
			instance.position = position;
			instance.rotation = rotation;
		}
	}
	
	protected readonly Dictionary<Transform, Pool> prefabToPoolsLookup;
	
	protected readonly Dictionary<Transform, Pool> instanceToPoolLookup;
	
	protected GameObject mainPool;
	
	public ObjectPool()
	{
		prefabToPoolsLookup = new Dictionary<Transform, Pool>();
		instanceToPoolLookup = new Dictionary<Transform, Pool>();
		mainPool = null;
	}
	
	public virtual void CreatePool(Transform prefab, bool hasParent = false)
	{
		Pool pool = new Pool(prefab, hasParent);
		// Dictionary.Add throws if the prefab already has a pool.
		prefabToPoolsLookup.Add(prefab, pool);
		if (pool.PoolParent != null)
		{
			if (mainPool == null)
			{
				mainPool = new GameObject("ObjectPoolParent");
				mainPool.transform.position = Vector3.zero;
			}
			pool.PoolParent.transform.parent = mainPool.transform;
		}
	}
	
	public void DestroyPools()
	{
		foreach(KeyValuePair<Transform, Pool> poolKeyValue in prefabToPoolsLookup)
		{
			poolKeyValue.Value.DestroyInstances();
		}
		prefabToPoolsLookup.Clear();
		instanceToPoolLookup.Clear();
		if (mainPool != null)
		{
			GameObject.Destroy(mainPool);
			mainPool = null;
		}
	}
	
	public void PrecreateInstances(Transform prefab, int count)
	{
		Pool pool = getPool(prefab);
		pool.PrecreateInstance(count);
	}
	
	public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
	{
		Pool pool = getPool(prefab);
		Transform instance = pool.Spawn(position, rotation);
		// Recycled instances are already mapped from their first spawn, so only new ones are
		// added.
		if (!instanceToPoolLookup.ContainsKey(instance))
		{
			instanceToPoolLookup.Add(instance, pool);
		}
		return instance;
	}
	
	public void Despawn(Transform instance)
	{
		Pool pool;
		// Precondition: instance came from Spawn on this ObjectPool and DestroyPools has not run
		// since.
		instanceToPoolLookup.TryGetValue(instance, out pool);
		pool.Despawn(instance);
	}
	
	protected virtual Pool getPool(Transform prefab)
	{
		Pool pool;
		prefabToPoolsLookup.TryGetValue(prefab, out pool);
		return pool;
	}
}
