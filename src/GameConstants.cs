using System;
using UnityEngine;

/// <summary>
/// Design time constants used during gameplay.
/// </summary>
public class GameConstants
{
    public static string GAME_TOKEN = "YOUR_GAME_TOKEN";

    /// <summary>
    /// The resource folder path for gachapon prefabs
    /// </summary>
    public const string GACH_PREFAB_DIR = "Prefabs/Gachapon/";

    /// <summary>
    /// The resource folder path for cutscene prefabs
    /// </summary>
    public const string CUTSCENES_PREFAB_DIR = "Prefabs/Cutscenes/";

    /// <summary>
    /// The gold price of a single map piece.
    /// </summary>
    public const int MAP_PIECE_GOLD_PRICE = 8;

    /// <summary>
    /// The LEVEL which the gachapon inventory unlocks.
    /// </summary>
    public const int LEVEL_GACHAPON_INVENTORY_UNLOCK = 0;

    /// <summary>
    /// The last tutorial level when it is (intentionally) used to refer to the tutorial dialog.
    /// </summary>
    public const int LAST_TUTORIAL_LEVEL = 2;


    public const int FIRST_TREASURE_CHEST = 6;

    public const int FIRST_STRUCTURE_UNLOCKED = 7;

    public const int FIRST_CHAPTER_GATE = 21;

    /// <summary>
    /// This defines the first dynamically generated chap gate id. The first chapter gate's id IS 10001 for the sake
    /// of making things less confusing.
    /// </summary>
    public const int FIRST_CHAPTER_GATE_ID = 10001;

    public const int FIRST_PUB_TUTO_LEVEL = 8;
    
    public const int FILL_MANA_METER_LVL = 9;

    /// <summary>
    /// The id of the "first" pub. that is also used as a reference for pub tutorial
    /// </summary>
    public const string FIRST_PUB_ID = "PUFFER_FISH";

    /// <summary>
    /// The id of the "first" structure. that is also used as a reference for structure unlock tutorial
    /// </summary>
    public const string FIRST_STRUCTURE_ID = "SHIPWRECK_AREA";

    /// <summary>
    /// How much to add to the gold calculation for cheats
    /// </summary>
    public const int CHEATS_PLUS_GOLD = 100;

    /// <summary>
    /// Flips whether social features are enabled.
    /// </summary>
    public const Boolean FACEBOOK_ENABLED = true;

    /// <summary>
    /// This variable defines that any level file with a specified ID of this or above are category 
    /// chapter gate level files. All others are playable game levels.
    /// </summary>
    public const int MIN_GATE_ID = 10000;

    public const string GACHAPON_LIST_FILE_NAME = "GachaponList";
    public const string NPC_LIST_FILE_NAME = "NpcList";
    public const string STRUCTURE_LIST_FILENAME = "StructureList";
    public const string MYSTERYBOX_LIST_FILENAME = "MysteryBoxList";
    public const string MAINQUEST_LIST_FILENAME = "MainQuestList";
    public const string DAILYQUEST_LIST_FILENAME = "DailyQuestList";
    public const string MAP_TUTORIAL_LIST = "MapTutorialList";
    public const string EVT_TUTORIAL_LIST = "EventTutorialList";
    public const string LVL_TUTORIAL_LIST = "LevelTutorialList";

    public const string FB_APP_PAGE_LINK = "https://www.facebook.com/pages/Bubble-Cubes/YOUR_PAGE_ID?ref=bookmarks";

    public const string KEY_SINGLE_MAP_PIECE = "SINGLEMAP_";
    public const string KEY_SINGLE_SEND_HEART = "SINGLEHEART_";

    public const int VIDEO_AD_HEART_REWARD = 1;

    public const int COST_HEART_CAP_INCREASE_4 = 25;
    public const int COST_PER_HEART_REFILL = 2;
    public const int COST_FULLHEARTS_REFILL = 16;

    public const int COST_MOVES_PLUS_5 = 12;

    public const int COST_COMMON_EGG = 10;
    public const int COST_ROULETTE = 2;
    public const int COST_SUPER_EGG = 30;

    public const int COST_FILL_MANA = 5;

    public const float DEBUG_CHAP_GATE_WAIT_TIME = 0.05f;

