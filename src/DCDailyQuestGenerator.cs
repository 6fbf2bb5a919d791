/// <summary>
/// Daily quest source whose request always returns null, producing no quest.
/// </summary>
public class DCDailyQuestGenerator {
	public DCQuestData GiveMeADailyQuest() {
		return null;
	}
}
