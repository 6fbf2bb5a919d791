using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the game's analytics: the screens an event can name, the level the player last started,
/// and the parameters every event carries. DCAnalytics builds the events on top of it.
/// </summary>
public class Analytics
{
	public enum ScreenType
	{
		LoadingScreen,
		MapScreen,
		GameScreen,
		LevelEndScreen,
		GoldScreen,
		HeartRefillScreen,
		NoMoreMovesScreen,
		RouletteScreen,
		QuestScreen,
		Bubblepedia,
		ComingSoonScreen
	}

	// The level and level type of the last 001_PlayLevel, for the events logged during that level.
	protected int _lastLevelStarted;
	protected string _lastLevelType = string.Empty;

	public Analytics()
	{
	}

	public static DCAnalytics GetAnalytics()
	{
		return AnalyticsManager.GetInstance().GetAnalytics();
	}

	// Parameters that every event starts with; each event adds its own.
	protected Dictionary<string, string> getDefaultParameters()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("FurthestLevel", getFurthestLevel());
		return parameters;
	}

	// Level numbers are logged with three digits, e.g. 7 -> "007".
	protected string padZeroes(int number)
	{
		return number.ToString("D3");
	}

	protected string getFurthestLevel()
	{
		return PlayerProfile.GetInstance().GetLastUnlockedLevel().ToString();
	}
}
