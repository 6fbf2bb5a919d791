using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One circle of the in-level mana display. A locked circle lies beyond the player's max mana; an
/// open one shows its fill (ManaImage.fillAmount) and is lit while it holds or is filling mana.
/// </summary>
public class DCManaDisplayManaCircle : MonoBehaviour
{
	[SerializeField]
	private Image manaImage;
	[SerializeField]
	private GameObject lockedView;
	[SerializeField]
	private GameObject availableView;

	public Image ManaImage
	{
		get { return manaImage; }
	}

	public void SetAsLocked()
	{
		lockedView.SetActive(true);
		availableView.SetActive(false);
		manaImage.gameObject.SetActive(false);
	}

	public void SetAsManaAvailable(bool isAvailable = true)
	{
		lockedView.SetActive(false);
		availableView.SetActive(isAvailable);
		manaImage.gameObject.SetActive(true);
	}
}
