// Stand-in for NGUI (its inventory example): InvBaseItem, an item kind held by an InvDatabase.
using System;

[Serializable]
public class InvBaseItem
{
	/// <summary>Where an item is worn.</summary>
	public enum Slot
	{
		None,
		Head,
		Body,
		Hands,
		Feet,
		Weapon,
		Shield,
		Trinket,
	}

	public int id;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}
