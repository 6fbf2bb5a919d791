/*
 * Shared enumerations for gameplay, including objectives, tiles, ocean currents and tutorials, and
 * for services such as HTTP methods, gold transactions, purchases and log channels.
 */
using System;

public enum AttractorState
{
	NONE,
	CREATE_PARTICLE,
	ATTRACT_DELAY,
	ATTRACT_PARTICLE,
	FINISH
}

public enum GoldTransactionType
{
	BuyGold,
	SpendGold,
	SpendGoldByAmount,
	FreeGold
}

public enum IWWW2_HttpMethod
{
	GET,
	POST,
	PUT,
	UPDATE,
	DELETE,
	AUTO
}

public enum LevelConstraint
{
	MoveConstraint,
	TimeConstraint
}

public enum MapCameraType
{
	UI,
	MAP,
	UPPER_UI,
	NONE
}

public enum ObjectiveId
{
	None,
	Sand_Dollar,
	Lantern_Fish,
	Jellies,
	Treasure_Chests,
	Sand_Tiles,
	Moss_Tiles,
	Net,
	Slime
}

public enum OceanCurrentDirection
{
	GO_UP,
	GO_DOWN,
	GO_RIGHT,
	GO_LEFT
}

public enum PassiveGachaponBehavior
{
	AddCubeScore,
	AddMoves
}

public enum PurchaseStatus
{
	SUCCESS,
	CANCELED,
	ERROR
}

public enum ResourceType
{
	CoralReef,
	Shell,
	Pearl
}

/// <summary>
/// Each value is a single bit, so one tile can carry several features, for example Cage | WallLeft
/// is 1 | 8, which gives 9.
/// </summary>
[Flags]
public enum TileFeature
{
	None = 0,
	Cage = 1,
	PortalIn = 2,
	PortalOut = 4,
	WallLeft = 8,
	WallRight = 0x10,
	WallTop = 0x20,
	WallBottom = 0x40
}

public enum TRIGGER_EXIT_TYPE
{
	MATCH,
	TAP,
	GACHAPON
}

public enum TutorialType
{
	LEVEL,
	EVENT,
	MAP
}

public enum UnityAdsVideoRewardTypes
{
	heart
}

public enum UnityAdsZones
{
	outOfHearts
}
