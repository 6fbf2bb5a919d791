/// <summary>
/// Tallies the pearls gained during one level, from objectives and from combos, in a lazily created
/// single instance, then moves them into the player's profile when the level ends. Setting the
/// objective count also pushes it to the UI data under "CollectedPearls".
/// AddCollectedResourcesToPlayerBank adds the counts, logs analytics, saves, and resets both counts
/// to zero.
/// </summary>
public class DCInGameResourceCollectionTracker
{
	private static DCInGameResourceCollectionTracker INSTANCE;

	//////////////////////////
	// Properties
	//////////////////////////
	private int collectedPearlsFromObjectives;
	private int collectedPearlsFromCombos;
	//////////////////////////
	// Methods
	//////////////////////////

	private DCInGameResourceCollectionTracker ()
	{

	}
	
	public static DCInGameResourceCollectionTracker GetInstance ()
	{
		if (INSTANCE == null) 
		{
			INSTANCE = new DCInGameResourceCollectionTracker();	
		}
		return INSTANCE;	
	}
	
	public int CollectedPearlsFromObjectives 
	{ 
		get 
		{ 
			return collectedPearlsFromObjectives;
		} 
		set 
		{
			collectedPearlsFromObjectives =  value;
			UIDataManager.Instance.ChangeValue("CollectedPearls", collectedPearlsFromObjectives.ToString());
		}	
	}
	
	public int CollectedPearlsFromCombos 
	{ 
		get 
		{ 
			return collectedPearlsFromCombos;
		} 
		set 
		{
			collectedPearlsFromCombos =  value;
		}	
	}
	
	public void AddCollectedResourcesToPlayerBank(bool didPlayerWin) {
        if (didPlayerWin)
        {
            // Objective pearls are banked only on a win, while combo pearls below are banked
            // either way. Analytics receives the balance from before the add, so a balance of 100
            // with 20 objective pearls is logged as 100.
            AnalyticsManager.GetInstance().GetAnalytics().PearlGain(collectedPearlsFromObjectives, DCAnalytics.PearlSource.LevelObjective, PlayerProfile.GetInstance().Pearls);
            PlayerProfile.GetInstance().Pearls += collectedPearlsFromObjectives;
        }

        AnalyticsManager.GetInstance().GetAnalytics().PearlGain(collectedPearlsFromCombos, DCAnalytics.PearlSource.Combo, PlayerProfile.GetInstance().Pearls);
		PlayerProfile.GetInstance().Pearls += collectedPearlsFromCombos;

        PlayerProfile.GetInstance().Save();
		
		// Resetting through the properties also pushes "0" to the UI.
		ResetCollection();
	}
	
	//////////////////////////
	// Public Methods
	//////////////////////////
	public void ResetCollection()
	{
		CollectedPearlsFromObjectives = 0;
		CollectedPearlsFromCombos = 0;
	}
}
