using UnityEngine;

/// <summary>
/// The collect button over a map structure. Like the structure's other buttons, it shows or hides
/// its view object, which is renamed after the structure so tutorials can find it.
/// </summary>
public class DCResourceCollectionButton : MonoBehaviour {

	[SerializeField]
	private GameObject viewObject;

	public void Hide()
	{
		viewObject.SetActive(false);
	}

	public void SetButtonViewName(string newName)
	{
		viewObject.name = newName;
	}
}
