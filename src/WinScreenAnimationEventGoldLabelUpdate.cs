/*
 * Win-screen gold label: Awake shows the player's current gold, and UpdateGold plays the GoldGot
 * effect and reads the amount again.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinScreenAnimationEventGoldLabelUpdate : MonoBehaviour
{
    [SerializeField]
    private Text goldLabel;

    private void Awake() 
    {
        goldLabel.text = PlayerProfile.GetInstance().GetGold().ToString();
    }

    public void UpdateGold()
    {
        DCSoundManager.GetInstance().PlaySfx("GoldGot", true, 0);
        goldLabel.text = PlayerProfile.GetInstance().GetGold().ToString();
    }
}