    /// <summary>
    /// The game still waits for 5 secs. during LIVE mode or when the chapter gate is actually being participated on.
    /// </summary>
    public const float CHAPTER_GATE_WAIT_TIME = 5f;

    /// <summary>
    /// This is hwo many moves do we add to the user when it is about to reach the end of a board
    /// </summary>
    public const int MOVES_ADDED_PER_BOARD = 2;

    /// <summary>
    /// For large gaps of moves, at which the game decides to mark it "not a lot"
    /// </summary>
    public const int FEW_MOVES_MARK = 5;

    public const int TYPE_OF_EEL = 6;

    public const int ITEM_CUBE_BOOTS = 7;
    public const int ITEM_CUBE_BUOY = 8;

    public const int ITEM_CUBE_FLIPFLOP = 9;

    public const int RESOURCE_CUBE_CORAL_REEF = 11;

    public const int RESOURCE_CUBE_PEARL = 12;

    public const int CUBE_KEY = 13;

    /// <summary>
    /// This value is incremented to resource collections
    /// </summary>
    public const int RESOURCE_COLLECTION_INCREMENT = 1;

    /// <summary>
    /// Normal and item cube handled.
    /// </summary>
    public const int NUMBER_OF_CUBE_TYPES = 13;

    public const int CUBES_PER_MANA = 10;

    public const string MANA = "MANA";

    public const float WORLD_UNIT_TO_UI_CANVAS_PIXEL_RATIO = 53.32798f;

    public static int[] COST_PER_SLOT = new int[] { 2, 40, 100 };
    public static int[] COST_PER_MANA = new int[] { 2, 40, 100, 200 };

    public const int MAX_EXTRA_SLOT = 3;

    public const int MAX_MANA = 8;

    public const int MIN_SLOT_COUNT = 2;

    public const int MIN_MANA_COUNT = 4;

    public const int MIN_HEARTS_COUNT = 3;
    
    public const string LABEL_DATA_PEARLS = "PEARLS";
    public const string LABEL_DATA_GOLD = "gold";

    public const int COMBO_PEARL_REWARD = 1;

    public const int MAX_CONVERSION_BEFORE_DETONATION = 5;

    /// <summary>
    /// Score for each remaining move turned into a bomb (or a collected cube) at the end of a level:
    /// the score of making an area bomb (AreaBombBehaviour.BombGenerationScore).
    /// </summary>
    public const int CONVERT_MOVE_PTS = 150;

    /// <summary>
    /// Gets the flurry API key.
    /// </summary>
    /// <returns>The flurry API key.</returns>
    /// <param name="isAndroid">If set to <c>true</c> is android.</param>
    public static string GetFlurryApiKey(Boolean isAndroid)
    {
        if (isAndroid)
            return "YOUR_FLURRY_ANDROID_API_KEY";
        else
            return "YOUR_FLURRY_IOS_API_KEY";
    }

    /// <summary>
    /// Gets the server URL.
    /// </summary>
    /// <returns>The server URL.</returns>
    public static string GetServerUrl()
    {
        // GAME_SERVER_URL (e.g. http://127.0.0.1:5000) points the game at another server.
        string gameServer = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        if (!string.IsNullOrEmpty(gameServer))
        {
            return gameServer;
        }
        if (Debug.isDebugBuild)
        {
            return "https://game-server-test.example";
        }
        else
        {
            return "https://game-server-prod.example";
        }
    }

    public static int VIDEO_AD_COOLDOWN_SECONDS
    {
        get
        {
            if (Debug.isDebugBuild)
            {
                return 1 * 1 * 60;
            }
            else
            {
                return 30 * 1 * 60;
            }

        }
    }

    public static int STRUCTURE_COOLDOWN_SECONDS
    {
        get
        {
            if (Debug.isDebugBuild)
            {
                return COST_SUPER_EGG;

            }
            else
            {
                return 1 * 60 * 60;

            }
        }
    }

    /// <summary>
    /// How long a promo pack stays on offer once shown.
    /// </summary>
    public static int GetPromoSecondsDuration()
    {
        if (Debug.isDebugBuild)
        {
            return 5 * 60;
        }
        else
        {
            return 24 * 60 * 60;
        }
    }

    public static int TotalMaximumSlotCount { get { return 5; } }


    public GameConstants()
    {

    }

}
