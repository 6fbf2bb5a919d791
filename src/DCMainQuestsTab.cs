using UnityEngine;

/// <summary>
/// The main quests tab of the quest screen: the map's structures still to be built, each shown as
/// the pearls it needs, or a complete row once every structure is built.
/// </summary>
public class DCMainQuestsTab : MonoBehaviour {

    [SerializeField]
    private uGridGroupUtil gridGroup;

    public bool didSetUp = false;

    void Start () {
        SetUpDisplay();
    }

    public void SetUpDisplay()
    {
        if (didSetUp == true)
            return;

        gridGroup.Clear();
        didSetUp = true;

        int counter = 0;
        DCStructureDataManager.GetInstance().ForEach((string _id, DCStructureData data) =>
        {
            if (PlayerProfile.GetInstance().IsStructureBuilt(_id))
            {
                return false;
            }

            GameObject newElement = gridGroup.AddElement();
            DCQuestGoalDisplay goalDisplay = newElement.GetComponent<DCQuestGoalDisplay>();
            goalDisplay.SetDisplayPearls(data.pearlCost);

            if (counter % 2 == 0)
                goalDisplay.SetEven();
            else
                goalDisplay.SetOdd();

            counter++;
            return false;
        });

        if (counter == 0)
        {
            GameObject newElement = gridGroup.AddElement();
            DCQuestGoalDisplay goalDisplay = newElement.GetComponent<DCQuestGoalDisplay>();
            goalDisplay.SetDisplayToComplete();
        }
    }
}
