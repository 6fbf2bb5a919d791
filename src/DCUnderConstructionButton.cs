using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is the button that shows whenever a structure is Under Construction.
/// </summary>
public class DCUnderConstructionButton : MonoBehaviour
{
    /// <summary>
    /// The map Structure button that we're attached to.
    /// </summary>
    [SerializeField]
    private DCMapStructureButton mapStructButt;

    /// <summary>
    /// The text that displays how much time left until the structure is finished building.
    /// </summary>
    [SerializeField]
    private Text timerText;

    /// <summary>
    /// The image of the structure slowly filling up until completion of construction.
    /// </summary>
    private Image fillImage;

    /// <summary>
    /// Parent game object for the view, whatever it may contain.
    /// </summary>
    [SerializeField]
    private GameObject viewObject;

    /// <summary>
    /// The icon fill amount in precent (0.0-1.0)
    /// </summary>
    private float iconFillAmount;

    /// <summary>
    /// Whether the button must be updated or not by the time fill
    /// </summary>
    private bool isShown;

    /// <summary>
    /// Flag that tells us the build time is over.
    /// </summary>
    public bool isBuildTimeOver;

    /// <summary>
    /// How much time is left (In seconds) until this structure is finished building. Once this timer hits zero, the structure is set built.
    /// </summary>
    private float timeFill;

    /// <summary>
    /// Returns the in-game-format formatted construction time left (eg 15:05:584 hours/minutes/seconds format)
    /// </summary>
    /// <returns>The time string.</returns>
    public string GetTimeString()
    {
        return timerText.text;
    }

    #region Get-Set

    public float IconFillAmount
    {
        get { return iconFillAmount; }

        set
        {
            iconFillAmount = value;

            if (fillImage != null)
            {
                fillImage.fillAmount = iconFillAmount;
            }
        }
    }

    public float TimeFill
    {
        get
        {
            return timeFill;
        }

        set
        {
            timeFill = value;
            float totalBuildTime = DCStructureDataManager.GetInstance().GetStructureData(mapStructButt.Structure.StructureData.structureId).buildTimeInSeconds;
            IconFillAmount = 1.0f - (timeFill / totalBuildTime);
            timerText.text = DCConvertFloatToTimeText.Convert(timeFill);

            if (timeFill <= 0)
            {
                isBuildTimeOver = true;
                CompleteBuildNow(true, 3);
            }
        }
    }
    #endregion

    /// <summary>
    /// Gets teh DCStructureData of the structure...
    /// </summary>
    /// <returns>The structure data.</returns>
    public DCStructureData GetStructureData()
    {
        return mapStructButt.Structure.StructureData;
    }

    /// <summary>
    /// Initializes the construction button.
    /// </summary>
    public void Initialize()
    {
        timerText.text = string.Empty;

        LoadTimeFillFromSave();
    }

    /// <summary>
    /// Completes the build now...
    /// </summary>
    public void CompleteBuildNow(bool fromTimer, int forceProgressCount = 0)
    {
        // Set as Tutorial ignoring Tutorial if User ran-out-of-time and the tutorial depends on this...
        if (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.TutorialTarget == "BuildPufferHome" && fromTimer)
        {
            for(int j=0;j<forceProgressCount;j++)
            TutorialSystem.Instance.ForceProgressTutorial();
        }

        DCStructureData structureData = mapStructButt.Structure.StructureData;

        // Track our finished structure building...
        DCQuestManager.GetInstance().TrackStructureConstructionPlease(structureData.structureId);

        PlayerProfile.GetInstance().SetStructureBuildStatus(structureData.structureId, true);

        AnalyticsManager.GetInstance().GetAnalytics().FunnelFinishStructure();

        //Start Codes
        if (!string.IsNullOrEmpty(structureData.unlockedPet))
        {
            //Add PUB to player PUB inventory
            PlayerProfile.GetInstance().AddPUBToInventory(structureData.unlockedPet);

            List<string> equippedPubs = new List<string>(PlayerProfile.GetInstance().GetCurrentlyEquippedPubs());
            if (!equippedPubs.Contains(structureData.unlockedPet))
            {
                if (equippedPubs.Contains(string.Empty))
                {
                    int index = equippedPubs.IndexOf(string.Empty);
                    equippedPubs[index] = structureData.unlockedPet;
                }
                else if (equippedPubs.Count < PlayerProfile.GetInstance().GetNumberOfPubSlots())
                {
                    equippedPubs.Add(structureData.unlockedPet);
                }
                
                PlayerProfile.GetInstance().SetEquippedGachapon(equippedPubs.ToArray());
            }
        }
        //End Codes

        //After build, display the MapHUD screen
        uGUIScreenManager.GetInstance().Show("MapHUD");
        PlayerProfile.GetInstance().PrintOutGachaponInventory();

        mapStructButt.Structure.SetIsAlreadyBuilt();

        Hide();
        PlayerProfile.GetInstance().Save();

        if(TutorialSpecialConditions.IsExtraManaTutorial())
        {
                TutorialSystem.Instance.CheckForTutorial(TutorialType.MAP, "BuyExtraMana");
                if (TutorialSystem.Instance.HasActiveTutorial)
                {
                    TutorialSystem.Instance.StartTutorial();
                }
        } else if (TutorialSpecialConditions.IsPUBSlotTutorial())
        {
            TutorialSystem.Instance.CheckForTutorial(TutorialType.MAP, "BuyPUBThirdSlot");

            if (TutorialSystem.Instance.HasActiveTutorial)
            {
                TutorialSystem.Instance.StartTutorial();
            }
        }
    }

    public void ShowBuildSpeedUpScreen()
    {
        if (TutorialSystem.Instance == null || (!TutorialSystem.Instance.IsInTutorial || (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("DCUnderConstructionButton", "ShowBuildSpeedUpScreen"))))
        {
            DCBuildSpeedUpScreen speedUpScreen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("BuildSpeedUpScreen") as DCBuildSpeedUpScreen;
            speedUpScreen.SetData(this);

            uGUIScreenManager.GetInstance().AnimationSafeShow("BuildSpeedUpScreen");
        }
    }

    /// <summary>
    /// Sets the construction button visible/shown.
    /// </summary>
    public void Show()
    {
        viewObject.SetActive(true);
        isShown = true;
    }

    /// <summary>
    /// Hide the construction button.
    /// </summary>
    public void Hide()
    {
        viewObject.SetActive(false);
        isShown = false;
    }

    private void Update()
    {
        if (!isBuildTimeOver && isShown)
        {
            TimeFill -= Time.deltaTime;
        }
    }

    /// <summary>
    /// This function gets the time fill of the structure out of the save data.
    /// </summary>
    private void LoadTimeFillFromSave()
    {
        TimeFill = PlayerProfile.GetInstance().GetRemainingBuildTimeInSeconds(mapStructButt.Structure.StructureData.structureId);
    }

    private void OnEnable()
    {
        try
        {
            LoadTimeFillFromSave();
        }
        catch (Exception)
        {
            Debug.LogWarning("Error loading time fill from save.");
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (isShown)
        {
            LoadTimeFillFromSave();
        }
    }

    public void SetButtonViewName(string newName)
    {
        viewObject.name = newName;
    }
}
