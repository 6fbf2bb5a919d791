using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public enum Channel
{
	None				= 0,
	Errors				= 1 << 0,
	Zoom				= 1 << 1,
	UserState			= 1 << 2,
	GameState			= 1 << 3,
	GameStateMachine	= 1 << 4,
	AppState			= 1 << 5,
	ArtQuest			= 1 << 6,
	Jungle				= 1 << 7,
	BoardState			= 1 << 8,
	BoardLogic			= 1 << 9,
	GoalManager			= 1 << 10,
	Audio				= 1 << 11,
	GameActions			= 1 << 12,
	LevelLoader			= 1 << 13,
	MonoObject			= 1 << 14,
	AnimalInGame		= 1 << 15,
	TutorialHelper		= 1 << 16,
	BoardModel			= 1 << 17,	
	WorldLogic			= 1 << 18,
	Goals				= 1 << 19,
	Power				= 1 << 20,
	OptimizedShuffle	= 1 << 21,
	LevelModelSegments = 1 << 22,
	Analytics			= 1 << 23,
	AgainMatch			= 1 << 24,
	AdvOutpost			= 1 << 25,
	RealWorld			= 1 << 26,
	HomeBuilding		= 1 << 27,
	CustomAnalytics		= 1 << 28,
	NotificationManager = 1 << 29,
	GameScoreManager		= 1 << 30,
	PPLSDKCallbacks		= 1 << 31
}

public static class DebugEx
{
	private const string DEBUG_PREFIX = "$$$$$$$$ ";
	private static Channel enabledFlags = Channel.NotificationManager | Channel.Errors;
	
	public static void Print( Channel channel, string debugString )
	{
#if !UNITY_EDITOR
		if( Debug.isDebugBuild == false )
			return;
#endif
		if( ( channel & enabledFlags ) != 0 )
			Debug.Log( DEBUG_PREFIX + ( debugString ?? string.Empty ) );
	}
	
	[Conditional("UNITY_EDITOR")]
	public static void Assert(bool condition, string message = "")
	{
		if (condition == true)
			return;
		
		Debug.LogError ("Assert Failed: " + message);
		Debug.Break ();
	}
}
