using UnityEngine;
using UnityEngine.UI;

public class uTabPanel : MonoBehaviour {

	[SerializeField]
	protected uTabGroup tabGroup;

	[SerializeField]
	protected GameObject panel;

	[SerializeField]
	protected Button tabButton;

    [SerializeField]
    protected Image tabIcon;

    public void OnTabClicked(bool overrideButtonCheck = false) {
        // NOTE: Nasty hack to allow for switching of tabs in tutorial
        if (!TutorialSystem.Instance || !TutorialSystem.Instance.IsInTutorial ||
            overrideButtonCheck ||
            TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uTabPanel", "OnTabClicked")) {

		    this.tabGroup.SetTabActive(this);
        }
	}

	public virtual void SetActive(bool active) {
        Color targetColor = Color.white;
        if (!active) {
            targetColor.r = targetColor.g = targetColor.b = 0.65f;
        }

		// Dim the tab button if not active
        if (this.tabButton != null && this.tabButton.image != null) {
            this.tabButton.image.color = targetColor;
        }

        // Dim the icon if not active
        if (tabIcon != null) {
            tabIcon.color = targetColor;
        }

        // Enable panel if active
		this.panel.SetActive(active);
	}
}
