// Stand-in for NGUI (its inventory example): InvGameItem, one owned item of a kind, with a quality and a level.
using System;

[Serializable]
public class InvGameItem
{
	/// <summary>Item quality, worst to best.</summary>
	public enum Quality
	{
		Junk,
		Poor,
		Plain,
		Common,
		Fine,
		Good,
		Great,
		Superb,
		Rare,
		Heroic,
		Epic,
		Mythic,
	}

	public int id;
	public Quality quality = Quality.Common;
	public int itemLevel = 1;

	private InvBaseItem mBaseItem;

	public InvGameItem(int id, InvBaseItem baseItem)
	{
		this.id = id;
		mBaseItem = baseItem;
	}

	public InvBaseItem baseItem
	{
		get { return mBaseItem; }
	}
}
