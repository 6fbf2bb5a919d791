/// <summary>
/// Tells whether an item, given by its id, is unlocked.
/// </summary>
public interface IUnlockedItemChecker
{
	bool IsItemUnlocked(string itemID);
}
