/*
 * Opens the chapter select screen on the map HUD when this object's gate has enough map pieces,
 * and otherwise does nothing.
 */
using UnityEngine;

public class BCSubmarineGate : MonoBehaviour 
{
	[SerializeField] private int gateId;

	public void OnSubmarineClicked()
	{
		if (!PlayerProfile.GetInstance().DoesGateHaveEnoughMapPieces(gateId))
		{
			return;
		}

		uMapHUDView mapHudController = (uMapHUDView) uGUIScreenManager.GetInstance()
			.GetLoadedScreenInstance("MapHUD");
		if (mapHudController != null)
		{
			mapHudController.OpenChapterSelectScreen();
		}
	}
}
