using System;
using System.Collections.Generic;

/// <summary>
/// Data of one PUB (gachapon), as read from its JSON file GachaponData/&lt;gachaponId&gt;.json. Every
/// list holds one entry per PUB level and is read at index level - 1.
/// </summary>
[Serializable]
public class DCGachaponData
{
    public string gachaponId;
    public string displayName;
    public string description;
    public GachaponRarity rarity;
    public int maxLevel;

    // mana (bubbles) the PUB needs to be fired
    public List<int> chargeUpTime;
    public List<GachaponTargetType> targetTypes;
    public PassiveGachaponBehavior passiveGachaponBehavior;
    public bool isTargetRandom;
    public List<int> numberOfTargets;
    public List<int> turnsDuration;
    public List<GachaponTargetCategory> gachaponTargetCategory;
    public GachaponAction gachaponAction;
    public List<int> actionModifiers;
    public List<int> bonusPassiveModifiers;
    public List<int> manaReturn;
    public List<int> targetLimits;
    public GachaponAnimationCode animationCode;

    // time and pearl price of the upgrade from each level to the next
    public List<int> upgradeTimeInSeconds;
    public List<int> pearlUpgradeCost;

    // what the PUB does to a boss
    public List<int> dmgPerBossTile;
    public List<int> numOfTurnsStun;

    // what the PUB says on the map while caged, when freed and once its home is built
    public string cagedDialog;
    public string freedDiagog;
    public string builtDialog;
}
