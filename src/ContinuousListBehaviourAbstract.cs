/*
 * The base for layout strategies. It holds the controller, the shared data tracker and the row
 * pool that the controller passes in, so both sides read and change the same data index to item
 * number mapping. Subclasses decide the pool size, the initial row placement, where a recycled row
 * moves and which off-screen rows to recycle when the list scrolls forward or back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ContinuousListBehaviourAbstract<TData> : IContinuousListBehaviour where TData : IContinuousListData{
	
	protected ContinuousListAbstract<TData> controller;
	
	/// <summary>
	/// The same Hashtable instance as the controller's dataTracker; the controller clears it in
	/// place rather than replacing it, so this reference stays valid across InitView calls.
	/// </summary>
	protected Hashtable dataTracker;
	
	/// <summary>
	/// Shared with the controller; it is only replaced there when null, so the reference held here
	/// stays current.
	/// </summary>
	protected ContinuousListItemPool<TData> itemManager;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="ContinuousListBehaviourAbstract"/> class.
	/// </summary>
	/// <param name="dataTracker">
	/// A <see cref="Hashtable"/>
	/// </param>
	/// <param name="itemManager">
	/// A <see cref="ContinuousListItemPool"/>
	/// </param>
	/// <param name="controller">
	/// A <see cref="ContinuousListAbstract<TData>"/>
	/// </param>
	public ContinuousListBehaviourAbstract(Hashtable dataTracker, ContinuousListItemPool<TData> itemManager, ContinuousListAbstract<TData> controller)
	{
		this.dataTracker = dataTracker;
		this.itemManager = itemManager;
		this.controller = controller;
	}
	
	/// <summary>
	/// Behaviour invoked on RepositionList
	/// Call it manually through script.
	/// </summary>
	/// <returns>
	/// A <see cref="IEnumerator"/>
	/// </returns>
	public abstract IEnumerator Reposition();
	
	/// <summary>
	/// Behaviour invoked when a scroll/drag goes foward
	/// </summary>
	/// <param name="itemDataIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	public abstract void ProcessScrollNext(int itemDataIndex);
	
	/// <summary>
	/// Behaviour invoked when a scroll/drag goes back
	/// </summary>
	/// <param name="itemDataIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	public abstract void ProcessScrollBack(int itemDataIndex);
	
	/// <summary>
	/// calculates the size to be used for the item pool
	/// </summary>
	/// <param name="panel">
	/// A <see cref="UIPanel"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	public abstract int CalculatePoolSize(UIPanel panel);
	
	/// <summary>
	///calculates the position to move the item to 
	/// </summary>
	/// <param name="itemIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="newIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="oldIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <returns>
	/// A <see cref="Vector3"/>
	/// </returns>
	public abstract Vector3 GetNextLocalPosition(int itemIndex, int newIndex, int oldIndex);
	
}
