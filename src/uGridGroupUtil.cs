/*
 * Sizes a RectTransform that holds a GridLayoutGroup to fit its active children, and adds, finds
 * and removes child elements. UpdateSize runs on Awake and when Unity reports changed children. It
 * rebuilds the children list from the grid's direct children and grows each expanding axis by one
 * cell plus spacing per active child. AddElement does not add to the list itself, so index and
 * name lookups see a new element only after UpdateSize has run. Removal drops the entry from the
 * list and destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// defines how the sizing of order of the children
public class uGridGroupUtil: MonoBehaviour 
{
    [SerializeField] protected RectTransform gridRect;
    [SerializeField] protected GridLayoutGroup gridGroup;
    
    [SerializeField] bool useForSizeUpdateOnly;
    
	[SerializeField] GameObject elementPrefab;
    /// <summary>
    /// Null until UpdateSize or AddElement creates it; the lookup and removal methods read it
    /// directly.
    /// </summary>
    List<RectTransform> children = null;

	[SerializeField] bool expandHorizontal = true;
	[SerializeField] bool expandVertical   = true;

	/// <summary>
	/// -1 means no limit.
	/// </summary>
	[SerializeField] int maximumCount = -1;

	/// <summary>
	/// Counts all listed children, inactive ones included, while UpdateSize sizes the grid from
	/// active children only.
	/// </summary>
	public int Count { get { return children == null ? 0 : children.Count;} }

    void Awake()
    {
        UpdateSize();
    }

    void OnTransformChildrenChanged()
    {
        UpdateSize();
    }

    public void UpdateSize()
    {
        children = new List<RectTransform>();
        int activeChildrenCount = 0;
       
        // loop through the child objects
		foreach (RectTransform tf in gridRect)
        {
            children.Add(tf);
			if (tf != gridRect && tf.gameObject.activeInHierarchy)
					{activeChildrenCount ++;}
        }
        // remove its own rect transform
        children.Remove(gridRect);

        // shrink the expanding axes if there are no children
        int count = activeChildrenCount;
        // With no active children, expanding axes collapse to 0 and non-expanding axes keep one
        // cell plus spacing.
        if (count == 0)
        {
            gridRect.sizeDelta = new Vector2(
                expandHorizontal ? 0f : gridGroup.cellSize.x + gridGroup.spacing.x,
                expandVertical   ? 0f : gridGroup.cellSize.y + gridGroup.spacing.y
            );
            return;
        }

        // compute for the total size to have its arrangement properly
        float deltaX = gridGroup.cellSize.x + gridGroup.spacing.x;
        float deltaY = gridGroup.cellSize.y + gridGroup.spacing.y;

        // Example: cell 100x100, spacing 10x10, 3 active children, horizontal expansion only,
        // gives width 330 and height 110.
        float totalWidth  = expandHorizontal ? (deltaX) * (count) : deltaX;
        float totalHeight = expandVertical   ? (deltaY) * (count) : deltaY;

        // resize the grid based on the total computed values
        gridRect.sizeDelta = new Vector2(
            totalWidth, 
            totalHeight
        );
    }


	public GameObject AddElement()
	{
		// early check if it has reached maximum count
		if (children == null)
			children = new List<RectTransform>();
		// With maximumCount 5 and 5 listed children this returns null; -1 skips the limit.
		if (children.Count >= maximumCount && maximumCount != -1)
		{
			Debug.LogWarning("Cannot add any more element to group. Grid Group reached maximum count.");
			return null;
		}

		// instantiate the element to the grid
		GameObject newElement = Instantiate(elementPrefab) as GameObject;
		RectTransform newElementTf = newElement.transform as RectTransform;
		if (newElementTf != null)
		{
			// Passing false keeps the prefab's local layout values instead of preserving its world
			// position.
			newElementTf.SetParent(gridRect, false);
			newElement.layer = gameObject.layer;
			// The root was set on the line above; this call copies the layer to every descendant.
			SetToSameLayer(newElementTf);
		}
		else
		{
			Debug.LogWarning("The transform of the element prefab instance is not RectTransform : " + elementPrefab.name);
		}

		return newElement;
	}

	public GameObject GetElementAt(int index)
	{
		if (index < 0 || index >= children.Count)
		{
			Debug.LogWarning("You are trying to access an element outside the range of the grid : " + index);
			return null;
		}

		return children[index].gameObject;
	}

	public GameObject GetElementWithName(string id)
	{
		foreach (RectTransform tf in children)
		{
			if(tf.gameObject.name == id)
			{
				return tf.gameObject;
			}
		}
		
		Debug.LogWarning("There is no element in the grid with name : " + id);
		return null;
	}

	public void RemoveElementAt(int index)
	{
		if (index < 0 || index >= children.Count)
		{
			Debug.LogWarning("You are trying to remove an element outside the range of the grid : " + index);
			return;
		}

		// The entry leaves the list before Destroy, which Unity defers to the end of the frame, so
		// Count drops at once and Clear's loop ends.
		GameObject elementToRemove = children[index].gameObject;
		children.RemoveAt(index);
		Destroy(elementToRemove);
	}

	public void RemoveElement(RectTransform tf)
	{
		if (!children.Contains(tf))
		{
			Debug.LogWarning("You are trying to remove a game object that is not part of the grid : " + tf.name);
			return;
		}

		children.Remove(tf);
		Destroy(tf.gameObject);
	}
	
	public void Clear()
	{
		// Each pass removes index 0 and shrinks the list by one, so the loop runs exactly Count
		// times.
		while(Count>0)
        {
            RemoveElementAt(0);
        }
	}

	private void SetToSameLayer(RectTransform target)
	{
		// Recurses depth-first into each child before setting that child's layer, covering the
		// whole subtree below target.
		foreach (RectTransform tf in target)
		{
			SetToSameLayer(tf);		
			tf.gameObject.layer = gameObject.layer;
		}
	}
}
