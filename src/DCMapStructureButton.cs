/*
 * Drives the map buttons for one structure. Assigning Structure reloads the structure's state from
 * PlayerProfile and sorts it into one of four cases: built, under construction, timer finished but
 * not yet recorded as built, or not begun. Each case sets the structure's visual state and decides
 * which child button is visible. Every load also renames the child buttons' view objects after the
 * structure's GameObject name. RefreshStructure repeats the same load, so callers can re-read the
 * saved state later.
 */
using UnityEngine;

public class DCMapStructureButton : MonoBehaviour {

    [SerializeField]
    private DCResourceCollectionButton collectionButton;

    [SerializeField]
    private DCStructureBuildButton buildButton;

    [SerializeField]
    private DCStructureResourceSelectionButton resourceSelectionButton;

    [SerializeField]
    private DCUnderConstructionButton underConstructionButton;

    [SerializeField]
    private DCStructure structure;

    /// <summary>
    /// Changed only by SetResourceTypeOfStructure; nothing else in this class reads it.
    /// </summary>
    private ResourceType resourceType;

    public DCStructure Structure
    {
        get 
        {
            return structure;
        }
        set
        {
            structure = value;
            // Assigning the structure is what triggers the load, so the value must have
            // StructureData with a structureId.
            Initialize();
        }
    }

    public ResourceType ResourceTypeProp
    {
        get
        {
            return resourceType;
        }
    }

    /// <summary>
    /// Hides the resource selection button and then reloads, the same steps Initialize takes.
    /// </summary>
    public void RefreshStructure()
    {
        resourceSelectionButton.Hide();

        LoadDataFromSave();
    }

    private void Initialize()
    {
        resourceSelectionButton.Hide();

        LoadDataFromSave();        
    }

    /// <summary>
    /// Checks the player profile singleton for this structure's construction state and sets up the buttons accordingly.
    /// </summary>
    private void LoadDataFromSave()
    {
        // All three profile queries are keyed by the same structureId.
        bool hasBegunConstruction = PlayerProfile.GetInstance().HasStructureConstructionBegan(structure.StructureData.structureId);
        float remainingTimeInSecs = PlayerProfile.GetInstance().GetRemainingBuildTimeInSeconds(structure.StructureData.structureId);
        bool isBuilt = PlayerProfile.GetInstance().IsStructureBuilt(structure.StructureData.structureId);

        // A structure recorded as built takes priority over any construction timer.
        if (isBuilt == true)
        {
            structure.SetIsAlreadyBuilt();
        }
        else
        {
            if (hasBegunConstruction == true)
            {
                // The timer has run out, but the profile has not yet recorded the structure as
                // built, so it is shown as built and the build is completed through the
                // under-construction button.
                if (remainingTimeInSecs <= 0.0f)
                {
                    structure.SetIsAlreadyBuilt();
                    collectionButton.Hide();
                    // The profile is queried again after SetIsAlreadyBuilt instead of reusing
                    // isBuilt, so CompleteBuildNow runs only if the build still is not recorded.
                    if (PlayerProfile.GetInstance().IsStructureBuilt(structure.StructureData.structureId) == false)
                        underConstructionButton.CompleteBuildNow(true, 0);
                }
                else
                {
                    structure.SetUnderConstruction();
                    SetUnderConstruction();
                }
            }
            else
            {
                // Construction has never started, so the structure is shown in its free state and
                // the build button is offered.
                structure.SetFreePub();
                SetButtonModeToBuild();
            }
        }

        // These names are set in every case. For example, a structure object named "Reef" gets
        // "Reef_BuildView", "Reef_CollectView" and "Reef_ConstructionView".
        buildButton.SetViewObjectName(structure.gameObject.name + "_BuildView");
        collectionButton.SetButtonViewName(structure.gameObject.name + "_CollectView");
        underConstructionButton.SetButtonViewName(structure.gameObject.name + "_ConstructionView");
    }

    public void SetButtonModeToCollector()
    {
    }

    /// <summary>
    /// Shows the build button for a structure whose construction has not begun yet.
    /// The shipwreck area is only offered after level 7 has been unlocked.
    /// </summary>
    private void SetButtonModeToBuild()
    {
        buildButton.Initialize();
        collectionButton.Hide();

        bool isNotShipwreck = structure.StructureData.structureId != "SHIPWRECK_AREA";
        // The last unlocked level must be above 7. A last unlocked level of 7 keeps the shipwreck
        // build button hidden, and 8 shows it.
        bool isUnlockedShipwreck = structure.StructureData.structureId == "SHIPWRECK_AREA" && PlayerProfile.GetInstance().GetLastUnlockedLevel() > 7;

        if (isNotShipwreck || isUnlockedShipwreck)
            buildButton.Show();
    }

    public void SetResourceTypeOfStructure(ResourceType newResourceType)
    {
        resourceType = newResourceType;
        Debug.LogError("GGWP: SetResourceTypeOfStructure()");
    }

    /// <summary>
    /// Shows only the under-construction button and hides the other three.
    /// </summary>
    public void SetUnderConstruction()
    {
        underConstructionButton.Initialize();
        underConstructionButton.Show();
        collectionButton.Hide();
        buildButton.Hide();
        resourceSelectionButton.Hide();
    }
}
