/*
 * Holds one gachapon's per-level settings and its runtime charge. The constructor reads
 * GachaponData/<id>.json with JsonFx, copies the fields, then builds the targeting strategy that
 * matches the current level's target type. It passes itself to that strategy, so the strategy can
 * read the level's target count and reset the public targets list. Per-level values sit in lists
 * indexed by level minus one and clamped into each list, and each getter chooses its own fallback
 * for a missing list. Charge grows through AddCharge up to the level's mana cost, and ResetCharge
 * clears it together with activated. CategoryCheckThisTilePlease decides whether a board tile is
 * an acceptable target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;

public class DCGachapon
{
    /// <summary>
    /// Assigned once during loading, from the target type of the level at that moment. It stays
    /// null for a target type that InitializeTargettingSystem has no case for.
    /// </summary>
    DCGachaponTargettingSystem targetSystem;
    string gachaponId;
    string displayName;
    GachaponRarity rarity;
    int currentLevel;
    int maxLevel;
    /// <summary>
    /// Like the other per-level lists, this one is read at index currentLevel - 1, clamped into the
    /// list. With three entries, level 1 reads entry 0 and level 5 reads entry 2, so levels past
    /// the end reuse the last value. The entry for the level is the mana cost that caps the charge.
    /// </summary>
    List<int> chargeUpTimes;
    /// <summary>
    /// Only the entry for the level at load time picks the targeting strategy. AddCharge also
    /// refuses charge when the level's type is the zero value.
    /// </summary>
    List<GachaponTargetType> targetTypes;
    PassiveGachaponBehavior passiveBehavior;
    bool isTargetRandom;
    List<int> numberOfTargets;
    List<int> turnsDuration;
    public string Description;
    //description of the tool tip-y thing.
    string description;
    List<GachaponTargetCategory> gachaponTargetCategory;
    GachaponAction gachaponAction;
    
    List<int> actionModifiers;
    List<int> bonusPassiveModifiers;
    List<int> manaReturn;
    List<int> targetLimits;
    GachaponAnimationCode animationCode;

    //runtime only.
    int currentCharge;
    /// <summary>
    /// May arrive null; GameSceneReference looks the scene up on first use and stores it here.
    /// </summary>
    DiggyCubesGameScene gameScene;

    //runtimeOnly. This list dictates the randomized order when targeting a random tile. Will be assebed during start
    List<int> xValues;
    List<int> yValues;

    //runtimeOnly. A List of GameTiles that are being targetted. This will be assigned during runtime
    public List<GameTile<Transform>> targets;

    /// <summary>
    /// Within this class, only ResetCharge touches it, and it sets it to false.
    /// </summary>
    public bool activated;

    /// <summary>
    /// The scene must be stored before LoadGachaponData, because building the targeting strategy
    /// reads the board size through GameSceneReference. targets is created afterwards, so it is
    /// still null while that strategy's constructor runs.
    /// </summary>
    public DCGachapon(string gachaponId, int level, DiggyCubesGameScene  pDcGameScene)
    {
        this.gameScene = pDcGameScene;
        LoadGachaponData(gachaponId, level);
        this.targets = new List<GameTile<Transform>>();
        this.xValues = new List<int>();
        this.yValues = new List<int>();

        // Adds one entry per column index and one per row index; for example, a board 8 wide gives
        // 0 to 7.
        for(int x = 0; x < GameSceneReference.BoardWidth; x++)
        {
            xValues.Add(x);
        }

        for(int y = 0; y < GameSceneReference.BoardHeight; y++)
        {
            yValues.Add(y);
        }
    }

    public DCGachaponTargettingSystem TargetSystem
    {
        get
        {
            return targetSystem;
        }
    }

    public string GachaponId
    {
        get
        {
            return gachaponId;
        }
    }

    public string DisplayName
    {
        get
        {
            return displayName;
        }
    }

    public int CurrentLevel
    {
        get
        {
            return currentLevel;
        }
    }

    public List<int> ChargeUpTimes
    {
        get
        {
            return chargeUpTimes;
        }
    }

    public GachaponTargetType GetCurrentTargetType()
    {
        // Level 0 or below clamps to index 0, so a gachapon read at level 0 uses the first target
        // type.
        int index = Mathf.Clamp(currentLevel - 1, 0, targetTypes.Count - 1);
        return targetTypes[index];
    }

    public PassiveGachaponBehavior PassiveBehavior
    {
        get
        {
            return passiveBehavior;
        }
    }

    public bool IsTargetRandom
    {
        get
        {
            return isTargetRandom;
        }
    }

    public List<GachaponTargetCategory> GachaponTargetCategoryProperty
    {
        get
        {
            return gachaponTargetCategory;
        }
    }

    public GachaponAction GachaponActionProperty
    {
        get
        {
            return gachaponAction;
        }
    }

    public int GetCurrentActionModifier()
    {
        // A missing or empty modifier list falls back to 1.
        if(actionModifiers == null)
        {
            return 1;
        }

        if(actionModifiers.Count <= 0)
        {
            return 1;
        }

        int indexFixed = Mathf.Clamp(currentLevel - 1, 0, actionModifiers.Count-1);
        return actionModifiers[indexFixed];
    }

    public int GetBonusPassiveModifier()
    {
        // A missing list yields 0, unlike the action modifier's fallback of 1.
        if(bonusPassiveModifiers == null)
        {
            return 0;
        }

        int indexFixed = Mathf.Clamp(currentLevel - 1, 0, bonusPassiveModifiers.Count-1);
        return bonusPassiveModifiers[indexFixed];
    }

    public int GetCurrentManaReturn()
    {
        if(manaReturn != null)
        {
            int indexFixed = Mathf.Clamp(currentLevel - 1, 0, manaReturn.Count - 1);

            // Guards the empty list: with no entries the clamp leaves the index at -1 or 0, both
            // outside the list, so the method returns 0 instead of indexing.
            if(indexFixed < 0 || indexFixed >= manaReturn.Count)
            {
                return 0;
            }

            return manaReturn[indexFixed];
        }

        return 0;
    }

    public int GetCurrentTargetLimit()
    {
        // The index is clamped against maxLevel rather than the list's own length, so a missing
        // list or one shorter than maxLevel throws. The catch logs the id and the player's
        // inventory, and the method then returns 1.
        try
        {
            int indexFixed = Mathf.Clamp(currentLevel - 1, 0, maxLevel - 1);
            return targetLimits[indexFixed];
        }
        catch(Exception)
        {
            Debug.LogError("Gachapon target limits was not successfully loadded. Does the player have the " + this.gachaponId + " gachapon?");
            var gachInInv = PlayerProfile.GetInstance().GetListOfPubInInventory();
            string stringArray =string.Empty;
            // Each inventory entry is followed by a comma, so entries a and b give "a,b,".
            for (int i = 0; i < gachInInv.Length; i++) {
              stringArray += gachInInv[i] +"," ;
            }
            Debug.LogError("Gach in inv: "+stringArray);
        }

        return 1;
    }

    public GachaponAnimationCode AnimationCode
    {
        get
        {
            return this.animationCode;
        }
    }

    public bool IsManaRequirementMet
    {
        get
        {
            // Checks the scene's mana, not currentCharge, against the level's cost. It reads the
            // gameScene field directly rather than going through GameSceneReference.
            return gameScene.Mana >= GetCurrentManaCost();
        }
    }

    public bool IsMaxLevel()
    {
        return currentLevel >= maxLevel;
    }

    DiggyCubesGameScene GameSceneReference
    {
        get
        {
            // FindObjectOfType returns null when no such object is loaded, and in that case the
            // lookup is repeated on the next access.
            if(gameScene == null)
            {
                gameScene = UnityEngine.Object.FindObjectOfType<DiggyCubesGameScene>();
            }

            return gameScene;
        }
    }

    public float GetCurrentChargeFillAmount()
    {
        // Fraction of the level's cost already charged: a charge of 3 against a cost of 6 gives
        // 0.5. Because AddCharge caps the charge, this reaches at most 1 for a positive cost.
        return (float)currentCharge / (float)GetCurrentManaCost(); 
    }

    void LoadGachaponData(string gachaponId, int pCurrentLevel)
    {
        // Each instance parses the file itself here rather than using the records cached in
        // DCGachaponDataManager.
        string gachaponJsonString = FileManager.LoadAppFile("GachaponData/" + gachaponId + ".json");
        gachaponJsonString = gachaponJsonString.Trim();

        JsonReaderSettings settings = new JsonReaderSettings();
        //Set the Reader to Ignore the Type that would normally be inside the JSON with the TypeHintName:

        settings.TypeHintName = "__Type";
        settings.AllowNullValueTypes = true;
        JsonReader jr = new JsonReader(gachaponJsonString, settings);
        DCGachaponData dcGachaponData = jr.Deserialize<DCGachaponData>();

        this.gachaponId = dcGachaponData.gachaponId;
        this.displayName = dcGachaponData.displayName;
        this.rarity = dcGachaponData.rarity;
        this.maxLevel = dcGachaponData.maxLevel;

        // The level comes from the caller, not the file, and every per-level getter reads it.
        this.currentLevel = pCurrentLevel;
        this.chargeUpTimes = dcGachaponData.chargeUpTime;
        this.targetTypes = dcGachaponData.targetTypes;
        this.passiveBehavior = dcGachaponData.passiveGachaponBehavior;
        this.isTargetRandom = dcGachaponData.isTargetRandom;
        this.numberOfTargets = dcGachaponData.numberOfTargets;
        this.turnsDuration = dcGachaponData.turnsDuration;
        this.description = dcGachaponData.description;
        this.gachaponTargetCategory = dcGachaponData.gachaponTargetCategory;
        this.gachaponAction = dcGachaponData.gachaponAction;
        this.actionModifiers = dcGachaponData.actionModifiers;
        this.bonusPassiveModifiers = dcGachaponData.bonusPassiveModifiers;
        this.manaReturn = dcGachaponData.manaReturn;
        this.targetLimits = dcGachaponData.targetLimits;
        this.animationCode = dcGachaponData.animationCode;

        // Must come after the assignments above, because it picks the strategy from targetTypes at
        // currentLevel.
        InitializeTargettingSystem();
    }

    private void InitializeTargettingSystem()
    {
        // Any target type without a case here leaves targetSystem null. Every strategy receives
        // the board size, the scene and this gachapon.
        switch(GetCurrentTargetType())
        {
            case GachaponTargetType.OneByOne:
                this.targetSystem = new DCGachaponArbitraryTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.OneByTwo:
                this.targetSystem = new DCGachaponOneByTwoTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.OneByThree:
                this.targetSystem = new DCGachaponOneByThreeTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.OneByFour:
                this.targetSystem = new DCGachaponOneByFourTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.OneByFive:
                this.targetSystem = new DCGachaponOneByFiveTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.OneBySix:
                this.targetSystem = new DCGachaponOneBySixTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.Column:
                this.targetSystem = new DCGachaponColumnTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.TwoByOne:
                this.targetSystem = new DCGachaponTwoByOneTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.ThreeByOne:
                this.targetSystem = new DCGachaponThreeByOneTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.ThreeByTwo:
                this.targetSystem = new DCGachaponThreeByTwoTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.FourByOne:
                this.targetSystem = new DCGachaponFourByOneTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.FiveByOne:
                this.targetSystem = new DCGachaponFiveByOneTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.SixByOne:
                this.targetSystem = new DCGachaponSixByOneTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.SevenByOne:
                this.targetSystem = new DCGachaponSevenByOneTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.Row:
                this.targetSystem = new DCGachaponRowTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, GameSceneReference, this);
                break;
            case GachaponTargetType.TwoByTwo:
                this.targetSystem = new DCGachaponTwoByTwoTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, GameSceneReference, this);
                break;
            case GachaponTargetType.CubeCluster:
                this.targetSystem = new DCGachaponCubeClusterTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.TripleColumn:
                this.targetSystem = new DCGachaponTripleColumnTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, GameSceneReference, this);
                break;
            case GachaponTargetType.TripleRow:
                this.targetSystem = new DCGachaponTripleRowTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight, GameSceneReference, this);
                break;
            case GachaponTargetType.ThreeByThree:
                this.targetSystem = new DCGachaponThreeByThreeTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.FourByFour:
                this.targetSystem = new DCGachaponFourByFourTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.EntireBoard:
                this.targetSystem = new DCGachaponEntireBoardTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.TwoByThree:
                this.targetSystem = new DCGachaponTwoByThreeTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.FiveByFour:
                this.targetSystem = new DCGachaponFiveByFourTargeting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.FiveByFive:
                this.targetSystem = new DCGachaponFiveByFiveTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
            case GachaponTargetType.AllCubesOfSelectedType:
                this.targetSystem = new DCGachaponSameCubeTypeTargetting(this.GameSceneReference.BoardWidth, this.GameSceneReference.BoardHeight,GameSceneReference, this);
                break;
        }
    }

    /// <summary>
    /// Adds charge toward the level's cost and caps it at that cost: with a cost of 5 and a charge
    /// of 4, adding 3 gives 7, which is cut back to 5.
    /// </summary>
    public void AddCharge(int pNumberOfChargesToAdd)
    {
        //Nothing happens if target type is 0 aka NONE.
        if(GetCurrentTargetType() == 0)
        {
            return;
        }

        currentCharge += pNumberOfChargesToAdd;
        if(this.currentCharge >= GetCurrentManaCost())
        {
            this.currentCharge = GetCurrentManaCost();
        }
    }

    public int GetCurrentManaCost()
    {
        // The level's entry in chargeUpTimes is both the charge ceiling and the amount of mana the
        // scene must hold.
        int indexFixed = Mathf.Clamp(currentLevel - 1, 0, chargeUpTimes.Count - 1);
        return chargeUpTimes[indexFixed];
    }

    public int GetCurrentNumberOfTargets()
    {
        // A missing list means one target, and the range check below does the same for an empty
        // list.
        if(numberOfTargets == null)
        {
            return 1;
        }

        int indexFixed = Mathf.Clamp(currentLevel - 1, 0, numberOfTargets.Count - 1);

        if(indexFixed < 0 || indexFixed >= numberOfTargets.Count)
        {
            return 1;
        }

        return numberOfTargets[indexFixed];
    }

    void RestartGachapon()
    {
    }

    /// <summary>
    /// A tile qualifies when it isn't blank and at least one of the gachapon's target categories
    /// accepts it. An empty category list therefore accepts nothing.
    /// </summary>
    public bool CategoryCheckThisTilePlease(GameTile<Transform> pGameTile)
    {
        DCTile dcTile = GameScene.GetTileFromObject(pGameTile.UserData) as DCTile;

        if(dcTile.IsBlank == true)
        {
            return false;
        }



        // if gachapon target type a cube
        for(int i = 0; i <this.gachaponTargetCategory.Count; i++)
        {
            // Each break leaves only the switch, so a category that rejects the tile hands over to
            // the next one. The first category that accepts the tile returns true.
            switch(this.gachaponTargetCategory[i])
            {
                case GachaponTargetCategory.Cube:
                // The Cube category skips a blocked tile, but the BreakableTile and Obstacles
                // categories below do not check this.
                if(dcTile.IsBlocked)
                {
                    break;
                }

                DCCube cube = GameScene.GetCubeFromGameTile(pGameTile, 1) as DCCube;
                DCBlocker blocker = DiggyCubesGameScene.GetBlockerFromGameTile(pGameTile);
                if(cube != null)
                {

                    // Diamond cubes are never accepted. Coin, star and hammer-blocker cubes pass
                    // this check only when the action is ForceShuffle.
                    if((this.gachaponAction != GachaponAction.ForceShuffle && (cube.Type == (int)CubeType.COIN || cube.Type == (int)CubeType.STAR ||  cube.Type == (int)CubeType.HAMMER_BLOCKER)) || cube.Type == (int)CubeType.DIAMOND_CUBE)
                    {
                        
                        break;
                    }

                    if(IsActionBombRelated() == true && (cube.Type == (int)CubeType.TIMED_BOMB || (int)cube.CubeStatusProperty != 0))
                    {
                        //cannot target cube already bomb cube with this gachapon action.
                        break;
                    }

                    // Bomb-related actions also pass over a cube that shares its tile with a
                    // blocker.
                    if(IsActionBombRelated() == true && blocker != null)
                    {
                        break;
                    }

                    return true;
                }

                // With no cube on the tile, the Cube category rejects it and the loop moves to the
                // next category.
                break;

                case GachaponTargetCategory.Bombs:
                // Accepts an unblocked tile whose cube has a non-zero status, the same condition
                // the Cube category uses to spot a cube that is already a bomb.
                if(dcTile.IsBlocked)
                {
                    break;
                }

                DCCube anotherCube = GameScene.GetCubeFromGameTile(pGameTile, 1) as DCCube;
                if(anotherCube != null)
                {
                    if((int)anotherCube.CubeStatusProperty != 0)
                    {
                        return true;
                    }
                }
                break;

                case GachaponTargetCategory.BreakableTile:
                // Breakable tiles qualify while their level is above 0, whether or not the tile is
                // blocked.
                DCBreakableTile breakableTile = dcTile as DCBreakableTile;
                if(breakableTile != null)
                {
                    if(breakableTile.Level > 0)
                    {
                        return true;
                    }
                }
                break;

                case GachaponTargetCategory.Obstacles:
                // Any tile holding a blocker qualifies as an obstacle.
                DCBlocker blockerObstacle = DiggyCubesGameScene.GetBlockerFromGameTile(pGameTile);
                if(blockerObstacle != null)
                {
                    return true;
                }
                break;
            }
        }


        return false;
    }

    public void ResetCharge()
    {
        activated = false;
        currentCharge = 0;
    }

    public bool IsActionBombRelated()
    {
        // True for the transform-to-bomb actions and the listed collect actions. The Cube category
        // uses it to skip cubes that are already bombs or that share a tile with a blocker.
        if(gachaponAction == GachaponAction.TransformToBombAreaBomb || gachaponAction == GachaponAction.TransformToBombColorBomb || gachaponAction == GachaponAction.TransformToBombAreaBomb
            || gachaponAction == GachaponAction.TransformToBombSuperAreaBomb || gachaponAction == GachaponAction.TransformToBombCrossBomb || gachaponAction == GachaponAction.TransformToBombRowBomb
            || gachaponAction == GachaponAction.TransformToBombColumnBomb || gachaponAction == GachaponAction.TransformToRandomBombAndCollect || gachaponAction == GachaponAction.CollectTilesCubesAndObstaclesPlusMove
            || gachaponAction == GachaponAction.TransformToRandomLineBombAndCollect)
        {
            return true;
        }

        return false;
    }

    // The area of effect of a target type as the Bubblepedia shows it, e.g. "3x3" (width x height).
    public static string PUBTargetTypeStringifier(GachaponTargetType pTargetType)
    {
        switch(pTargetType)
        {
            case GachaponTargetType.OneByOne: return "1x1";
            case GachaponTargetType.OneByTwo: return "1x2";
            case GachaponTargetType.OneByThree: return "1x3";
            case GachaponTargetType.OneByFour: return "1x4";
            case GachaponTargetType.OneByFive: return "1x5";
            case GachaponTargetType.OneBySix: return "1x6";
            case GachaponTargetType.TwoByOne: return "2x1";
            case GachaponTargetType.ThreeByOne: return "3x1";
            case GachaponTargetType.FourByOne: return "4x1";
            case GachaponTargetType.FiveByOne: return "5x1";
            case GachaponTargetType.SixByOne: return "6x1";
            case GachaponTargetType.SevenByOne: return "7x1";
            case GachaponTargetType.TwoByTwo: return "2x2";
            case GachaponTargetType.TwoByThree: return "2x3";
            case GachaponTargetType.ThreeByTwo: return "3x2";
            case GachaponTargetType.ThreeByThree: return "3x3";
            case GachaponTargetType.FourByFour: return "4x4";
            case GachaponTargetType.FiveByFour: return "5x4";
            case GachaponTargetType.FiveByFive: return "5x5";
            case GachaponTargetType.Row: return "ROW";
            case GachaponTargetType.Column: return "COLUMN";
            case GachaponTargetType.TripleRow: return "3 ROWS";
            case GachaponTargetType.TripleColumn: return "3 COLUMNS";
            case GachaponTargetType.EntireBoard: return "ALL";
            case GachaponTargetType.AllCubesOfSelectedType: return "SAME COLOR";
            case GachaponTargetType.CubeCluster: return "CLUSTER";
        }

        // Any other target type is shown as PASSIVE.
        return "PASSIVE";
    }

    public static bool IsSameOrSubclass(Type potentialBase, Type potentialDescendant)
    {
        // True on an exact match or a strict derivation. Type.IsSubclassOf does not count
        // implemented interfaces, so an interface base returns false unless the two types are
        // equal.
        return potentialDescendant.IsSubclassOf(potentialBase)
               || potentialDescendant == potentialBase;
    }
}
