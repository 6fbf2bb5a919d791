/*
 * Pops up a panel with a gachapon entry's name and description, scaling it from zero to full size
 * when first shown and back to zero on hide. isShown reduces repeated Show calls to a text refresh
 * and makes Hide do nothing when already hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class DcPetEquipmentInformationWindow : MonoBehaviour 
{
	[SerializeField]
	private Text petNameText;

	[SerializeField]
	private Text informationText;

	[SerializeField]
	private GameObject viewGameObject;

	private bool isShown;

	public void Show(DCGachaponData gachaponData)
	{
		petNameText.text = gachaponData.displayName;
		informationText.text = gachaponData.description;

		viewGameObject.SetActive(true);
		if(isShown)
		{
			return;
		}
			
		// Stops any scale tween still running on the transform, such as an unfinished hide, before
		// growing again from zero.
		HOTween.Kill(viewGameObject.transform);
		viewGameObject.transform.localScale = Vector3.zero;
		HOTween.To(viewGameObject.transform, 0.25f, new TweenParms()
			.Prop("localScale", Vector3.one)
			.Ease(EaseType.EaseInOutQuad));

		isShown = true;
	}

	public void Hide()
	{
		if(!isShown)
		{
			return;
		}

		isShown = false;
		HOTween.To(viewGameObject.transform, 0.25f, new TweenParms()
			.Prop("localScale", Vector3.zero)
			.Ease(EaseType.EaseInOutQuad)
			.OnComplete( () => 
				{ 
					// The view is deactivated only after the shrink ends, so the animation stays
					// visible.
					viewGameObject.SetActive(false);
				}
			)); 
	}
}
