/*
 * Serializable boss settings for a level, tagged with a JsonFx type name.
 */
using UnityEngine;
using System;
using JsonFx.Json;

[System.Serializable]
[JsonName("BossLevelData")]
public class BossLevelData
{
	public enum BossAbility
	{
		None = 0,
		ShuffleBoard = 1,
		Net = 2,
		Slime = 3,
		Amoeba = 4,

	}

	public BossAbility ability;
	public int abilityTurnCooldown;
	public int abilityPower;
	public int health;
	public string nemesis;
	public string spriteName;
	public string bossName;

	/// <summary>
	/// The defaults give a boss with no ability, 30 health, a one-turn ability cooldown and zero
	/// ability power.
	/// </summary>
	public BossLevelData()
	{
		ability = BossAbility.None;
		abilityTurnCooldown = 1;
		abilityPower = 0;
		health = 30;
		nemesis = "PUFFER_FISH";
		spriteName = string.Empty;
		bossName = string.Empty;
	}

}
