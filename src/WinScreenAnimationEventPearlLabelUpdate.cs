/*
 * Win-screen pearl label: Awake shows the player's pearl count, and UpdatePearls plays the
 * GotPearl effect and shows the count again.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinScreenAnimationEventPearlLabelUpdate : MonoBehaviour 
{
    [SerializeField]
    private Text pearlLabel;

    private void Awake()
    {
        pearlLabel.text = PlayerProfile.GetInstance().Pearls.ToString();
    }

    public void UpdatePearls() {
        DCSoundManager.GetInstance().PlaySfx("GotPearl", true, 0);
        pearlLabel.text = PlayerProfile.GetInstance().Pearls.ToString();
    }
}
