/*
 * Activates one tab panel at a time by telling every panel whether it is the chosen one; an
 * out-of-range index does nothing.
 */
using UnityEngine;

public class uTabGroup : MonoBehaviour {

	[SerializeField]
	private uTabPanel[] tabPanels;

	// Use this for initialization
	void Start () {
	}

	public void SetTabActive(int index) {
		if (index < 0 || index >= tabPanels.Length) {
			return;
		}

		SetTabActive(tabPanels[index]);
	}

	public void SetTabActive(uTabPanel panel) {
		foreach(var tab in tabPanels) {
			tab.SetActive(tab == panel);
		}
	}
}
