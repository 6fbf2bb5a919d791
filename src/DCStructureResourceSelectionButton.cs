using UnityEngine;

/// <summary>
/// The resource choice shown over a map structure; the structure button hides it whenever it
/// refreshes.
/// </summary>
public class DCStructureResourceSelectionButton : MonoBehaviour {

	[SerializeField]
	private GameObject viewObject;

	public void Hide()
	{
		viewObject.SetActive(false);
	}
}
