/*
 * The base for one pooled row. It keeps a fixed item number (its pool slot) and the data index it
 * currently shows. While the controller reports momentum above zero, each frame it tests whether
 * its main sprite lies inside the panel, and when it turns invisible it asks the controller for a
 * recycle pass. Nothing happens in Update until SetReferences has given it a list manager.
 */
using UnityEngine;

public abstract class ContinuousListItemAbstract<TData> : MonoBehaviour, IContinuousListItem<TData> where TData : IContinuousListData {
	
	[SerializeField]
	protected UIWidget objectVisibilityVerifier;
	[SerializeField]
	protected UISprite objectMainSprite;
	
	/// <summary>
	/// Fixed at Refresh and equal to the row's pool position.
	/// </summary>
	protected int itemNumber;
	/// <summary>
	/// Changes each time the row is recycled to another data row.
	/// </summary>
	protected int itemDataIndex;
	
	protected BoxCollider thisCollider;
	protected UIPanel panel;
	
	protected ContinuousListAbstract<TData> listManager;
	
	/// <summary>
	/// Starts true, so the first check that finds the row hidden triggers a recycle pass.
	/// </summary>
	protected bool isVisible = true;
	
	public int ItemDataIndex{ get{ return itemDataIndex; } }
	public int ItemNumber{ get{ return itemNumber; } }
	
	void Start()
	{
		thisCollider = GetComponent<BoxCollider>();
		transform.localScale = new Vector3(1, 1, 1);
	}
	void Update()
	{
		if(listManager != null && listManager.GetNormalizedScrollMomentum() > 0)
			RunVisibilityCheck();	
	}
			
	/// <summary>
	/// Behaviour when the list uses SetData
	/// </summary>
	/// <param name="rankData">
	/// A <see cref="IContinuousListItemData"/>
	/// </param>
	public virtual void SetData(TData rankData)
	{
		
	}
	
	/// <summary>
	/// Verdify weather this item is currently visible on the screen.
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// true if it is visible
	/// </returns>
	public virtual bool VerifyVisibility()
	{
		// Uses objectVisibilityVerifier, while RunVisibilityCheck tests objectMainSprite; the
		// behaviours decide recycling by this one.
		return panel.IsVisible(objectVisibilityVerifier);
	}
	
	/// <summary>
	/// Sets the references for this item.
	/// </summary>
	/// <param name="itemDataIndex">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="listManager">
	/// A <see cref="ContinuousListAbstract"/>
	/// </param>
	/// <param name="scrollViewPanel">
	/// A <see cref="UIPanel"/>
	/// </param>
	public void SetReferences<T>(int itemDataIndex, ContinuousListAbstract<T> listManager, UIPanel scrollViewPanel) where T : TData
	{
		// panel must be set before Update can run a visibility check, since RunVisibilityCheck
		// reads it.
		this.itemDataIndex = itemDataIndex;
		this.listManager = listManager as ContinuousListAbstract<TData>;
		this.panel = scrollViewPanel;
	}
	
	public void SetItemDataIndex(int index)
	{
		this.itemDataIndex = index;
	}
	
	public void SetItemNumber(int num)
	{
		this.itemNumber = num;
	}
	
	protected void RunVisibilityCheck()
	{
		bool isVisible = panel.IsVisible(objectMainSprite);
		
		// Acts only on a change of state, so a row that stays hidden asks for one pass, not one
		// per frame.
		if(isVisible != this.isVisible)
		{
			this.isVisible = isVisible;
			
			if(!this.isVisible)
				listManager.RunVisibilityCheck(itemNumber);			
		}
	}
}
