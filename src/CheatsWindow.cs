/*
 * Debug cheat panel whose button handlers edit the PlayerProfile singleton directly (hearts, gold,
 * pearls, unlocked levels, tutorials, structures, slots, mana) and then refresh whichever map view
 * shows the changed value. EntranceAnimation caches the MapHUD screen in hud, and the gold
 * handlers use it for their refresh, so they only update the HUD after the window has been shown.
 * CloseWindow, ResetSlots, ResetMana and UnlockAll call Save. The other handlers do not call it
 * themselves.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheatsWindow : uGUIScreen
{
    /// <summary>
    /// Panel that the entrance and exit tweens slide; the screen's own rectTransform is only
    /// stretched to fill its parent.
    /// </summary>
    [SerializeField]
    private RectTransform uiRect;

    /// <summary>
    /// Cached MapHUD screen, null until EntranceAnimation runs or when that screen is not loaded as
    /// a uMapHUDView, hence the null checks before refreshing gold.
    /// </summary>
    uMapHUDView hud;
    bool showOnGui;

    /// <summary>
    /// Adds one heart only while the profile reports hearts not full, so repeated taps stop at the
    /// cap; the status layer is re-initialized whether or not a heart was added.
    /// </summary>
    public void OnHeartsAdd()
    {
        int newHearts = PlayerProfile.GetInstance().GetHearts();
        if (!PlayerProfile.GetInstance().IsHeartsFull())
        {
            newHearts += 1;
            PlayerProfile.GetInstance().DebugSetHearts(newHearts);
        }


        DCMapCanvas.GetInstance().StatusLayer.Initialize();
    }
    /// <summary>
    /// Removes one heart but never below zero (0 stays 0), then refreshes only the hearts display.
    /// </summary>
    public void OnHeartsSubtract()
    {
        int newHearts = PlayerProfile.GetInstance().GetHearts();
        if (newHearts > 0)
        {
            newHearts -= 1;
            PlayerProfile.GetInstance().DebugSetHearts(newHearts);
        }

        DCMapCanvas.GetInstance().StatusLayer.UpdateHearts();
    }
    public void OnGoldAdd()
    {
        PlayerProfile.GetInstance().AddGold(GameConstants.CHEATS_PLUS_GOLD, "Cheat");
        if (hud != null)
        {
            hud.UpdateGoldCount();
        }
    }
    /// <summary>
    /// SpendGold is asked for a fixed 100; what happens when the balance is lower is decided inside
    /// SpendGold.
    /// </summary>
    public void OnGoldSubtract()
    {
        PlayerProfile.GetInstance().SpendGold(100);
        if (hud != null)
        {
            hud.UpdateGoldCount();
        }
    }
    /// <summary>
    /// Unlocks the level after the last unlocked one and redraws map markers; nothing happens when
    /// the last unlocked node is already the coming-soon node.
    /// </summary>
    public void OnLevelAdd()
    {
        int numOfLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
        if (numOfLevel == LevelDataManager.ComingSoonNodeId)
        {
            return;
        }
        UserProgressHandler.GetInstance().Controller.UnlockNextLevel(numOfLevel);
        AdventureMapController.GetInstance().RefreshMarkers();
    }
    /// <summary>
    /// Relocks the current last unlocked node and redraws the map markers.
    /// </summary>
    public void OnLevelSubtract()
    {
        int numOfLevel = PlayerProfile.GetInstance().GetLastUnlockedLevel();
        PlayerProfile.GetInstance().SetNodeUnlocked(numOfLevel, false);
        AdventureMapController.GetInstance().RefreshMarkers();
    }
    public void AddPearls()
    {
        PlayerProfile.GetInstance().Pearls += 100;
        UIDataManager.Instance.ChangeValue("PEARLS", PlayerProfile.GetInstance().Pearls.ToString());
    }
    public void SubtractPearls()
    {
        // Pearls drop by 100 but are clamped at zero, e.g. 60 becomes 0; the new total is pushed
        // to the PEARLS key so bound UI shows it.
        PlayerProfile.GetInstance().Pearls = Mathf.Max(0, PlayerProfile.GetInstance().Pearls - 100);
        UIDataManager.Instance.ChangeValue("PEARLS", PlayerProfile.GetInstance().Pearls.ToString());
    }
    /// <summary>
    /// Resets level tutorials, then map tutorials, and moves the player back to chapter 1.
    /// </summary>
    public void OnResetTutorials()
    {
        OnResetLevelTutorials();
        OnResetMapTutorials();
        PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs = 1;
    }
    public void OnResetLevelTutorials()
    {
        PlayerProfile.GetInstance().ResetLevelTutorials();
    }
    /// <summary>
    /// Besides resetting map tutorials, marks BOX_1 as not redeemed and SHIPWRECK_AREA as not
    /// built, then tops pearls up to that structure's cost.
    /// </summary>
    public void OnResetMapTutorials()
    {
        PlayerProfile.GetInstance().ResetMapTutorials();
        PlayerProfile.GetInstance().SetMysteryBoxRedeem("BOX_1", false);
        PlayerProfile.GetInstance().SetStructureBuildStatus("SHIPWRECK_AREA", false);

        int structureCost = DCStructureDataManager.GetInstance().GetStructureData("SHIPWRECK_AREA").pearlCost;
        // Pearls are raised to the cost but never lowered, e.g. with a cost of 50, 20 pearls
        // become 50 while 80 stay 80.
        if (PlayerProfile.GetInstance().Pearls < structureCost)
        {
            PlayerProfile.GetInstance().Pearls = structureCost;
        }
    }

    /// <summary>
    /// Stretches the screen over its parent, caches the MapHUD instance for later gold refreshes,
    /// then tweens uiRect to zero offsets over half a second, with OnShowCompleted running when the
    /// tween ends.
    /// </summary>
    public override void EntranceAnimation()
    {
        isAnimating = true;
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMax = rectTransform.offsetMin = Vector2.zero;
        rectTransform.pivot = new Vector2(0.5f, 0.5f);

        hud = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("MapHUD") as uMapHUDView;

        var parms = new Holoville.HOTween.TweenParms();
        parms.Prop("offsetMax", Vector2.zero);
        parms.Prop("offsetMin", Vector2.zero);
        parms.Ease(Holoville.HOTween.EaseType.EaseOutQuad);
        parms.OnComplete(OnShowCompleted);
        Holoville.HOTween.HOTween.To(uiRect, 0.5f, parms);
    }

    /// <summary>
    /// Slides uiRect back to the inherited hide offsets and lets OnHideCompleted finish the hide.
    /// </summary>
    protected override void ExitAnimation()
    {
        isAnimating = true;

        var parms = new Holoville.HOTween.TweenParms();
        parms.Prop("offsetMax", hideOffsetMax);
        parms.Prop("offsetMin", hideOffsetMin);
        parms.Ease(Holoville.HOTween.EaseType.EaseOutQuad);
        parms.OnComplete(OnHideCompleted);
        Holoville.HOTween.HOTween.To(uiRect, 0.5f, parms);
    }

    /// <summary>
    /// Immediate-mode overlay drawn on every GUI pass, but only in debug builds, showing the device
    /// identifier.
    /// </summary>
    void OnGUI()
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }

        GUILayout.Box("Device ID: " + UniqueIdentifiers.Inst.GetDeviceID());
    }

    public void ResetBoxData()
    {
        DCMysteryBoxDataManager.GetInstance().ResetMysteryBoxData();
    }

    public void ResetStructureData()
    {
        DCStructureDataManager.GetInstance().ResetStructureData();
    }

    /// <summary>
    /// Returns to MapHUD and saves the profile, which persists edits made by handlers that do not
    /// save themselves.
    /// </summary>
    public void CloseWindow()
    {
        uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
        PlayerProfile.GetInstance().Save();
    }

    /// <summary>
    /// Sets extraPUBSlot back to 0 (UnlockAll sets 3) and saves.
    /// </summary>
    public void ResetSlots()
    {
        PlayerProfile.GetInstance().GetPlayerSavedData().Data.extraPUBSlot = 0;
        PlayerProfile.GetInstance().Save();
    }

    /// <summary>
    /// Sets maximum mana back to 4 and saves; UnlockAll raises it to 8.
    /// </summary>
    public void ResetMana()
    {
        PlayerProfile.GetInstance().GetPlayerSavedData().Data.maxMana = 4;
        PlayerProfile.GetInstance().Save();
    }

    /// <summary>
    /// Clears the owner-freed value on every structure, returns progress to level 1, resets saved
    /// data and all tutorials, deletes every PlayerPrefs key and asks the application to quit.
    /// </summary>
    public void ResetEverything()
    {
        DCStructureDataManager.GetInstance().ForEach((string _id, DCStructureData data) =>
        {
            PlayerProfile.GetInstance().SetStructureOwnerFreed(_id, 0);
            return false;
        });
        PlayerProfile.GetInstance().SetLastUnlockedLevel(1);
        PlayerProfile.GetInstance().ResetPlayerSaveData();
        PlayerProfile.GetInstance().ResetAllTutorials();
        PlayerPrefs.DeleteAll();
        Application.Quit();
        PlayerProfile.GetInstance().Save();
    }

    /// <summary>
    /// Grants full progress: every structure built and freed, three of each gachapon id, levels 1
    /// through levelCount inclusive, all world-1 gates paid with map pieces, every tutorial
    /// completed, 3 extra slots and 8 mana, then saves and redraws markers and gate views.
    /// </summary>
    public void UnlockAll()
    {
        DCStructureDataManager.GetInstance().ForEach((string _id, DCStructureData data) =>
        {
            PlayerProfile.GetInstance().SetStructureBuildStatus(_id, true);
            PlayerProfile.GetInstance().SetStructureOwnerFreed(_id, 1);

            return false;
        });
        string[] gachaIds = DCGachaponDataManager.GetInstance().GetGachaponIds();
        for (int i = 0; i < gachaIds.Length; i++)
        {
            PlayerProfile.GetInstance().AddPUBToInventory(gachaIds[i], 3);
        }

        for (int i = 1; i <= LevelDataManager.levelCount; i++)
        {
            PlayerProfile.GetInstance().UnlockLevel(i);
        }

        int[] gateIds = LevelDataManager.GetGateIdsByWorldId(1);
        for (int i = 0; i < gateIds.Length; i++)
        {
            // The loop bound is read again on every pass, so the number of pieces added follows
            // whatever GetMapPieceNeededToPassGate returns after each AddOneBoughtMapPieceToGate
            // call.
            for (int j = 0; j < PlayerProfile.GetInstance().GetMapPieceNeededToPassGate(gateIds[i]); j++)
            {
                PlayerProfile.GetInstance().AddOneBoughtMapPieceToGate(gateIds[i]);
            }
        }

        TutorialPool.Instance.ForEachMapTutorial((MapTutorialData obj) =>
        {
            PlayerProfile.GetInstance().SetTutorialComplete(obj.id);
        });

        // Level tutorials are marked complete under a key made by prefixing the tutorial target
        // with Level_.
        TutorialPool.Instance.ForEachLevelTutorial((LevelTutorial obj) =>
        {
            PlayerProfile.GetInstance().SetTutorialComplete("Level_" + obj.target);
        });

        PlayerProfile.GetInstance().GetPlayerSavedData().Data.extraPUBSlot = 3;

        PlayerProfile.GetInstance().GetPlayerSavedData().Data.maxMana = 8;

        PlayerProfile.GetInstance().Save();
        AdventureMapController.GetInstance().RefreshMarkers();
        AdventureMapController.GetInstance().UpdateAllChapterGateViews();
    }

}
