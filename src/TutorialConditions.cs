/*
 * Decides which map tutorial, if any, to show next from the player's profile, returning its name
 * or __NONE__. CheckForTutorial tests the candidates in a fixed priority order. The first branch
 * whose condition holds decides the result, even when that branch ends up returning __NONE__.
 * Several predicates mark a tutorial complete as a side effect when the player already meets its
 * goal, so calling them can change later results.
 */
using UnityEngine;

public class TutorialConditions 
{
    /// <summary>
    /// The chest tutorial needs a last unlocked level of exactly 6 and the puffer home one above 7.
    /// The submarine needs at least 21, chapter 1, and gate 10001 lacking map pieces.
    /// </summary>
    public static string CheckForTutorial()
    {
        string retStr = "__NONE__";
        if (!PlayerProfile.GetInstance().IsTutorialComplete("IntroduceChest") &&
            PlayerProfile.GetInstance().GetLastUnlockedLevel() == 6 &&
            !PlayerProfile.GetInstance().IsMysteryBoxRedeemed("BOX_1"))
        {
            retStr = "IntroduceChest";
        }
        else if (
            !PlayerProfile.GetInstance().IsTutorialComplete("BuildPufferHome") &&
            PlayerProfile.GetInstance().GetLastUnlockedLevel() > 7
            && !PlayerProfile.GetInstance().IsStructureBuilt("SHIPWRECK_AREA")
            )
        {
            // If this branch's conditions hold but pearls fall short of the shipwreck structure's
            // cost, the result stays __NONE__ and the later tutorials are not checked.
            foreach (DCStructure s in AdventureMapController.GetInstance().MapResources.StructureListing.StructuresList)
            {
                if (s.StructureData.structureId == "SHIPWRECK_AREA")
                {
                    if (PlayerProfile.GetInstance().Pearls >= s.StructureData.pearlCost)
                    {
                        retStr = "BuildPufferHome";
                        break;
                    }   //  end if
                }//    end if
            }//    end foreach
        }
        else if (IsBubblePedia())
        {
            return "IntroduceBubblePedia";
        }
        else if (IsUpgradeBubbleMeter())
        {
            return "BuyMoreBubblesForGuardians"; 
        }
        else if(!PlayerProfile.GetInstance().IsTutorialComplete("BuildSubmarine") &&
            PlayerProfile.GetInstance().GetLastUnlockedLevel() >= 21
            && !PlayerProfile.GetInstance().DoesGateHaveEnoughMapPieces(10001)
            && PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs == 1)
        {
            retStr = "BuildSubmarine";
        }
        else if (IsPUBSlotTutorial())
        {
            return "BuyPUBThirdSlot";
        }
        return retStr;
    }//  end of CheckForTutorial method

    //    Required:
    //    - doesn't have the extra PUB slot
    //    - setup the 3 PUBs
    public static bool IsPUBSlotTutorial()
    {
        if(PlayerProfile.GetInstance().IsTutorialComplete("BuyPUBThirdSlot"))
        {
            return false;
        }

        PlayerSaveDataModule playerSaveData = PlayerProfile.GetInstance().GetPlayerSavedData();

        // Owning any extra slot marks the tutorial done, so later calls return false at the first
        // check.
        if (playerSaveData.Data.extraPUBSlot > 0)
        {
            // completing the tutorial because the player already bought the extra slot
            PlayerProfile.GetInstance().SetTutorialComplete("BuyPUBThirdSlot");
            
            return false;
        }

        // More than two PUBs in inventory, so at least three, triggers this tutorial.
        return PlayerProfile.GetInstance().GetListOfPubInInventory().Length > 2;
    }//  end of IsPUBSlotTutorial method

