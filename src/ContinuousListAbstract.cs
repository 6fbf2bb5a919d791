/*
 * A MonoBehaviour base that shows a long list with a fixed pool of row objects. Refresh builds
 * poolSize inactive clones of itemPrefab under tableGrid, with the size taken from the scroll
 * panel's clip region by the layout behaviour. InitTableViewImp then activates rows for the data
 * from startIndex onward, binds each one to a data index, and records data index to item number in
 * dataTracker. That table is shared with the vertical or horizontal behaviour. When a row reports
 * that it has left view, ItemIsInvisible asks the behaviour to recycle off-screen rows, which call
 * back into PrepareListItemWithIndex to move, rebind and re-key them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Subclasses supply UpdateData; the prefab must carry a component deriving from
/// ContinuousListItemAbstract&lt;TData&gt;, since Refresh reads it with GetComponent.
/// </summary>
public abstract class ContinuousListAbstract<TData> : MonoBehaviour, IContinuousList<TData> where TData : IContinuousListData 
{
	#region GUI reference
	/// <summary>
	/// The list item Prefab. Cannot be null.
	/// </summary>
	[SerializeField]
	protected Transform itemPrefab;
	/// <summary>
	/// The table grid.
	/// </summary>
	[SerializeField]
	protected Transform tableGrid;
	/// <summary>
	/// The scroll view reference.
	/// </summary>
	[SerializeField]
	protected UIScrollView draggablePanel;
	#endregion
	
	#region Variables 
	/// <summary>
	/// The prefab's tag must equal this value; ItemIsInvisible only reads a row's data index when
	/// the tag matches.
	/// </summary>
	protected const string listItemTag = "listItem"; 
	/// <summary>
	/// The height of 1 list item.
	/// </summary>
	[SerializeField]
	protected float cellHeight;
	/// <summary>
	/// The width of 1 list item.
	/// </summary>
	[SerializeField]
	protected float cellWidth;
	
	/// <summary>
	/// Should list items try to center on after a scroll/drag is performed?
	/// </summary>
	[SerializeField]
	protected bool enableCenterOnChild;
	/// <summary>
	/// The scroll type.
	/// Vertical or Horizontal.
	/// </summary>
	[SerializeField]
	protected ScrollType scrollType;
	
	/// <summary>
	/// The starting list index.
	/// </summary>
	protected int startIndex;
	/// <summary>
	/// The number of list items to be used; recycled list items are to be used to populate this number of list items.
	/// </summary>
	protected int poolSize;
	
	/// <summary>
	/// Gates the empty-data warning in RefreshView and the pool-size log in Refresh.
	/// </summary>
	[SerializeField]
	protected bool enableLog = true;
	/// <summary>
	///  Used to offset effects with slow scroll/drag
	/// </summary>
	[SerializeField]
	protected int extraBuffer = 1;
	
	/// <summary>
	/// Set from scrollType in Awake or ResolveInitializationRequisites, and built with the same
	/// dataTracker and itemManager instances this class uses.
	/// </summary>
	protected IContinuousListBehaviour listBehaviour;
	protected ContinuousListItemPool<TData> itemManager;
	
	/// <summary>
	/// The list of data used to instantiate or Init list items.
	/// </summary>
	protected List<TData> originalData = new List<TData>();
	/// <summary>
	/// Working copy indexed by data index; DataCount and row population read this list, and
	/// originalData is what RefreshView reloads from.
	/// </summary>
	protected List<TData> dataList = new List<TData>();
	
	/// <summary>
	/// Tracks the index of the item currently placed on this position.
	/// </summary>
	protected Hashtable dataTracker = new Hashtable();
	
	/// <summary>
	/// Is the list currently updating? A do not touch variable. 
	/// </summary>
	protected bool isUpdatingList;
	#endregion
	
	public enum ScrollType
	{
		Vertical,
		Horizontal
	}
	
	#region Property
	public bool EnableCenterOnChild{ get{ return enableCenterOnChild;} }
	public int PoolSize{ get { return poolSize; } }
	public int ExtraBuffer{ get{ return extraBuffer;} }
	/// <summary>
	/// Counts dataList, not originalData.
	/// </summary>
	public int DataCount{ get { return dataList.Count; }}
	public float CellHeight{ get{ return cellHeight; } }
	public float CellWidth{ get{ return cellWidth; } }
	public Transform TableGrid
	{
		get{ return tableGrid; }
	}
	public UIScrollView ScrollView
	{
		get{ return draggablePanel; }	
	}
	
	#endregion
		
	/// <summary>
	/// The behaviour constructors read TableGrid, so tableGrid must be assigned before Awake runs;
	/// a missing or mistagged prefab is only logged.
	/// </summary>
	private void Awake()
	{
		itemManager = new ContinuousListItemPool<TData>();
		
		if(scrollType == ScrollType.Vertical)
			listBehaviour = new VerticalListBehaviour<TData>(dataTracker, itemManager, this);
		else if(scrollType == ScrollType.Horizontal)
			listBehaviour = new HorizontalListBehaviour<TData>(dataTracker, itemManager, this);
		
		if(itemPrefab == null)
			UnityEngine.Debug.LogError("ContinuousListController.Start | itemPrefab is not assigned");
		else if(!itemPrefab.tag.Equals(listItemTag))
			UnityEngine.Debug.LogError("ContinuousListController.Start | itemPrefab tag should be "+listItemTag);
	}
	
	#region Interface Implmentation
	public void InitView(List<TData> inDataList, int inStartIndex = 0)
	{
		InitTableViewImp(inDataList, inStartIndex);
	}
	
	/// <summary>
	/// Item rows only run visibility checks while this value is above zero. A vertical list checks
	/// only while it is moving, a horizontal list checks every frame because it always returns 1,
	/// and -1 is returned only for a scrollType outside the two enum values.
	/// </summary>
	public virtual float GetNormalizedScrollMomentum()
	{
		if(scrollType == ScrollType.Vertical)
			return Mathf.Abs(draggablePanel.currentMomentum.y);
		else if(scrollType == ScrollType.Horizontal)
			return 1f;
		
		return -1f;
	}

	#endregion
		
	#region virtual
	/// <summary>
	/// Function to set the initial index of the list.
	/// </summary>
	/// <param name="inStartIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	public virtual void SetStartIndex(int inStartIndex)
	{
		// GetJumpIndexForItem returns its input unchanged, so this just stores the index for a
		// later RefreshView() call.
		startIndex = GetJumpIndexForItem(inStartIndex);
	}
	
	/// <summary>
	/// Sets the initial data of the list.
	/// This is used to instantiate and populate list items.
	/// </summary>
	/// <param name="inDataList">
	/// A <see cref="List<TData>"/>
	/// </param>
	public virtual void SetInitData(List<TData> inDataList)
	{
		originalData = new List<TData>(inDataList);
	}
	
	/// <summary>
	/// Function to be called if the list needs to be repopulated with the same data.
	/// If the list is already populated with new data, the new data will be used to populate the list rather than the same data.
	/// </summary>
	/// <param name="startFromIndex">
	/// A <see cref="System.Int32"/>
	/// Overrides the starting index.
	/// Default value is -1, which validates to use starIndex value
	/// </param>
	public virtual void RefreshView(int startFromIndex = -1)
	{
		if(enableLog)
		{
			if(originalData == null || originalData.Count == 0)
			{
				UnityEngine.Debug.LogWarning("InfiniteListPopulator.InitTableView() trying to refresh with no data");

			}
		}
		// A negative argument falls back to startIndex. For example, after InitView(data, 5),
		// RefreshView() starts again at row 5.
		InitView(originalData, startFromIndex < 0 ? startIndex : startFromIndex);
	}
	
	/// <summary>
	/// Clears the list of items.
	/// </summary>
	public virtual void Clear()
	{
		// Only hides the pooled rows; dataList and dataTracker keep their contents.
		for(int i = 0; i < itemManager.ItemCount; i++)
		{
			itemManager.Deactivate(i);
		}
	}
	
	public void RunVisibilityCheck(int itemNumber)
	{
		// Started by method name, so the coroutine's name and its int parameter must stay as they
		// are.
		StartCoroutine("ItemIsInvisible", itemNumber);
	}
	#endregion
		
	#region Internals
	/// <summary>
	/// The actual initialization of the TableView implementer
	/// </summary>
	/// <param name="inDataList">
	/// A <see cref="System.Object"/>
	/// </param>
	/// <param name="inStartIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	protected void InitTableViewImp(List<TData> inDataList, int inStartIndex)
	{
		// Destroys and rebuilds the whole pool before any data is bound, so every InitView begins
		// from fresh inactive rows.
		Refresh();
		
		startIndex = inStartIndex;
		// InitListItemWithIndex uses Hashtable.Add, which throws on a duplicate key, so old
		// entries must be gone first.
		dataTracker.Clear();
		
		this.originalData = new List<TData>(inDataList);
		this.dataList = new List<TData>(inDataList);
		
		int itemIndex = 0;
		// Fills rows until the data or the pool runs out, because GetItemFromPool returns null
		// once itemIndex reaches poolSize. For example, with poolSize 7, 100 rows and startIndex
		// 10, data rows 10 to 16 land on items 0 to 6; with fewer rows than the pool, the extra
		// items stay inactive.
		for(int index = startIndex; index < dataList.Count; index++)
		{
			Transform newListItem = itemManager.GetItemFromPool(itemIndex, poolSize);
			if(newListItem != null)
			{
				InitListItemWithIndex(itemIndex, index, itemIndex);
				itemIndex++;
			}
			else
				break;
		}
		
		// Repositioning is delayed by 0.1 seconds so the newly activated rows exist before the
		// layout runs.
		Invoke("RepositionList", 0.1f); // to give time for the newly init items
	}
	
	/// <summary>
	/// Invoked method to reposition the TableView listItems. 
	/// </summary>
	protected void RepositionList()
	{
		StartCoroutine(listBehaviour.Reposition()); // so that it doesnt flicker
	}
		
	/// <summary>
	/// Initializes an item in the list.
	/// </summary>
	/// <param name="itemIndex">
	/// A <see cref="System.Int32"/>
	/// The index from 0 - PoolSize; Index of the GameObject, that corresponds to item.
	/// </param>
	/// <param name="dataIndex">
	/// A <see cref="System.Int32"/>
	/// The index from 0 - PoolSize; Index of the data to be used for this item.
	/// </param>
	/// <param name="poolIndex">
	/// A <see cref="System.Int32"/>
	/// The index from 0 - PoolSize; Index of the GameObject in PoolList, that corresponds to item.
	/// </param>
	protected void InitListItemWithIndex(int itemIndex, int dataIndex, int poolIndex)
	{
		// The component comes from the pool's instance-ID cache rather than GetComponent; a
		// missing entry returns null and fails on the next line.
		ContinuousListItemAbstract<TData> itemComponent = itemManager.GetComponentReference(itemManager.GetID(itemIndex));

		itemComponent.SetReferences(dataIndex, this, draggablePanel.panel);
		itemManager.SetObjectName(itemIndex, "CLItem-"+dataIndex);
		
		PopulateListItemWithIndex(itemIndex, dataIndex);
				
		// Key is the data index and value is the row's item number, which Refresh set to its pool
		// position, so behaviours can find the row showing a given data row.
		dataTracker.Add(itemComponent.ItemDataIndex, itemComponent.ItemNumber); // add to data tracker;
	}
	
	/// <summary>
	/// Initializes an item in the list.
	/// </summary>
	/// <param name="itemIndex">
	/// A <see cref="System.Int32"/>
	/// The index from 0 - PoolSize; Index of the GameObject, that corresponds to item.
	/// </param>
	/// <param name="dataIndex">
	/// A <see cref="System.Int32"/>
	/// The index from 0 - PoolSize; Index of the data to be used for this item.
	/// </param>
	protected void PopulateListItemWithIndex(int itemIndex, int dataIndex)
	{
		ContinuousListItemAbstract<TData> itemComponent = itemManager.GetComponentReference(itemManager.GetID(itemIndex));
		// dataIndex must be within dataList, or the indexer throws.
		itemComponent.SetData(dataList[dataIndex]);
	}
	
	/// <summary>
	/// Initializes an item in the list.
	/// </summary>
	/// <param name="componentReference">
	/// A <see cref="ContinuousListItemAbstract<TData>"/>
	/// The component of the item to populate.
	/// </param>
	/// <param name="dataIndex">
	/// A <see cref="System.Int32"/>
	/// The index from 0 - PoolSize; Index of the data to be used for this item.
	/// </param>
	protected void PopulateListItemWithIndex(ContinuousListItemAbstract<TData> componentReference, int dataIndex)
	{
		componentReference.SetData(dataList[dataIndex]);
	}
	
	/// <summary>
	/// Initializes an item in the list.
	/// </summary>
	/// <param name="itemIndex">
	/// A <see cref="System.Int32"/>
	/// The index from 0 - PoolSize; Index of the GameObject, that corresponds to item.
	/// </param>
	/// <param name="newIndex">
	/// A <see cref="System.Int32"/>
	/// The index of where the item would be populated on the list; index of the data that will be used to populate the item.
	/// </param>
	/// <param name="oldIndex">
	/// A <see cref="System.Int32"/>
	/// The old position.
	/// </param>
	public void PrepareListItemWithIndex(int itemIndex, int newIndex, int oldIndex)
	{

		// Called by the behaviours with itemIndex set to the tracked item number. The row moves
		// one full pool span, gets its new data index and content, and is re-keyed in the tracker.
		// Add runs before Remove, so newIndex must not already be tracked. For example, with
		// poolSize 7, data row 3 on item 3 recycled forward becomes data row 10, and {3:3} turns
		// into {10:3}.
		Vector3 nextPosition = listBehaviour.GetNextLocalPosition(itemIndex, newIndex, oldIndex);
			
		itemManager.SetLocalPosition(itemIndex, nextPosition);
		
		ContinuousListItemAbstract<TData> itemComponent = itemManager.GetComponentReferenceByIndex(itemIndex);
		
		itemComponent.SetItemDataIndex(newIndex);			
		itemManager.SetObjectName(itemIndex, "ClItem-"+newIndex);
		PopulateListItemWithIndex(itemIndex, newIndex);
		
		dataTracker.Add(newIndex, (int)dataTracker[oldIndex]);
		dataTracker.Remove(oldIndex);
	}
	
	protected void Refresh()
	{
		// Ensures the pool and behaviour exist even if this runs before Awake.
		ResolveInitializationRequisites();
		
		// The pool size depends on the panel's clip region at this moment, so a clip resize only
		// takes effect on the next Refresh.
		poolSize = listBehaviour.CalculatePoolSize(draggablePanel.panel);
		if(enableLog)
			UnityEngine.Debug.Log("REFRESH POOL SIZE:::"+poolSize);
		
		// Cached components are keyed by instance IDs of the objects being destroyed, so both
		// caches are cleared together.
		itemManager.ClearItemPool();
		itemManager.ClearComponentPool();
		
		for(int index = 0; index < poolSize; index++)
		{
			Transform go = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity) as Transform;
			ContinuousListItemAbstract<TData> itemComponent = go.GetComponent<ContinuousListItemAbstract<TData>>();
			
			// The item number equals the pool position; dataTracker values and
			// PrepareListItemWithIndex rely on that match.
			itemComponent.SetItemNumber(index);
			
			itemManager.StoreComponentReference(go.gameObject.GetInstanceID(), itemComponent);
			
			// Rows stay hidden until GetItemFromPool activates them.
			go.gameObject.SetActive(false);
			go.name = "CLItem-"+index;
			
			go.parent = tableGrid.transform;
			go.localPosition = Vector3.zero;
			
			itemManager.AddItem(go);
		}
	}
	
	/// <summary>
	/// Invoked on visibility checks if scroll momentum is available or a normalized value > 0
	/// </summary>
	/// <param name="itemNumber">
	/// A <see cref="System.Int32"/>
	/// The itemNumber of the ListItem to be checked.
	/// </param>
	/// <returns>
	/// A <see cref="IEnumerator"/>
	/// </returns>
	protected IEnumerator ItemIsInvisible(int itemNumber)
	{
		// If another pass is running, this waits a single frame and then continues regardless.
		if(isUpdatingList)
			yield return null;
		
		isUpdatingList = true;

		// When all the data fits in the pool, no row ever needs recycling.
		if(dataList.Count > poolSize)
		{
			int itemDataIndex = 0;
			// A row without the expected tag is treated as data index 0.
			if(itemManager.CompareTag(itemNumber, listItemTag))
			{
				itemDataIndex = itemManager.GetComponentReference(itemManager.GetID(itemNumber)).ItemDataIndex;
			}
			
			// Both directions are tried; each one acts only when the neighbouring row in its
			// direction is visible.
			listBehaviour.ProcessScrollNext(itemDataIndex);
			listBehaviour.ProcessScrollBack(itemDataIndex);
		}
						
		isUpdatingList = false;
	}
	
	/// <summary>
	/// Gets the index to be assigned for an initializing index.
	/// </summary>
	/// <param name="itemDataIndex">
	/// A <see cref="System.Int32"/>
	/// The initializing index.
	/// </param>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// The exact index to jump to based on the initializing index.
	/// </returns>
	protected int GetJumpIndexForItem(int itemDataIndex)
	{
		return itemDataIndex;
	}
	
	/// <summary>
	/// Resolves the requisites.
	/// </summary>
	private void ResolveInitializationRequisites()
	{			
		// Creates missing pieces only, so existing instances shared with the behaviour are kept.
		if(itemManager == null)
			itemManager = new ContinuousListItemPool<TData>();
		
		if(listBehaviour == null)
		{
			if(scrollType == ScrollType.Vertical)
				listBehaviour = new VerticalListBehaviour<TData>(dataTracker, itemManager, this);
			else if(scrollType == ScrollType.Horizontal)
				listBehaviour = new HorizontalListBehaviour<TData>(dataTracker, itemManager, this);
		}
	}
	#endregion
	
	#region IContinuousList override
	public abstract void UpdateData(TData updatedData);
	#endregion
}
