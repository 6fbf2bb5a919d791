using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the PUB equipment screen: shows the portrait of the PUB equipped in it, or nothing
/// when EquippedGachapon is string.Empty (a free slot). Tapping a filled slot unequips its PUB.
/// </summary>
public class DcPubEquipmentSlotButton : MonoBehaviour
{
    [SerializeField]
    private Image portraitImage;

    [SerializeField]
    private DcPubEquipmentScreen pubEquipScreen;

    private string equippedGachapon = string.Empty;

    public string EquippedGachapon
    {
        get
        {
            return equippedGachapon;
        }
    }

    public void SetEquippedGachapon(string pGachaponId, Sprite pSprite)
    {
        equippedGachapon = pGachaponId;

        if (portraitImage != null)
        {
            portraitImage.sprite = pSprite;
            portraitImage.gameObject.SetActive(pSprite != null);
        }
    }

    /// <summary>
    /// Link to the slot's button
    /// </summary>
    public void OnUnequipClicked()
    {
        if (equippedGachapon == string.Empty)
        {
            return;
        }

        pubEquipScreen.UnequipPub(equippedGachapon);
    }
}
