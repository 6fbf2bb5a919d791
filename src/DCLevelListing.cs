/*
 * Describes the serialisable settings of one level and a list type for many levels, read through
 * JsonFx; each field is public, so data keys line up with field names.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

public class DCLevelListing : List<RawDCLevelData>
{
}

[Serializable]
[JsonNameAttribute("RawDCLevelData")]
public class RawDCLevelData
{
	public int numericalID;
	public string levelName;
	public string loadingMessage;
	public List<string> boards;

	public int scoreBronze;
	public int scoreSilver;
	public int scoreGold;
	public int constraintsValue;
	public LevelConstraint constraintType;
	public bool isBombEnabled;
	public bool isSwapEnabled;
	/// <summary>
	/// isChargedBombEnabled and each new-bomb flag below start as true on every new instance.
	/// </summary>
	public bool isChargedBombEnabled = true;

	public List<int> cubesDropRateWeights;
	public List<int> cubesGoals;

	public bool rescue;
	/// <summary>
	/// petToRescue and levelObjectiveMessage start as empty strings rather than null.
	/// </summary>
	public string petToRescue = "";

	public bool isLitter;

	public DCSerializableStringIntDictionary objectiveGoals;
	
	public bool isBossBattle;
	public BossLevelData bossLevelData;
	
	public bool isBoosterEnabled;

	// NEW BOMBS
	public bool isLineBombEnabled = true;
	public bool isAreaBombEnabled = true;
	public bool isColorBombEnabled = true;
	public bool isCrossBombEnabled = true;
	public bool isTripleLineBombEnabled = true;
	public bool isDoubleAreaBombEnabled = true;
	public bool isColoredLineBombEnabled = true;
	public bool isColoredAreaBombEnabled = true;
	public bool isSuperBombEnabled = true;

	public string levelObjectiveMessage = "";

	public string bgSpriteName;

	public string bgmName;
}
