/*
 * Asks the screen manager instance to show the screen named in its serialized field.
 */
using UnityEngine;

public class UIScreenShowScreen : MonoBehaviour {

	[SerializeField]
	private string screenName = "Screen Name Here";

	public void Show()
	{
		BaseUIScreenManager.Instance.Show(screenName);
	}
}
