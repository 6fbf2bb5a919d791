/*
 * Shows one gachapon entry in the inventory grid as a tile in one of four states: locked,
 * unlocked, upgrading or ready to evolve. Each SetAs method toggles the matching view, sets the
 * button, and activates only the image for the current level from imagesNormal or imagesUpgrading.
 * While isUpgrading is set, Update counts SecondsRemainingInUpgrade down by frame time, and
 * OnEnable and OnApplicationFocus resync it from PlayerProfile. Reaching zero switches the tile to
 * ready to evolve and asks the inventory screen to refresh its upgrade buttons. Initialize should
 * run before the SetAs methods, since they read the level it caches.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public class uGachaInventoryItem : MonoBehaviour
{
    /// <summary>
    /// Serialized, but overwritten through the property whenever the countdown runs or is resynced.
    /// </summary>
    [SerializeField]
    private float secondsRemainingInUpgrade;

    [SerializeField]
    private string gachaponId;

    [SerializeField]
    public uInventoryScreen inventoryScreenReference;

    [SerializeField]
    private Image activeHighlight;
    [SerializeField]
    private List<Image> imagesNormal;
    [SerializeField]
    private List<Image> imagesUpgrading;

    [SerializeField]
    private Text pubLevelLabel;
    [SerializeField]
    private Text pubUpgradingLevelLabel;
    [SerializeField]
    private Text pubUpgradeTimer;

    [SerializeField]
    private GameObject viewLocked;
    [SerializeField]
    private GameObject viewUpgrading;
    [SerializeField]
    private GameObject viewUnlocked;
    [SerializeField]
    private GameObject viewReadyToEvolve;
    [SerializeField]
    private Button button;
    [SerializeField]
    private Image overlayTimer;

    private int currentGachaLevel;
    /// <summary>
    /// Set only by the SetAs methods; isUpgrading also gates the countdown in Update and the resync
    /// on enable or focus.
    /// </summary>
    public bool isUpgrading;
    public bool isReadyToEvolve;
    /// <summary>
    /// Denominator of the timer fill; 0 means not yet known, and the property setter then fills it
    /// in.
    /// </summary>
    private float totalUpgradeTimeInSeconds;

    public float SecondsRemainingInUpgrade
    {
        get
        {
            return secondsRemainingInUpgrade;
        }
        set
        {
            secondsRemainingInUpgrade = value;
            // The label is rewritten on every set, which during an upgrade means every frame.
            pubUpgradeTimer.text = DCConvertFloatToTimeText.Convert(secondsRemainingInUpgrade);
            // Reaching zero ends the countdown: SetAsReadyToEvolve clears isUpgrading so Update
            // stops decrementing, and the stored wait time is removed from the profile.
            if (secondsRemainingInUpgrade <= 0.0f)
            {
                SetAsReadyToEvolve();
                PlayerProfile.GetInstance().RemovePubUpgradeWaitTime(gachaponId);
            }

            if (totalUpgradeTimeInSeconds <= 0f)
            {
                // Level n reads upgradeTimeInSeconds[n - 1], so level 3 reads index 2.
                int futureGachaLevel = currentGachaLevel - 1;
                totalUpgradeTimeInSeconds = DCGachaponDataManager.GetInstance().GetGachaponData(gachaponId).upgradeTimeInSeconds[ futureGachaLevel ];
            }

            // Fill is the fraction of time left, e.g. 30 of 120 seconds gives 0.25.
            overlayTimer.fillAmount = secondsRemainingInUpgrade / totalUpgradeTimeInSeconds;
        }
    }

    public string GachaponId
    {
        get
        {
            return gachaponId;
        }
    }

    void Awake()
    {
    }

    public void Initialize()
    {
        currentGachaLevel = PlayerProfile.GetInstance().GetGachaponLevel(gachaponId);
        pubLevelLabel.text = "LV. " + currentGachaLevel;
    }

    public void SetAsSelected(bool isSelected)
    {
        activeHighlight.gameObject.SetActive(isSelected);
    }

    public void SetAsLocked()
    {
        overlayTimer.gameObject.SetActive(false);
        button.enabled = false;

        viewLocked.SetActive(true);
        viewUnlocked.SetActive(false);
        viewUpgrading.SetActive(false);
        viewReadyToEvolve.SetActive(false);

        // Clamped at 0 so level 0 still selects the first image.
        int futurePubLevel = currentGachaLevel - 1;
        futurePubLevel = Mathf.Clamp(futurePubLevel, 0, int.MaxValue);
        for (int i = 0; i < imagesNormal.Count; i++)
        {
            if (futurePubLevel == i)
            {
                // Black turns the level's portrait into a silhouette for the locked state.
                imagesNormal[i].color = Color.black;
                imagesNormal[i].gameObject.SetActive(true);
            }
            else
            {
                imagesNormal[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < imagesUpgrading.Count; i++)
        {
            imagesUpgrading[i].gameObject.SetActive(false);
        }
    }

    public void SetAsUpgrading()
    {
        overlayTimer.gameObject.SetActive(true);
        button.enabled = true;

        viewLocked.SetActive(false);
        viewUnlocked.SetActive(false);
        viewUpgrading.SetActive(true);
        viewReadyToEvolve.SetActive(false);

        pubUpgradingLevelLabel.text = "LV. " + currentGachaLevel;

        for (int i = 0; i < imagesNormal.Count; i++)
        {
            imagesNormal[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < imagesUpgrading.Count; i++)
        {
            // Level n activates index n - 1 without clamping, so at level 0 no upgrading image is
            // shown.
            if ((currentGachaLevel - 1) == i)
            {
                imagesUpgrading[i].color = Color.grey;
                imagesUpgrading[i].gameObject.SetActive(true);
            }
            else
            {
                imagesUpgrading[i].gameObject.SetActive(false);
            }
        }

        isUpgrading = true;
        isReadyToEvolve = false;
    }

    public float TotalUpgradeTimeInSeconds
    {
        get
        {
           return totalUpgradeTimeInSeconds;
        }
    }

    public void SetAsUnlocked()
    {
        button.enabled = true;
        overlayTimer.gameObject.SetActive(false);

        viewLocked.SetActive(false);
        viewUnlocked.SetActive(true);
        viewUpgrading.SetActive(false);
        viewReadyToEvolve.SetActive(false);

        DCGachaponData gachaponData = DCGachaponDataManager.GetInstance().GetGachaponData(gachaponId);
        // An entry with no upgrade times gets a total of 0.
        if(gachaponData.upgradeTimeInSeconds.Count <= 0)
        {
            totalUpgradeTimeInSeconds = 0.0f;
        }
        else
        {
            // The index is clamped to the list, e.g. level 5 with three entries reads index 2.
            totalUpgradeTimeInSeconds = gachaponData.upgradeTimeInSeconds[ Mathf.Clamp(currentGachaLevel - 1, 0, gachaponData.upgradeTimeInSeconds.Count - 1) ];
        }
        // Clamped at both ends, so level 0 and levels beyond the image count still show one image.
        int clampedGachaImages = Mathf.Clamp(currentGachaLevel - 1, 0, imagesNormal.Count - 1);
        for (int i = 0; i < imagesNormal.Count; i++)
        {
            if (clampedGachaImages == i)
            {
                imagesNormal[i].color = Color.white;
                imagesNormal[i].gameObject.SetActive(true);
            }
            else
            {
                imagesNormal[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < imagesUpgrading.Count; i++)
        {
            imagesUpgrading[i].gameObject.SetActive(false);
        }

        isUpgrading = false;
        isReadyToEvolve = false;
    }

    public void SetAsReadyToEvolve()
    {
        button.enabled = true;
        overlayTimer.gameObject.SetActive(false);

        viewLocked.SetActive(false);
        viewUnlocked.SetActive(false);
        viewUpgrading.SetActive(false);
        viewReadyToEvolve.SetActive(true);

        for (int i = 0; i < imagesNormal.Count; i++)
        {
            imagesNormal[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < imagesUpgrading.Count; i++)
        {
            if ((currentGachaLevel - 1) == i)
            {
                imagesUpgrading[i].color = Color.grey;
                imagesUpgrading[i].gameObject.SetActive(true);
            }
            else
            {
                imagesUpgrading[i].gameObject.SetActive(false);
            }
        }

        isUpgrading = false;
        isReadyToEvolve = true;
        // The inventory screen is told at once so its upgrade buttons reflect the finished wait.
        inventoryScreenReference.UpdateUpgradeButtons();
    }

    void Update()
    {
        if(isUpgrading)
        {
            // Time.deltaTime follows Time.timeScale, so the local count can drift; the resyncs on
            // enable and focus replace it with the profile's value.
            SecondsRemainingInUpgrade -= Time.deltaTime;
        }
    }

    public void Select()
    {
        // Selection is allowed outside tutorials, or inside one only when the tutorial accepts
        // this button.
        if(TutorialSystem.Instance == null ||
           (TutorialSystem.Instance != null && !TutorialSystem.Instance.IsInTutorial) ||
           (TutorialSystem.Instance != null && TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uGachaInventoryItem", "Select")))
        {
            // The screen is told about the selection before this tile lights its own highlight.
            inventoryScreenReference.OnSelectItem(this);
            SetAsSelected(true);
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (isUpgrading == true)
        {
            // Replaces the locally counted time with the profile's remaining time, covering time
            // spent while the app was out of focus.
            SecondsRemainingInUpgrade = PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds(gachaponId);
        }
    }

    void OnEnable()
    {
        if (isUpgrading == true)
        {
            // Same resync on enable, since Update does not run while the object is disabled.
            SecondsRemainingInUpgrade = PlayerProfile.GetInstance().GetRemainingPubUpgdradeTimeInSeconds(gachaponId);
        }
    }
}
