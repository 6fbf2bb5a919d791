/*
 * Fills a details panel with a gachapon entry's name and description from DCGachaponDataManager
 * and an icon chosen by id. GetGachaSprite searches gachaSprites in order for a sprite whose asset
 * name equals the id, returning the first match or null when none matches.
 */
using UnityEngine;
using UnityEngine.UI;


public class uGachaElementDetails : MonoBehaviour
{
    [SerializeField]
    private Text titleLabel;
    [SerializeField]
    private Text detailsLabel;
    [SerializeField]
    private Image iconSprite;
    [SerializeField]
    private Sprite[] gachaSprites;

    public void UpdateDisplayedData(string pGachaponId)
    {
        DCGachaponData dat = DCGachaponDataManager.GetInstance().GetGachaponData(pGachaponId);
        titleLabel.text = dat.displayName;
        detailsLabel.text = dat.description;
        iconSprite.sprite = GetGachaSprite(pGachaponId);
    }

    private Sprite GetGachaSprite(string gachaName)
    {
        foreach (Sprite s in gachaSprites)
        {
            if (s.name == gachaName)
            {
                return s;
            }
        }

        return (null);
    }
}
