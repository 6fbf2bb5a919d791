// Stand-in for NGUI (its inventory example): InvDatabase, a component listing item kinds; every enabled one is in InvDatabase.list.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
	/// <summary>The enabled databases, in the order they were enabled.</summary>
	public static readonly List<InvDatabase> list = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	/// <summary>The first item kind of that id in any enabled database, else null.</summary>
	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in list)
		{
			foreach (InvBaseItem item in db.items)
			{
				if (item != null && item.id == id) return item;
			}
		}
		return null;
	}
}
