/*
 * Fills one gachapon scroll entry: title and description come from the data manager's record, and
 * the icon uses the id as sprite name.
 */
using UnityEngine;

public class GachaponDetailsScrollViewElement : MonoBehaviour
{
	[SerializeField]
	UILabel titleLabel;
	[SerializeField]
	UILabel detailsLabel;

	[SerializeField]
	UISprite iconSprite;

	public void UpdateDisplayedData(string pGachaponId)
	{
		DCGachaponData dcgd = DCGachaponDataManager.GetInstance().GetGachaponData (pGachaponId);
		titleLabel.text = dcgd.displayName;
		detailsLabel.text = dcgd.description;

		iconSprite.spriteName = pGachaponId;
	}
}
