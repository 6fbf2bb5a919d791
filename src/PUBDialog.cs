/*
 * Controls a speech bubble tied to a map structure or to an NPC. The serialized flags choose which
 * structure state (caged, freed or built) makes the object active; with none set it acts as an NPC
 * and reads its dialog from NPC data instead of gachapon data. A tap or an automatic focus starts
 * a coroutine that shows the bubble for 6.5 seconds, and a release of input can end it early. A
 * static flag reports whether any instance is speaking.
 */
using UnityEngine;
using System.Collections;

public class PUBDialog : MonoBehaviour
{
    const float PUB_DIALOG_DURATION = 6.5F;

    [SerializeField]
    DCStructure structure;

    [SerializeField]
    bool activateWhenCaged;

    [SerializeField]
    bool activateWhenFreed;

    [SerializeField]
    bool activateWhenBuilt;

    [SerializeField]
    string guardianId;

    [SerializeField]
    SpeechBubble speechBubble;

    bool isFocusing;

    /// <summary>
    /// Shared across every instance; it is set when a dialog begins and cleared when the dialog
    /// ends or its data is missing.
    /// </summary>
    private static bool isAPUBMonologuing = false;
    public static bool IsAPUBMonologuing { get { return isAPUBMonologuing; } }

    Coroutine speechRoutine;

    public bool IsNPC
    {
        get
        {
            return !activateWhenCaged && !activateWhenFreed && !activateWhenBuilt;
        }
    }

    void Start()
    {
        UpdateActiveDialog();
    }

    /// <summary>
    /// Each guard must pass before an input release ends speech early: not focusing, the bubble
    /// shown and finished animating, and a speech coroutine running.
    /// </summary>
    void Update()
    {
        if (isFocusing)
            return;

        if (!speechBubble.IsDisplayed)
            return;

        if (speechBubble.IsAnimating)
            return;

        if (speechRoutine == null)
            return;

        bool isReleased = uMapHUDView.IsInputReleased();

        if (isReleased)
        {
            // The coroutine is stopped first so its own EndSpeech after the wait does not run a
            // second time.
            StopCoroutine(speechRoutine);
            EndSpeech();
        }
    }

    public void UpdateActiveDialog()
    {
        // Without a structure, the object is always active regardless of the flags.
        if (structure == null)
        {
            gameObject.SetActive(true);
            return;
        }

        var sData = structure.StructureData;
        
        // Caged and freed split on the last unlocked level: with unlockingLevel 5, a last unlocked
        // level of 5 counts as caged and 6 as freed, both only while the structure is not built.
        bool isCagedState = !PlayerProfile.GetInstance().IsStructureBuilt(sData.structureId) &&
            PlayerProfile.GetInstance().GetLastUnlockedLevel() <= sData.unlockingLevel &&
            activateWhenCaged;

        bool isFreedState = !PlayerProfile.GetInstance().IsStructureBuilt(sData.structureId) &&
            PlayerProfile.GetInstance().GetLastUnlockedLevel() > sData.unlockingLevel &&
            activateWhenFreed;

        bool isBuiltState = PlayerProfile.GetInstance().IsStructureBuilt(sData.structureId) &&
            activateWhenBuilt;

        gameObject.SetActive(isCagedState || isFreedState || isBuiltState);
    }

    public bool CheckForFocus(bool autoFocus = true)
    {
        if (structure == null)
            return false;

        var sData = structure.StructureData;

        // Only a freed, unbuilt structure whose guardian focus is not yet completed qualifies.
        bool isFreedState = !PlayerProfile.GetInstance().IsStructureBuilt(sData.structureId) &&
            PlayerProfile.GetInstance().GetLastUnlockedLevel() > sData.unlockingLevel &&
            activateWhenFreed;

        if (!isFreedState)
            return false;

        if (PlayerProfile.GetInstance().IsFocusCompleted(guardianId))
            return false;

        // With autoFocus, the dialog is started as an event, which skips the tutorial and HUD
        // checks in OnInteractivePUBTapped.
        if (autoFocus)
            OnInteractivePUBTapped(true);

        return true;
    }

    public void OnInteractivePUBTapped(bool fromEvent = false)
    {
        if (!fromEvent && TutorialSystem.Instance != null &&
            TutorialSystem.Instance.IsInTutorial)
            return;

        // Already focusing
        if (isFocusing)
            return;

        // Other dialog bubble is already displayed
        if (speechBubble.IsDisplayed)
            return;

        // Don't interact with pubs while the map HUD is hidden
        var mapHUD = uGUIScreenManager.GetInstance()
            .GetLoadedScreenInstance("MapHUD") as uMapHUDView;

        // && binds tighter than ||, so a player tap is blocked when the HUD exists and is hidden,
        // when interaction is disabled globally, or while the map is zooming. Event-driven calls
        // skip this check but not the two checks above.
        if (!fromEvent && 
            (mapHUD != null && !mapHUD.IsDisplayed ||
            !PUBDialogHandler.ALLOW_INTERACTION ||
            AdventureMapController.GetInstance().IsZooming))
            return;

        isAPUBMonologuing = true;
        isFocusing = true;

        OnFocusedToGuardian();
    }

    void OnFocusedToGuardian()
    {
        isFocusing = false;

        if (IsNPC)
        {
            var npcData = NPCDataManager.Instance.GetNPCData(guardianId);

            // When no NPC data exists for guardianId, the static flag is cleared and
            // MapElementFocus.OnPanComplete is called in place of showing a dialog.
            if (npcData == null)
            {
                isAPUBMonologuing = false;
                MapElementFocus.OnPanComplete();
                return;
            }

            speechRoutine = StartCoroutine(ShowNPCDialog(npcData));
        }
        else
        {
            var data = DCGachaponDataManager.GetInstance()
                .GetGachaponData(guardianId);

            if (data == null)
            {
                isAPUBMonologuing = false;
                MapElementFocus.OnPanComplete();
                return;
            }

            speechRoutine = StartCoroutine(ShowDialog(data));
        }
    }

    IEnumerator ShowDialog(DCGachaponData pubData)
    {
        // The caged text is set first and replaced when the freed or built flag is set; if both
        // are set, the freed text wins.
        speechBubble.SetText(pubData.cagedDialog);

        if (activateWhenFreed)
        {
            speechBubble.SetText(pubData.freedDiagog);
        }
        else if (activateWhenBuilt)
        {
            speechBubble.SetText(pubData.builtDialog);
        }

        speechBubble.ShowBubble();

        // Without an early release, the bubble hides after PUB_DIALOG_DURATION.
        yield return new WaitForSeconds(PUB_DIALOG_DURATION);

        EndSpeech();
    }
    IEnumerator ShowNPCDialog(NPCData npcData)
    {
        speechBubble.SetText(npcData.dialog);
        speechBubble.ShowBubble();

        yield return new WaitForSeconds(PUB_DIALOG_DURATION);

        EndSpeech();
    }

    void EndSpeech()
    {
        speechBubble.HideBubble();

        isAPUBMonologuing = false;
        // Clearing the reference stops Update from watching for input on a finished dialog.
        speechRoutine = null;
    }
}
