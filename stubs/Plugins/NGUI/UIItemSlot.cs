// Stand-in for NGUI (its inventory example): UIItemSlot, the base of a slot that shows one item and can swap it.
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
	/// <summary>The item the slot shows.</summary>
	protected abstract InvGameItem observedItem { get; }

	/// <summary>Puts the item in the slot and gives back what it held.</summary>
	protected abstract InvGameItem Replace(InvGameItem item);
}
