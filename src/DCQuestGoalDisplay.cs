using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a quest's goal list: the goal's icon and text, on an even or odd row background.
/// </summary>
public class DCQuestGoalDisplay : MonoBehaviour {

    [SerializeField]
    private Text goalLabel;

    [SerializeField]
    private GameObject completeIcon;
    [SerializeField]
    private GameObject levelIcon;
    [SerializeField]
    private GameObject coralReefIcon;
    [SerializeField]
    private GameObject pearlIcon;
    [SerializeField]
    private GameObject shellIcon;

    [SerializeField]
    private Image background;
    [SerializeField]
    private Color evenColor = Color.white;
    [SerializeField]
    private Color oddColor = Color.white;

    public void SetDisplayToComplete()
    {
        ShowIcon(completeIcon);
        goalLabel.text = "Quest complete!";
    }

    public void SetDisplayToLevelGoal(int levels)
    {
        ShowIcon(levelIcon);
        goalLabel.text = "Finish " + levels + (levels == 1 ? " level" : " levels");
    }

    public void SetDisplayCoral(int coralReefs)
    {
        ShowIcon(coralReefIcon);
        goalLabel.text = "Collect " + coralReefs + " coral reefs";
    }

    public void SetDisplayPearls(int pearls)
    {
        ShowIcon(pearlIcon);
        goalLabel.text = "Collect " + pearls + " pearls";
    }

    public void SetDisplayShells(int shells)
    {
        ShowIcon(shellIcon);
        goalLabel.text = "Collect " + shells + " shells";
    }

    public void SetEven()
    {
        background.color = evenColor;
    }

    public void SetOdd()
    {
        background.color = oddColor;
    }

    private void ShowIcon(GameObject icon)
    {
        completeIcon.SetActive(icon == completeIcon);
        levelIcon.SetActive(icon == levelIcon);
        coralReefIcon.SetActive(icon == coralReefIcon);
        pearlIcon.SetActive(icon == pearlIcon);
        shellIcon.SetActive(icon == shellIcon);
    }
}
