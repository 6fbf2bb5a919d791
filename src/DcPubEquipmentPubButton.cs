/*
 * Represents one gachapon entry as a toggle button on DcPubEquipmentScreen, showing a
 * level-specific portrait plus one of three overlays: equipped, locked or upgrading. Initialize
 * picks the portrait for the player's level, and equip, unequip and info actions are forwarded to
 * pubEquipScreen. The Set methods can run before OnEnable, since each calls Initialize itself when
 * no portrait has been chosen yet.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DcPubEquipmentPubButton : MonoBehaviour
{
	[SerializeField]
	private string gachaponId;

    [SerializeField]
    private GameObject 	alreadyEquippedOverlay;

    [SerializeField]
    private GameObject 	lockedOverlay;

    [SerializeField]
    private GameObject 	upgradingOverlay;

    [SerializeField]
    private Button 		equipButton;

	[SerializeField]
	private List<Image> portraitImages;
	[SerializeField]
	private Image 		activeImage;

	[SerializeField]
	private DcPubEquipmentScreen pubEquipScreen;

	[SerializeField]
	private GameObject informationButton;

    private bool isAlreadyEquipped;
    private int currentLevel;

	private DCGachaponData gachDat;

    public string GachaponId
    {
        get
        {
            return gachaponId;
        }
    }

	void OnEnable()
	{
		Initialize();
	}

    void Initialize()
    {
		// The data lookup is cached after the first call, while the level and portrait are
		// recomputed on every Initialize.
		if(gachDat == null)
		{
			gachDat = DCGachaponDataManager.GetInstance().GetGachaponData(gachaponId);
		}

		for(int i = 0; i < portraitImages.Count; i++)
		{
			portraitImages[i].gameObject.SetActive(false);
		}

		currentLevel = PlayerProfile.GetInstance().GetGachaponLevel(gachaponId);
		// Level 0 or below shares the level-1 portrait; otherwise level n shows portraitImages[n -
		// 1], so level 3 shows index 2.
		if(currentLevel < 1)
		{
			activeImage = portraitImages[0];
		}
		else
		{
			activeImage = portraitImages[ currentLevel - 1 ];
		}
		activeImage.gameObject.SetActive(true);
    }

	public void ShowInfo()
	{
		pubEquipScreen.ShowPubInfo(gachDat);
	}

	public void UnshowInfo()
	{
		pubEquipScreen.HidePubInfo();
	}

	public void OnToggleEquip()
    {
        // Equipping is refused with a shake of the capacity text when the screen reports full;
        // unequipping is never refused.
        if (isAlreadyEquipped == false)
        {
            if (pubEquipScreen.IsEquipmentFull())
            {
                pubEquipScreen.ShakeCapacityText();
                return;
            }

            SetAlreadyEquipped();
            pubEquipScreen.EquipPub(gachaponId);
        }
        else
        {
            SetCanBeEquipped();
            pubEquipScreen.UnequipPub(gachaponId);
        }
    }

	/// <summary>
	/// Re-runs Initialize so the returned sprite matches the player's current level even if it
	/// changed since the last enable.
	/// </summary>
	public Sprite GetSprite()
	{
		Initialize();
		return activeImage.sprite;
	}

    public void SetAlreadyEquipped()
    {
		if(activeImage == null)
		{
			Initialize();
		}
		isAlreadyEquipped = true;
        isAlreadyEquipped = true;
        alreadyEquippedOverlay.SetActive(true);
        lockedOverlay.SetActive(false);
        upgradingOverlay.SetActive(false);
		// 172/255 is about 0.67, giving a bluish tint at half opacity to mark the entry as
		// equipped.
		float clrVal = (172.0f / 255.0f);
		activeImage.color = new Color(clrVal, clrVal, 1.0f, 0.5f);
        equipButton.enabled = true;
		informationButton.SetActive( true );
    }

    public void SetLocked()
    {
		if(activeImage == null)
		{
			Initialize();
		}
        alreadyEquippedOverlay.SetActive(false);
        lockedOverlay.SetActive(true);
        upgradingOverlay.SetActive(false);
		// 116/255 is about 0.45, an opaque grey that dims the portrait while the button is
		// disabled.
		float clrVal = (116.0f / 255.0f);
		activeImage.color = new Color(clrVal, clrVal, clrVal, 1.0f);
        equipButton.enabled = false;
		informationButton.SetActive( false );
    }

    public void SetCanBeEquipped()
    {
		if(activeImage == null)
		{
			Initialize();
		}
        // A pub the profile reports as unavailable is treated as upgrading.
        bool isUpgrading = !PlayerProfile.GetInstance().IsPubAvailable(gachaponId);

        equipButton.enabled = true;
        isAlreadyEquipped = false;

        if (isUpgrading == true)
        {
            // SetLocked supplies the grey tint and hides the info button; the locked overlay is
            // then swapped for the upgrading one and the equip button disabled again.
            SetLocked();

            lockedOverlay.SetActive(false);
            upgradingOverlay.SetActive(true);
            equipButton.enabled = false;
            return;
        }

        upgradingOverlay.SetActive(false);
        alreadyEquippedOverlay.SetActive(false);
        lockedOverlay.SetActive(false);
        // White removes any tint left by the equipped or locked states.
        activeImage.color = Color.white;
		informationButton.SetActive( true );
    }
}
