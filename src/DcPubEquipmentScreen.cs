/*
 * Lets the player choose which owned companions to take into the selected level, one per visible
 * slot, up to the number of slots the profile owns. Each Show reloads the inventory and the saved
 * selection from PlayerProfile. It then marks each pet button as locked, equippable or equipped
 * and fills the slot buttons in order. EquipPub and UnequipPub keep equippedPets, the buttons and
 * the capacity text in step, and the selection is written back to the profile on close and on
 * play. The screen slides down from above on entry and back up on exit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Holoville.HOTween;

/// <summary>
/// Pub equipment screen.
/// </summary>
public class DcPubEquipmentScreen : uGUIScreen
{
    /// <summary>
    /// Covers every companion; each button is matched to the inventory and the selection by its
    /// GachaponId.
    /// </summary>
    [SerializeField]
    private List<DcPubEquipmentPubButton> petButtons;
    /// <summary>
    /// Slots are filled from the first one whose EquippedGachapon is empty, so this list's order is
    /// the display order.
    /// </summary>
    [SerializeField]
    private List<DcPubEquipmentSlotButton> slotButtons;
    [SerializeField]
    private DcPetEquipmentInformationWindow petInfoWindow;
    [SerializeField]
    private uMapBriefing briefScreen;
    [SerializeField]
    private Text capacityText;
    private List<string> pubsInInventory;
    private int selectedLevel;
    [SerializeField]
    private GameObject buySlotButton;
    [SerializeField]
    private GridLayoutGroup equipmentSlotsGridLayout;
    /// <summary>
    /// Ids currently equipped; this list, not the slot buttons, is what gets saved and what the
    /// capacity checks count.
    /// </summary>
    private List<string> equippedPets;
    private int numberOfPlayerSlots;
    private Vector2 defaultEquipmentSlotsGridLayoutSpacing;
    
    /// <summary>
    /// Set when play is blocked by zero hearts and the hearts screen is opened from here; cleared
    /// on every Show.
    /// </summary>
    public static bool buyingFromPUBEquipment = false;

    protected override void Awake()
    {
        base.Awake();
        yOffsetAmount = 833f;
        showOrHideSpeed = 0.5f;
        // Cached before any change so UpdateSlotText can restore the designed spacing after
        // tightening it.
        defaultEquipmentSlotsGridLayoutSpacing = equipmentSlotsGridLayout.spacing;
    }

    void Start()
    {
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
        rectTransform.pivot = new Vector2(0.5f, 0.5f);
        Vector3 position = Vector3.zero;
        // Parks the screen one screen distance (833) above its place so the entrance tween slides
        // it down.
        position.y += yOffsetAmount;
        rectTransform.anchoredPosition3D = position;
    }

    public override void EntranceAnimation()
    {
        isAnimating = true;
        Vector3 position = Vector3.zero;
        position.y += yOffsetAmount;
        rectTransform.anchoredPosition3D = position;
        // Always starts from the parked position; when the tween completes, the anchors are
        // re-stretched to fill the parent as in Start.
        HOTween.To(rectTransform, showOrHideSpeed,
            new TweenParms().Prop("anchoredPosition3D", screenPosition).Ease(EaseType.EaseOutBack).OnComplete(delegate()
            {
                OnShowCompleted();
                rectTransform.anchorMin = Vector2.zero;
                rectTransform.anchorMax = Vector2.one;
                rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
                rectTransform.pivot = new Vector2(0.5f, 0.5f);
            }));
    }

    protected override void ExitAnimation()
    {
        isAnimating = true;
        // Moves up by the same distance the entrance came from, measured from screenPosition.
        Vector3 newPosition = new Vector3(screenPosition.x, screenPosition.y + yOffsetAmount, screenPosition.z);
        TweenParms parms = new TweenParms();
        parms.Prop("anchoredPosition3D", newPosition);
        parms.Ease(EaseType.EaseInBack);
        parms.OnComplete(OnHideCompleted);
        HOTween.To(rectTransform, showOrHideSpeed, parms);
    }

    //Prepare screen before first showing
    public override void Show()
    {
        base.Show();
        buyingFromPUBEquipment = false;
        // Reloads from the profile on every Show, so the screen reflects the saved selection
        // rather than its previous state.
        Initialize();
    }

    protected override void OnShowCompleted()
    {
        base.OnShowCompleted();
    }

    /// <summary>
    /// Link to close button
    /// </summary>
    public void OnCloseClicked()
    {
        petInfoWindow.Hide();
        screenToOpen = "MapHUD";
        uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
        // The selection is saved on every close, including the back button path.
        SaveEquippedPubs();
    }

    protected override void OnBackButtonPressed()
    {
        OnCloseClicked();
    }

    private void Initialize()
    {
        pubsInInventory = new List<string>(PlayerProfile.GetInstance().GetListOfPubInInventory());
        selectedLevel = PlayerProfile.GetInstance().SelectedLevel;
        petInfoWindow.Hide();
        LoadEquippedPubs();

    }

    /// <summary>
    /// Link play button
    /// </summary>
    public void OnPlayButton()
    {
        // Saved before the hearts check so the selection survives both the hearts screen and the
        // scene change.
        SaveEquippedPubs();
        if (UserItemHandler.GetInstance().Controller.Hearts <= 0)
        {
            uGetHeartScreen hScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetMoreHearts") as uGetHeartScreen;
            buyingFromPUBEquipment = true;
            if (hScreen != null)
            {
                // After hearts are bought, the hearts screen is told to open the level briefing
                // rather than return here.
                hScreen.SetScreenToOpen("MapLevelBriefingScreen");
                screenToOpen = "GetMoreHearts";
                uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
            }
            else
            {
                Debug.LogWarning("OnPlayClicked : Get More Hearts Screen not found.");
                Hide();
            }
        }
        else
        {
            DCSoundManager.GetInstance().PlaySfx("SFXPlayLevelClicked");
            AdventureMapController.CACHED_LAST_LEVEL = PlayerProfile.GetInstance().GetLastUnlockedLevel();
            AnalyticsManager.GetInstance().GetAnalytics().lastScreenType = Analytics.ScreenType.MapScreen;
            AnalyticsManager.GetInstance().GetAnalytics().DCPlayLevel();
            SceneTransitionManager.ChangeScene("IngameLoader", false);
        }
        // Runs on both branches, after the hearts screen or the scene change has been requested.
        PlayerProfile.GetInstance().Save();
    }

    private void UpdateSlotText()
    {
        // Example: 3 equipped with 4 owned slots reads "SLOTS: 3/4".
        capacityText.text = "SLOTS: " + equippedPets.Count + "/" + numberOfPlayerSlots;
        // Once the count reaches GameConstants.TotalMaximumSlotCount, spacing turns negative so
        // neighbouring slots overlap by 20 units; below it the cached spacing is restored.
        if (equippedPets.Count >= GameConstants.TotalMaximumSlotCount)
        {
            equipmentSlotsGridLayout.spacing = new Vector2(-20.0f, 0.0f);
        }
        else
        {
            equipmentSlotsGridLayout.spacing = defaultEquipmentSlotsGridLayoutSpacing;
        }
    }

    private void LoadEquippedPubs()
    {
        equippedPets = new List<string>();
        // Sorting puts equal ids side by side so the loop can drop duplicates by comparing
        // neighbours; example: {"b","a","b",""} sorts to {"","a","b","b"}, the loop removes one
        // "b", and RemoveAll drops the empty id, leaving {"a","b"}.
        List<string> savedPubs = new List<string>(PlayerProfile.GetInstance().GetCurrentlyEquippedPubs());
        savedPubs.Sort();
        int index = 0;
        // Count - 1 keeps index + 1 in range, and index only advances when neighbours differ, so
        // runs of three or more collapse to one.
        while (index < savedPubs.Count - 1)
        {
            if (savedPubs[index] == savedPubs[index + 1])
            {
                savedPubs.RemoveAt(index);
            }
            else
            {
                index++;
            }
        }
        savedPubs.RemoveAll(string.IsNullOrEmpty);

        numberOfPlayerSlots = PlayerProfile.GetInstance().GetNumberOfPubSlots();
        // The buy button is shown only while fewer than 5 slots are owned.
        buySlotButton.SetActive(numberOfPlayerSlots < 5);

        // Every slot is emptied and hidden first, so EquipPub's search for the first empty slot
        // starts from a clean row.
        foreach (DcPubEquipmentSlotButton slot in slotButtons)
        {
            slot.SetEquippedGachapon(string.Empty, null);
            slot.gameObject.SetActive(false);
        }
        foreach (DcPubEquipmentPubButton petButton in petButtons)
        {
            if (pubsInInventory.Contains(petButton.GachaponId))
            {
                petButton.SetCanBeEquipped();
            }
            else
            {
                petButton.SetLocked();
            }
        }
        foreach (string pubId in savedPubs)
        {
            // Re-equipped in sorted order, so slots fill alphabetically; ids beyond the owned slot
            // count are skipped by EquipPub's full check and are gone after the next save.
            EquipPub(pubId);
        }
        UpdateSlotText();
    }

    public void SaveEquippedPubs()
    {
        PlayerProfile.GetInstance().SetEquippedGachapon(equippedPets.ToArray());
        PlayerProfile.GetInstance().Save();
    }

    public bool IsEquipmentFull()
    {
        // Example: with 3 owned slots and 3 equipped ids this returns true, and EquipPub then does
        // nothing.
        return equippedPets.Count >= numberOfPlayerSlots;
    }

    public void EquipPub(string pPubId)
    {
        if (IsEquipmentFull())
        {
            return;
        }
        // Stays null when no pet button has this id, so the slot gets no sprite.
        Sprite pubSprite = null;
        foreach (DcPubEquipmentPubButton petButton in petButtons)
        {
            if (petButton.GachaponId == pPubId)
            {
                pubSprite = petButton.GetSprite();
                petButton.SetAlreadyEquipped();
                break;
            }
        }
        foreach (DcPubEquipmentSlotButton slot in slotButtons)
        {
            // Compares with string.Empty, the marker that LoadEquippedPubs and UnequipPub write
            // into freed slots.
            if (slot.EquippedGachapon == string.Empty)
            {
                slot.gameObject.SetActive(true);
                slot.SetEquippedGachapon(pPubId, pubSprite);
                break;
            }
        }
        // The id is recorded only once, so the saved array holds no repeats.
        if (!equippedPets.Contains(pPubId))
        {
            equippedPets.Add(pPubId);
        }
        UpdateSlotText();
    }

    public void UnequipPub(string pPubId)
    {
        // With nothing equipped there is nothing to undo; otherwise the buttons and slots matching
        // the id are reset even if the id was not listed.
        if (equippedPets.Count <= 0)
        {
            return;
        }
        equippedPets.Remove(pPubId);
        foreach (DcPubEquipmentPubButton petButton in petButtons)
        {
            if (petButton.GachaponId == pPubId)
            {
                petButton.SetCanBeEquipped();
                break;
            }
        }
        foreach (DcPubEquipmentSlotButton slot in slotButtons)
        {
            // There is no break here, so every slot holding the id is emptied and hidden.
            if (slot.EquippedGachapon == pPubId)
            {
                slot.SetEquippedGachapon(string.Empty, null);
                slot.gameObject.SetActive(false);
            }
        }
        UpdateSlotText();
    }

    public void OnBuySlot()
    {
        uGetGoldScreen goldScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("GetGold") as uGetGoldScreen;
        // The gold screen opens on its items panel and returns to the map HUD afterwards, not to
        // this screen.
        goldScreen.SetPanelToItems();
        goldScreen.SetScreenToOpen("MapHUD");
        uGUIScreenManager.GetInstance().AnimationSafeShow("GetGold");
    }

    public void ShowPubInfo(DCGachaponData dcGachDat)
    {
        petInfoWindow.Show(dcGachDat);
    }

    public void HidePubInfo()
    {
        petInfoWindow.Hide();
    }

    public void ShakeCapacityText()
    {
        // Skips while any tween runs on the text's transform, so repeated calls don't stack
        // shakes.
        if (HOTween.IsTweening(capacityText.transform))
        {
            return;
        }
        // Shakes the text's z rotation by 15 degrees for 3 seconds.
        HOTween.Shake(capacityText.transform, 3f, "localEulerAngles", new Vector3(0f, 0f, 15f), true, 0.1f, 0.12f);
    }
}
