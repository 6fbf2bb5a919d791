/*
 * Shows an egg icon and name as common or super. It supports both NGUI widgets (UISprite, UILabel)
 * and uGUI ones (Image, Text), and updates whichever references are assigned.
 */
using UnityEngine;

public class EggIconUI : MonoBehaviour {
	
	[SerializeField] UISprite eggIcon;
	[SerializeField] UILabel eggName; 
    [SerializeField] UnityEngine.UI.Image eggImage;
    [SerializeField] UnityEngine.UI.Text eggNameText;
    /// <summary>
    /// Index 0 is the common egg and index 1 the super egg, so the array needs at least two entries
    /// whenever eggImage is assigned.
    /// </summary>
    [SerializeField] Sprite[] eggSprites; 
	public void SetupAsCommon(){
		if(eggIcon!=null){
			eggIcon.spriteName = "ui_button_egg_common";
			// MakePixelPerfect resizes the widget to the new sprite's own dimensions.
			eggIcon.MakePixelPerfect();
		}
		if(eggName != null){
			eggName.text = "Common Egg";
		}
        if (eggImage != null) {
            eggImage.sprite = eggSprites[0];
            // SetNativeSize resizes the Image to the sprite's pixel size, matching the NGUI path.
            eggImage.SetNativeSize();
        }
        if (eggNameText != null) {
            eggNameText.text = "Common Egg";
        }
        
	}
	
	public void SetupAsSuper(){
		if(eggIcon!=null){
			eggIcon.spriteName = "ui_button_egg_super";
			eggIcon.MakePixelPerfect();
		}
		if(eggName != null){
			eggName.text = "Super Egg";
		}
        if (eggImage != null) {
            eggImage.sprite = eggSprites[1];
            eggImage.SetNativeSize();
        }
        if (eggNameText != null) {
            eggNameText.text = "Super Egg";
        }
        
    }
}
