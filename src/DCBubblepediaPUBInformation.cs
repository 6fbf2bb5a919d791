/*
 * Displays the name, description and a level-specific info view for one gachapon entry chosen
 * through DisplayedPub. Setting DisplayedPub reads the player's level for that id from
 * PlayerProfile and rebuilds the display, while a null or empty id hides everything instead. Each
 * key in infoViews maps to a list of objects indexed by level, and currentInfoDisplay tracks the
 * one last activated so it can be switched off again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DCBubblepediaPUBInformation : MonoBehaviour
{
    [SerializeField]
    private GameObject helperNamePanel;
    [SerializeField]
    private Text helperName;
    [SerializeField]
    private Text textPubInformation;
    private GameObject currentInfoDisplay;
    [SerializeField]
    private List<StringGameObjectPair> infoViews;
    private int currentLevel;
    private string displayedPub;
    public string DisplayedPub
    {
        get
        {
            return displayedPub;
        }
        set
        {
            displayedPub = value;
            currentLevel = PlayerProfile.GetInstance().GetGachaponLevel(displayedPub);
            UpdateDisplay();
        }
    }

    private void UpdateDisplay()
    {
        if (string.IsNullOrEmpty(displayedPub))
        {
            Hide();
            return;
        }

        DCGachaponData displayedPubData = DCGachaponDataManager.GetInstance().GetGachaponData(displayedPub);
        helperName.text = displayedPubData.displayName;
        textPubInformation.text = displayedPubData.description;
        // The previous entry's view is switched off first, so moving from one entry to another
        // does not leave two views active.
        if (currentInfoDisplay != null)
        {
            currentInfoDisplay.SetActive(false);
        }
        for (int i = 0; i < infoViews.Count; i++)
        {
            if (displayedPub == infoViews[i].stringKey)
            {
                // Level n uses index n - 1, clamped to the list: level 0 gives index 0, and level
                // 5 with three objects gives index 2.
                int clampedLevel = Mathf.Clamp(currentLevel - 1, 0, infoViews[i].gameObjectValues.Count - 1);
                currentInfoDisplay = infoViews[i].gameObjectValues[clampedLevel];
                currentInfoDisplay.SetActive(true);
            }
        }
        Show();
    }

    public void Hide()
    {
        if (currentInfoDisplay != null)
        {
            currentInfoDisplay.SetActive(false);
        }
        helperNamePanel.SetActive(false);
        textPubInformation.gameObject.SetActive(false);
    }

    public void Show()
    {
        helperNamePanel.SetActive(true);
        textPubInformation.gameObject.SetActive(true);
    }

    // Shows the displayed PUB again at its current level, e.g. after an upgrade.
    public void UpdateUpgradeButton()
    {
        // Assigning the field back through the property re-runs the setter, so the level is
        // re-read from PlayerProfile before redrawing.
        DisplayedPub = displayedPub;
    }

    [System.Serializable]
    public class StringGameObjectPair
    {
        public string stringKey = string.Empty;
        public List<GameObject> gameObjectValues;
    }
}
