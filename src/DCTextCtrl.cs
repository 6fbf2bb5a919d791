using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tutorial text box: shows the localized text of a key (the key itself when localization has
/// no text for it).
/// </summary>
public class DCTextCtrl : MonoBehaviour
{
	[SerializeField]
	private Text label;

	public bool IsDisplayed
	{
		get { return gameObject.activeSelf; }
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetLocalizedText(string key)
	{
		label.text = Localize.GetString(key) ?? key;
	}
}
