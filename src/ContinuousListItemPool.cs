/*
 * Keeps the row Transforms in a list ordered by pool position and a dictionary from each
 * GameObject's instance ID to its row component, so lookups avoid GetComponent. The controller
 * fills both in Refresh and clears them before every rebuild. Every index-based method uses the
 * list indexer, so an index outside 0 to ItemCount-1 throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContinuousListItemPool<TData> where TData : IContinuousListData
{
	private List<Transform> itemsPool;
	private Dictionary<int, ContinuousListItemAbstract<TData>> componentPool = new Dictionary<int, ContinuousListItemAbstract<TData>>();
	
	/// <summary>
	/// Initializes a new instance of the <see cref="ContinuousListItemPool"/> class.
	/// </summary>
	public ContinuousListItemPool()
	{
		itemsPool = new List<Transform>();
		componentPool = new Dictionary<int, ContinuousListItemAbstract<TData>>();
	}
	
	
	public int ItemCount{ get{ return itemsPool.Count; }}
		
	/// <summary>
	/// Adds the item to the list.
	/// </summary>
	/// <param name="newItem">
	/// A <see cref="Transform"/>
	/// </param>
	public void AddItem(Transform newItem)
	{
		// Insertion order becomes the pool index, which the controller also uses as the row's item
		// number.
		itemsPool.Add(newItem);
	}
	
	/// <summary>
	/// Gets the instance ID of the item's gameobject.
	/// </summary>
	/// <returns>
	/// The instance ID.
	/// </returns>
	/// <param name='index'>
	/// Index.
	/// </param>
	public int GetID(int index)
	{
		return itemsPool[index].gameObject.GetInstanceID();
	}
	
	/// <summary>
	/// Gets the item from pool.
	/// </summary>
	/// <param name="index">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="Transform"/>
	/// </returns>
	public Transform GetItemFromPool(int index, int poolSize)
	{
		// The caller's poolSize bounds the index; the controller passes the same value it used to
		// fill the pool, so the two agree.
		if(index >= 0 && index < poolSize)
		{
			// Fetching a row also activates it.
			itemsPool[index].gameObject.SetActive(true);
			return itemsPool[index];
		}
		
		// Null tells InitTableViewImp that the pool is used up.
		return null;
	}
	
	/// <summary>
	/// Gets the local position.
	/// </summary>
	/// <param name="index">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="Vector3"/>
	/// </returns>
	public Vector3 GetLocalPosition(int index)
	{
		return itemsPool[index].localPosition;
	}
	
	/// <summary>
	/// Sets the local position.
	/// </summary>
	/// <param name="index">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="localPosition">
	/// A <see cref="Vector3"/>
	/// </param>
	public void SetLocalPosition(int index, Vector3 localPosition)
	{
		itemsPool[index].localPosition = localPosition;
	}
	
	/// <summary>
	/// Sets the name of the gameobject.
	/// </summary>
	/// <param name="index">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="name">
	/// A <see cref="System.String"/>
	/// </param>
	public void SetObjectName(int index, string name)
	{
		itemsPool[index].name = name;
	}
	
	/// <summary>
	/// Compares the tag.
	/// </summary>
	/// <param name="index">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="tag">
	/// A <see cref="System.String"/>
	/// </param>
	public bool CompareTag(int index, string tag)
	{
		return itemsPool[index].CompareTag(tag);
	}
	
	/// <summary>
	/// Deactivate the specified gameobject.
	/// </summary>
	/// <param name="index">
	/// A <see cref="System.Int32"/>
	/// </param>
	public void Deactivate(int index)
	{
		itemsPool[index].gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Stores the component reference in a dictionary.
	/// This will be used to reduce GetComponent calls
	/// </summary>
	/// <param name="id">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="component">
	/// A <see cref="ContinuousListItemAbstract<TData>"/>
	/// </param>
	public void StoreComponentReference(int id, ContinuousListItemAbstract<TData> component)
	{
		// A duplicate ID is ignored and the first component stored is kept.
		if(componentPool.ContainsKey(id))
			return;
		
		componentPool.Add(id, component);
	}
	
	/// <summary>
	/// Gets the component reference stored in a dictionary.
	/// </summary>
	/// <param name="id">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="ContinuousListItemAbstract<TData>"/>
	/// </returns>
	public ContinuousListItemAbstract<TData> GetComponentReference(int id)
	{
		if(componentPool.ContainsKey(id))
			return componentPool[id];
		
		// A miss logs a warning and returns null; the scroll checks test for null, but other
		// callers use the result directly.
		UnityEngine.Debug.LogWarning("ContinuousListItemManager.GetComponentReference | No component for gameobject with id '"+id+"' found.");
		return null;
	}
	
	/// <summary>
	/// Gets the component reference stored in a Dictinary by Index.
	/// </summary>
	/// <param name="index">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="ContinuousListItemAbstract<TData>"/>
	/// </returns>
	public ContinuousListItemAbstract<TData> GetComponentReferenceByIndex(int index)
	{
		return GetComponentReference(GetID(index));
	}
	
	/// <summary>
	/// Clears the item pool.
	/// Call this if the list is to be refreshed.
	/// </summary>
	public void ClearItemPool()
	{
		for(int i = 0; i < itemsPool.Count; i++)
		{
			// Destroy takes effect later in the frame, but the list is emptied at once so new rows
			// start again from index 0.
			GameObject.Destroy(itemsPool[i].gameObject);
		}	
		itemsPool.Clear();
	}
	
	/// <summary>
	/// Clears the component pool.
	/// Call this if the list is to be refreshed.
	/// </summary>
	public void ClearComponentPool()
	{
		// Rebuilds the dictionary if it is null; otherwise empties it in place.
		if(componentPool == null)
			componentPool = new Dictionary<int, ContinuousListItemAbstract<TData>>();
		else if(componentPool.Count > 0)
			componentPool.Clear();
	}
}
