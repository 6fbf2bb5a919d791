/*
 * Shows one of three scene objects on start. The trapped one is shown while the player's last
 * unlocked level is below levelUnlocked. The waiting one is shown once that level is reached but
 * the structure identified by homeId is not built, and the at-home one when both hold.
 */
using System;
using UnityEngine;


public class MapGachaData : MonoBehaviour
{
    #region Enum

    [SerializeField]
    private GameObject trappedGacha;

    [SerializeField]
    private GameObject waitingGacha;

    [SerializeField]
    private GameObject atHomeGacha;
    #endregion Enum

    #region fields
    [SerializeField]
    private int levelUnlocked;
    [SerializeField]
    private string homeId = string.Empty;
    #endregion

    #region MonoBehaviourCallback

    void Start()
    {
        this.trappedGacha.SetActive(false);
        this.waitingGacha.SetActive(false);
        this.atHomeGacha.SetActive(false);

		int currLevels = PlayerProfile.GetInstance().GetLastUnlockedLevel();
		bool isBuilt = PlayerProfile.GetInstance().IsStructureBuilt(this.homeId);

		// Example with levelUnlocked 10: a last unlocked level of 9 activates only the trapped
		// object, and 10 activates the waiting or at-home object depending on isBuilt.
		this.trappedGacha.SetActive(currLevels < this.levelUnlocked);
		this.waitingGacha.SetActive(currLevels >= this.levelUnlocked && !isBuilt);
        this.atHomeGacha.SetActive(currLevels >= this.levelUnlocked && isBuilt);
    }
    #endregion MonoBehaviourCallback
}
