/*
 * Stacks rows top to bottom under an NGUI UITable, with the pool sized from the panel's clip
 * height. Reposition lays out the table, resets the scroll view to its start and places each row
 * one CellHeight lower than the last. When a row goes invisible, the scroll checks find tracked,
 * invisible rows on the far side and send them PoolSize data positions away through the
 * controller. A row moves down one pool span for later data and up for earlier data, and the
 * shared tracker is re-keyed to match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VerticalListBehaviour<TData> : ContinuousListBehaviourAbstract<TData> where TData : IContinuousListData
{
	private int indexToCheck;
	private ContinuousListItemAbstract<TData> infItem;
	private Transform tableTransform;
	/// <summary>
	/// Required; Reposition calls it and its transform without null checks, so a missing UITable is
	/// only logged here and fails later.
	/// </summary>
	private UITable table;
	private UICenterOnChild centerOnChild;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="VerticalListBehaviour"/> class.
	/// </summary>
	/// <param name="dataTracker">
	/// A <see cref="Hashtable"/>
	/// </param>
	/// <param name="itemManager">
	/// A <see cref="ContinuousListItemPool<TData>"/>
	/// </param>
	/// <param name="controller">
	/// A <see cref="ContinuousListAbstract<TData>"/>
	/// </param>
	public VerticalListBehaviour(Hashtable dataTracker, ContinuousListItemPool<TData> itemManager, ContinuousListAbstract<TData> controller) : base(dataTracker, itemManager, controller)
	{
		ResolveCenterOnChildReference();
		table = controller.TableGrid.GetComponent<UITable>();
		tableTransform = table != null ? table.transform : null;
		
		if(table == null)
			UnityEngine.Debug.LogError("VerticalListBehaviour | controller's table grid reference doesn't seem to have UITable componenet attached to it.");
	}
	
	/// <summary>
	/// Behaviour invoked on RepositionList
	/// Call it manually through script.
	/// </summary>
	/// <returns>
	/// A <see cref="IEnumerator"/>
	/// </returns>
	public override IEnumerator Reposition()
	{
		table.Reposition();
		// Resets the table's world x to 0, keeping y and z.
		tableTransform.position = new Vector3(0, tableTransform.position.y, tableTransform.position.z);
		// Drag amount (0, 0) moves the scroll view back to its start before the rows are placed.
		controller.ScrollView.SetDragAmount(0, 0, false);
					
		for(int i = 0; i < itemManager.ItemCount; i++)
		{
			Vector3 position = itemManager.GetLocalPosition(i);
			// Row i goes to y = -(CellHeight/2 + i*CellHeight) with x 0; with height 80 that is
			// -40, -120, -200 and so on.
			itemManager.SetLocalPosition(i, new Vector3(0, -((controller.CellHeight/2) + (i*controller.CellHeight)), position.z));
		}
		ResolveCenterOnChildReference();
		
		if(centerOnChild != null)
		{
			// Always switched off first, and turned back on only when EnableCenterOnChild is set.
			centerOnChild.enabled = false;

			if(controller.EnableCenterOnChild)
			{
				centerOnChild.enabled = false;
				centerOnChild.enabled = true;
			}
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Behaviour invoked when a scroll/drag goes back
	/// </summary>
	/// <param name="itemDataIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	public override void ProcessScrollBack(int itemDataIndex)
	{
		indexToCheck = 0;
		infItem = null;
		
		// Recycling back needs the previous data row to be tracked and visible, showing the view
		// has moved up.
		if(dataTracker.ContainsKey(itemDataIndex-1))
		{
			infItem = itemManager.GetComponentReferenceByIndex((int)dataTracker[itemDataIndex-1]);
			if(infItem != null && infItem.VerifyVisibility())
			{
				// Integer division of ExtraBuffer sets how many rows below the reporting row the
				// walk begins; a buffer of 1 adds nothing.
				indexToCheck = itemDataIndex + (controller.ExtraBuffer/2);
				if(dataTracker.ContainsKey(indexToCheck))
				{				
					for(int index = indexToCheck; index < controller.DataCount; index++)
					{
						if(dataTracker.ContainsKey(index))
						{
							infItem = itemManager.GetComponentReferenceByIndex((int)dataTracker[index]);
							// Moves an invisible row PoolSize positions earlier only if that index
							// is 0 or more; with PoolSize 7, index 12 goes to 5.
							if(infItem != null && !infItem.VerifyVisibility() && index-controller.PoolSize > -1 && index < controller.DataCount)
							{
								controller.PrepareListItemWithIndex((int)dataTracker[index], index-controller.PoolSize, index);
							}
						}else
							break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Behaviour invoked when a scroll/drag goes foward
	/// </summary>
	/// <param name="itemDataIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	public override void ProcessScrollNext(int itemDataIndex)
	{
		indexToCheck = 0;
		infItem = null;
				
		// Recycling forward needs the next data row to be tracked and visible.
		if(dataTracker.ContainsKey(itemDataIndex+1))
		{
			infItem = itemManager.GetComponentReference(itemManager.GetID((int)dataTracker[itemDataIndex+1]));
			if(infItem != null && infItem.VerifyVisibility())
			{
				indexToCheck = itemDataIndex - (controller.ExtraBuffer/2);
				if(dataTracker.ContainsKey(indexToCheck))
				{
					// Walks upward through the unbroken run of tracked rows and stops at the first
					// gap.
					for(int index = indexToCheck; index >= 0; index--)
					{
						if(dataTracker.ContainsKey(index))
						{
							infItem = itemManager.GetComponentReference(itemManager.GetID((int)dataTracker[index]));
							// The target index+PoolSize must stay below DataCount; with PoolSize 7
							// and DataCount 20, index 12 stays because 19 is fine but index 13
							// would need 20.
							if(infItem != null && !infItem.VerifyVisibility() && index+controller.PoolSize < controller.DataCount && index > -1)
							{
								controller.PrepareListItemWithIndex((int)dataTracker[index], index+controller.PoolSize, index);
							}
						}else
							break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// calculates the size to be used for the item pool
	/// </summary>
	/// <param name="panel">
	/// A <see cref="UIPanel"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
	public override int CalculatePoolSize(UIPanel panel)
	{
		// Rows that fit the clip height, rounded down, plus ExtraBuffer; a 400 high clip with 80
		// high cells gives 5 + 1 = 6.
		return (int)(panel.baseClipRegion.w/controller.CellHeight) + controller.ExtraBuffer;
	}
	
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
	public override Vector3 GetNextLocalPosition(int itemIndex, int newIndex, int oldIndex)
	{
		Vector3 nextPosition = itemManager.GetLocalPosition(itemIndex);
		// Earlier data moves the row up one pool span, later data moves it down; with pool 6 and
		// height 80 that is 480 units.
		if(newIndex < oldIndex)
		{
			nextPosition += new Vector3(0,controller.PoolSize*controller.CellHeight,0);
		}else{
			nextPosition -= new Vector3(0,controller.PoolSize*controller.CellHeight,0);
		}
		return nextPosition;
	}
	
	/// <summary>
	/// Resolves the center on child reference.
	/// </summary>
	private void ResolveCenterOnChildReference()
	{
		if(centerOnChild == null)
		{
			centerOnChild = controller.TableGrid.GetComponent<UICenterOnChild>();
		}
		
		if(centerOnChild != null && controller != null)
			centerOnChild.enabled = controller.EnableCenterOnChild;
		
	}
}
