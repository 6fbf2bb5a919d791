/*
 * Lays rows out left to right in steps of CellWidth, with the pool sized from the panel's clip
 * width. Recycling starts from the row that just went invisible. Scrolling forward, once the
 * following data row is visible, it walks back through tracked rows and sends each invisible one
 * PoolSize data positions ahead, PoolSize widths to the right. Scrolling back mirrors this to the
 * left. Positions, names and content change through the controller's PrepareListItemWithIndex,
 * which also re-keys the shared tracker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HorizontalListBehaviour<TData> : ContinuousListBehaviourAbstract<TData> where TData : IContinuousListData
{
		
	/// <summary>
	/// Scratch values reset at the start of each scroll pass.
	/// </summary>
	private int indexToCheck;
	private ContinuousListItemAbstract<TData> infItem;
	/// <summary>
	/// Optional; looked up on the table grid and left null when absent.
	/// </summary>
	private UICenterOnChild centerOnChild;
	/// <summary>
	/// Initializes a new instance of the <see cref="HorizontalListBehaviour"/> class.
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
	public HorizontalListBehaviour(Hashtable dataTracker, ContinuousListItemPool<TData> itemManager, ContinuousListAbstract<TData> controller) : base(dataTracker, itemManager, controller)
	{
		ResolveCenterOnChildReference();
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
		for(int i = 0; i < itemManager.ItemCount; i++)
		{
			Vector3 position = itemManager.GetLocalPosition(i);
			// Places row i at x = CellWidth/2 + i*CellWidth, keeping y and z; with width 100 the
			// rows sit at 50, 150, 250 and so on.
			itemManager.SetLocalPosition(i, new Vector3((controller.CellWidth/2) + (i*controller.CellWidth), position.y, position.z));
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
	/// Behaviour invoked when a scroll/drag goes foward
	/// </summary>
	/// <param name="itemDataIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	public override void ProcessScrollNext(int itemDataIndex)
	{
		indexToCheck = 0;
		infItem = null;
				
		// Recycling forward needs the next data row to be tracked and visible, which shows the
		// view has moved past the reporting row.
		if(dataTracker.ContainsKey(itemDataIndex+1))
		{
			infItem = itemManager.GetComponentReference(itemManager.GetID((int)dataTracker[itemDataIndex+1]));
			if(infItem != null && infItem.VerifyVisibility())
			{
				// Integer division, so an ExtraBuffer of 1 starts at the reporting row itself and
				// a buffer of 4 starts two rows back.
				indexToCheck = itemDataIndex - (controller.ExtraBuffer/2);
				if(dataTracker.ContainsKey(indexToCheck))
				{
					// Walks backward and stops at the first untracked index, so only the unbroken
					// run of rows behind the start is examined.
					for(int index = indexToCheck; index >= 0; index--)
					{
						if(dataTracker.ContainsKey(index))
						{
							infItem = itemManager.GetComponentReference(itemManager.GetID((int)dataTracker[index]));
							// An invisible row moves only if its target stays within the data.
							// With PoolSize 7 and DataCount 20, index 3 goes to 10, while index 13
							// would need 20 and stays.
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
	/// Behaviour invoked when a scroll/drag goes back
	/// </summary>
	/// <param name="itemDataIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	public override void ProcessScrollBack(int itemDataIndex)
	{
		indexToCheck = 0;
		infItem = null;
				
		// Recycling back needs the previous data row to be tracked and visible.
		if(dataTracker.ContainsKey(itemDataIndex-1))
		{
			infItem = itemManager.GetComponentReferenceByIndex((int)dataTracker[itemDataIndex-1]);
			if(infItem != null && infItem.VerifyVisibility())
			{
				indexToCheck = itemDataIndex + (controller.ExtraBuffer/2);
				if(dataTracker.ContainsKey(indexToCheck))
				{				
					for(int index = indexToCheck; index < controller.DataCount; index++)
					{
						if(dataTracker.ContainsKey(index))
						{
							infItem = itemManager.GetComponentReferenceByIndex((int)dataTracker[index]);
							// The target index must be 0 or more; for example, index 10 with
							// PoolSize 7 goes to 3, while index 5 stays.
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
		// Rows that fit the clip width, rounded down, plus ExtraBuffer; a 640 wide clip with 100
		// wide cells gives 6 + 1 = 7.
		return (int)(panel.baseClipRegion.z/controller.CellWidth) + controller.ExtraBuffer;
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
		// Shifts the row one whole pool span, left when moving to an earlier data index and right
		// otherwise; with pool 7 and width 100 that is 700 units.
		if(newIndex < oldIndex)
		{
			nextPosition -= new Vector3(controller.PoolSize*controller.CellWidth,0,0);
		}else{
			nextPosition += new Vector3(controller.PoolSize*controller.CellWidth,0,0);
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
			// controller.TableGrid must be assigned, as this runs from the constructor.
			centerOnChild = controller.TableGrid.GetComponent<UICenterOnChild>();
		}
		
		if(centerOnChild != null && controller != null)
			centerOnChild.enabled = controller.EnableCenterOnChild;
		
	}
}
