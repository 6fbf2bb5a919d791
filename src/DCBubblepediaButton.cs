/*
 * The Bubblepedia button on the map HUD. Beside it, a badge tells the player that a PUB is being
 * evolved, or that an evolution has finished and the PUB is waiting in the Bubblepedia.
 * UpdateDisplay reads the inventory again; HideAll takes both badges away while the HUD is hidden.
 */
using UnityEngine;

public class DCBubblepediaButton : MonoBehaviour {

	[SerializeField] private GameObject upgradingBadge;
	[SerializeField] private GameObject upgradeDoneBadge;

	public void UpdateDisplay() {
		bool isUpgrading = false;
		bool isUpgradeDone = false;

		PlayerProfile profile = PlayerProfile.GetInstance();
		foreach(string pubId in profile.GetListOfPubInInventory()) {
			if(profile.IsPubAvailable(pubId)) {
				continue;
			}

			if(profile.GetRemainingPubUpgdradeTimeInSeconds(pubId) > 0f) {
				isUpgrading = true;
			} else {
				isUpgradeDone = true;
			}
		}

		upgradeDoneBadge.SetActive(isUpgradeDone);
		upgradingBadge.SetActive(isUpgrading && !isUpgradeDone);
	}

	public void HideAll() {
		upgradingBadge.SetActive(false);
		upgradeDoneBadge.SetActive(false);
	}
}