    //    Required:
    //    - doesn't have the extra mana slot
    //    - has PUB with extra-mana/recharge needs
    public static bool IsExtraManaTutorial()
    {
        if (PlayerProfile.GetInstance().IsTutorialComplete("BuyExtraMana"))
        {
            return false;
        }

        PlayerSaveDataModule playerSaveData = PlayerProfile.GetInstance().GetPlayerSavedData();

        // A max mana above 4 completes this tutorial instead of showing it.
        if (playerSaveData.Data.maxMana > 4)
        {
            // completing the tutorial because the player already bought the extra slot
            PlayerProfile.GetInstance().SetTutorialComplete("BuyExtraMana");

            return false;
        }

        string[] pubsInInventory = PlayerProfile.GetInstance().GetListOfPubInInventory();

        foreach (var pubID in pubsInInventory)
        {
            DCGachaponData gachaponData = DCGachaponDataManager.GetInstance().GetGachaponData(pubID);

            int pubLvl = PlayerProfile.GetInstance().GetGachaponLevel(pubID);

            // chargeUpTime is indexed by level minus one, so a level 1 PUB reads entry 0. Any PUB
            // whose charge time exceeds 4 triggers the tutorial.
            if (gachaponData.chargeUpTime[pubLvl - 1] > 4)
            {
                return true;
            }
        }//    end foreach

        return false;
    }//    end of IsExtraManaTutorial method

    public static bool IsBubblePedia()
    {
        if (PlayerProfile.GetInstance().IsTutorialComplete("IntroduceBubblePedia"))
        {
            return false;
        }

        if (!PlayerProfile.GetInstance().IsStructureBuilt("SHIPWRECK_AREA"))
        {
            return false;
        }

        // The tutorial can trigger only while a GameObject named btn_Bubblepedia is active in the
        // hierarchy.
        var btnBubblePediaGO = GameObject.Find("btn_Bubblepedia");

        if (btnBubblePediaGO == null || !btnBubblePediaGO.activeInHierarchy)
        {
            return false;
        }

        var hasGuardian = false;
        var pubList = PlayerProfile.GetInstance().GetListOfPubInInventory();
        var hasStarterPub = string.Empty;
        // Only the first PUB whose id contains PUFF, ignoring case, is checked.
        foreach (var pubid in pubList )
        {
            if (pubid.ToUpper().Contains("PUFF"))
            {
                hasStarterPub = pubid;
                hasGuardian = true;
                break;
            }
        }

        if (!hasGuardian)
        {
            return false;
        }

        int pubLvl = PlayerProfile.GetInstance().GetGachaponLevel(hasStarterPub);

        // A level above 1 marks the tutorial complete instead of showing it.
        if (pubLvl > 1)
        {
            PlayerProfile.GetInstance().SetTutorialComplete("IntroduceBubblePedia");
            return false;
        }

        // Otherwise the tutorial shows once the last unlocked level is 9 or higher.
        return PlayerProfile.GetInstance().GetLastUnlockedLevel() > 8;
    }

    public static bool IsUpgradeBubbleMeter()
    {
        if (PlayerProfile.GetInstance().IsTutorialComplete("BuyMoreBubblesForGuardians"))
        {
            return false;
        }

        PlayerSaveDataModule playerSaveData = PlayerProfile.GetInstance().GetPlayerSavedData();

        // This uses the same max mana rule as IsExtraManaTutorial but completes this tutorial
        // instead.
        if (playerSaveData.Data.maxMana > 4)
        {
            // completing the tutorial because the player already bought the extra slot
            PlayerProfile.GetInstance().SetTutorialComplete("BuyMoreBubblesForGuardians");
            return false;
        }

        string[] pubsInInventory = PlayerProfile.GetInstance().GetListOfPubInInventory();

        foreach (var pubID in pubsInInventory)
        {
            DCGachaponData gachaponData = DCGachaponDataManager.GetInstance().GetGachaponData(pubID);

            int pubLvl = PlayerProfile.GetInstance().GetGachaponLevel(pubID);        
            // The level is clamped into the table and used as the index directly. With four
            // entries, level 2 reads entry 2 and level 7 reads entry 3.
            pubLvl = Mathf.Clamp(pubLvl, 0, gachaponData.chargeUpTime.Count - 1);
            int pubChargeTime = gachaponData.chargeUpTime[pubLvl];

            if (pubChargeTime > 4)
            {
                return true;
            }
        }//    end foreach

        return false;
    }//    end of IsUpgradeBubbleMeter method
}
