/*
 * Builds the daily quest panel from the quest manager's current daily quest. If the quest is
 * complete, the panel shows a single completed row; otherwise it shows one goal row for each goal
 * above zero. Each reward view is shown only when its reward is positive, and either the claim
 * button or the close button is shown depending on completion. SetUpDisplay runs once until
 * didSetUp is cleared; DCQuestScreen clears it on every Show. ClaimReward asks the manager to
 * complete and pay out the quest, then shows the MapHUD screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class DCDailyQuestsTab : MonoBehaviour {

    [SerializeField]
    private uGridGroupUtil gridGroup;

    [SerializeField]
    private Text coralReefRewardLabel;
    [SerializeField]
    private Text pearlRewardLabel;
    [SerializeField]
    private Text shellRewardLabel;
    [SerializeField]
    private Text goldRewardLabel;

    [SerializeField]
    private GameObject coralReefRewardView;
    [SerializeField]
    private GameObject pearlRewardView;
    [SerializeField]
    private GameObject shellRewardView;
    [SerializeField]
    private GameObject goldRewardView;

    private DCQuestData dailyQuest;

    [SerializeField]
    private GameObject claimButton;
    [SerializeField]
    private GameObject closeButton;

    /// <summary>
    /// Guards SetUpDisplay against rebuilding the rows. It is public so the owning screen can reset
    /// it to force a rebuild.
    /// </summary>
    public bool didSetUp = false;
    
	void Start () {
        SetUpDisplay();
	}

    public void SetUpDisplay()
    {
        if (didSetUp == true)
            return;

        // The grid is cleared before any rows are added, so a rebuild replaces the old rows
        // instead of appending to them.
        gridGroup.Clear();
        didSetUp = true;

        dailyQuest = DCQuestManager.GetInstance().CurrentDailyQuest;
        // Counts the goal rows added so far, so the rows alternate even and odd styling. For
        // example, with a level goal of 0, a coral goal of 5 and a pearl goal of 3, the coral row
        // gets counter 0 (even) and the pearl row gets counter 1 (odd).
        int counter = 0;

        // A completed quest gets exactly one row, and that row receives no even or odd styling
        // call.
        if (DCQuestManager.GetInstance().IsDailyQuestComplete() == true)
        {
            GameObject newElement = gridGroup.AddElement();
            DCQuestGoalDisplay goalDisplay = newElement.GetComponent<DCQuestGoalDisplay>();
            goalDisplay.SetDisplayToComplete();
        }
        else
        {
            // Goals are checked in a fixed order (level, coral, pearl, shell), so that order
            // decides both the row order and the striping.
            if (dailyQuest.levelGoal > 0)
            {
                GameObject newElement = gridGroup.AddElement();
                DCQuestGoalDisplay goalDisplay = newElement.GetComponent<DCQuestGoalDisplay>();
                goalDisplay.SetDisplayToLevelGoal(dailyQuest.levelGoal);

                if (counter % 2 == 0)
                    goalDisplay.SetEven();
                else
                    goalDisplay.SetOdd();

                counter++;
            }

            if (dailyQuest.coralReefGoal > 0)
            {
                GameObject newElement = gridGroup.AddElement();
                DCQuestGoalDisplay goalDisplay = newElement.GetComponent<DCQuestGoalDisplay>();

                goalDisplay.SetDisplayCoral(dailyQuest.coralReefGoal);

                if (counter % 2 == 0)
                    goalDisplay.SetEven();
                else
                    goalDisplay.SetOdd();

                counter++;
            }

            if (dailyQuest.pearlGoal > 0)
            {
                GameObject newElement = gridGroup.AddElement();
                DCQuestGoalDisplay goalDisplay = newElement.GetComponent<DCQuestGoalDisplay>();

                goalDisplay.SetDisplayPearls(dailyQuest.pearlGoal);
                if (counter % 2 == 0)
                    goalDisplay.SetEven();
                else
                    goalDisplay.SetOdd();

                counter++;
            }

            if (dailyQuest.shellGoal > 0)
            {
                GameObject newElement = gridGroup.AddElement();
                DCQuestGoalDisplay goalDisplay = newElement.GetComponent<DCQuestGoalDisplay>();

                goalDisplay.SetDisplayShells(dailyQuest.shellGoal);
                if (counter % 2 == 0)
                    goalDisplay.SetEven();
                else
                    goalDisplay.SetOdd();

                counter++;
            }

        }

        // Rewards are shown whether or not the quest is complete. A reward of zero or less hides
        // its whole view, and the label is left unchanged.
        if(dailyQuest.coralReefReward>0)
        {
            coralReefRewardLabel.text = dailyQuest.coralReefReward.ToString();
            coralReefRewardView.gameObject.SetActive(true);
        }
        else
        {
            coralReefRewardView.gameObject.SetActive(false);
        }

        if (dailyQuest.pearlReward > 0)
        {
            pearlRewardLabel.text = dailyQuest.pearlReward.ToString();
            pearlRewardView.gameObject.SetActive(true);
        }
        else
        {
            pearlRewardView.gameObject.SetActive(false);
        }

        if (dailyQuest.shellReward > 0)
        {
            shellRewardLabel.text = dailyQuest.shellReward.ToString();
            shellRewardView.gameObject.SetActive(true);
        }
        else
        {
            shellRewardView.gameObject.SetActive(false); 
        }

        if (dailyQuest.goldReward > 0)
        {
            goldRewardLabel.text = dailyQuest.goldReward.ToString();
            goldRewardView.gameObject.SetActive(true);
        }
        else
        {
            goldRewardView.gameObject.SetActive(false);
        }


        // Completion is queried again here. The claim button is shown only for a completed quest,
        // and otherwise the close button replaces it.
        if (DCQuestManager.GetInstance().IsDailyQuestComplete() == true)
        {
            claimButton.SetActive(true);
            closeButton.SetActive(false);
        }
        else
        {
            claimButton.SetActive(false);
            closeButton.SetActive(true);
        }

        
    }


    /// <summary>
    /// Completion is not rechecked here, because the claim button is activated only when the quest
    /// is complete.
    /// </summary>
    public void ClaimReward()
    {
        DCQuestManager.GetInstance().CompleteAndRewardDailyQuestPlease();
        uGUIScreenManager.GetInstance().AnimationSafeShow("MapHUD");
    }
}
