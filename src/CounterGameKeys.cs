/*
 * Holds the string keys that name tallies in AchievementInGameReporter's counter table. That
 * reporter looks counts up by literal strings when it pushes progress, so a changed value here
 * must also be changed there. Otherwise GetTallyCount finds no entry and returns 0.
 */
using UnityEngine;

public class CounterGameKeys
{
	/// <summary>
	/// The reporter pushes tallies only while this key is present in its table, and its Start seeds
	/// this key.
	/// </summary>
	public const string SAMPLE_TALLY_KEY = "SampleTally";
	public const string ORANGE_CUBES_TALLY_KEY = "NumOrangeCubes";
	public const string GREEN_CUBES_TALLY_KEY = "NumGreenCubes";
	public const string BLUE_CUBES_TALLY_KEY = "NumBlueCubes";
	public const string RED_CUBES_TALLY_KEY = "NumRedCubes";
	public const string PURPLE_CUBES_TALLY_KEY = "NumPurpleCubes";
	public const string YELLOW_CUBES_TALLY_KEY = "NumYellowCubes";
    public const string KEYS_COLLECTED_TALLY_KEY = "NumKeysCollected";
    public const string TORPEDO_CREATED_TALLY_KEY = "NumTorpedoCreated";
    public const string BLOATED_CREATED_TALLY_KEY = "NumBloatedFishCreated";
    public const string RAINBOW_CREATED_TALLY_KEY = "NumRainbowCreated";
	public const string NUM_STARS_EARNED_KEY = "NumStarsEarned";
	public const string SAND_TILES_TALLY_KEY = "NumSandTiles";
	public const string FISH_NET_TALLY_KEY = "NumFishNet";
	public const string BOOTS_TALLY_KEY = "NumBoots";
	public const string CORAL_TALLY_KEY = "NumCorals";
	public const string SLIME_TALLY_KEY = "NumSlimes";
	public const string AMOEABA_TALLY_KEY = "NumAmoeba";
	public const string ICE_CAGE_TALLY_KEY = "NumIceCage";
    public const string PUFFBEARD_ABILITY_TALLY_KEY = "PuffBeardActivateTimes";
    public const string LITTLERED_ABILITY_TALLY_KEY = "LittleRedActivateTimes";
    public const string PRINCESSGOLDIE_ABILITY_TALLY_KEY = "PrincessGoldieActivateTimes";
    public const string SAMMY_ABILITY_TALLY_KEY = "SammyActivateTimes";
    public const string SHURIKEN_ABILITY_TALLY_KEY = "ShurikenActivateTimes";
    public const string DOLLY_ABILITY_TALLY_KEY = "DollyActivateTimes";
    public const string CHIEF_ABILITY_TALLY_KEY = "ChiefActivateTimes";
    /// <summary>
    /// The value is spelled Bonny while the constant name is not; lookups match on the value
    /// string.
    /// </summary>
    public const string BONNIE_ABILITY_TALLY_KEY = "BonnyActivateTimes";
    public const string TRISH_ABILITY_TALLY_KEY = "TrishActivateTimes";
    public const string PEEWEE_ABILITY_TALLY_KEY = "PeeweeActivateTimes";
    public const string SNOWPOP_ABILITY_TALLY_KEY = "SnowpopActivateTimes";
}
