/*
 * Drives one helper slot in an inventory grid. Assigning a gachapon id refreshes its sprite and
 * level label from the player profile and the gachapon data. Initialize and the SetAs methods
 * toggle the active icon, the selection highlight and the locked and unlocked panels.
 */
using UnityEngine;

public class GachaInventoryItem : MonoBehaviour {

	[SerializeField] string assignedGachapon;
	[SerializeField] UISprite activeIcon;
	[SerializeField] UISprite activeHighlight;
	[SerializeField] UISprite helperSprite;
	[SerializeField] UISprite helperOffSprite;
	[SerializeField] UILabel helperLevel;
	[SerializeField] GameObject panelAsUnlocked;
	[SerializeField] GameObject panelAsLocked;
	
	/// <summary>
	/// Assigning the id redraws the view at once; changing the serialized field directly does not.
	/// </summary>
	public string AssignedGachapon{
		get{
			return assignedGachapon;
		}
		set{
			assignedGachapon = value;
			UpdateGachaponView();
		}
	}

	public UISprite HelperOffSprite { get {return helperOffSprite;} }

	bool isLocked = true;
	public bool IsLocked{
		get{
			return isLocked;
		}
	}

	public void UpdateGachaponView(){

		// With an empty id, the data lookup is skipped and the sprite name is set to empty.
		// Otherwise a pet at or above maxLevel uses the "_MAX" sprite, for example
		// "PUFFER_FISH_MAX".
		if(assignedGachapon != string.Empty){
			int level = PlayerProfile.GetInstance().GetGachaponLevel(assignedGachapon);
			int maxLvl = DCGachaponDataManager.GetInstance().GetGachaponData(assignedGachapon).maxLevel;
			if(level >= maxLvl){
				helperSprite.spriteName = assignedGachapon+"_MAX";
			}else{
				helperSprite.spriteName = assignedGachapon;
			}
		}else{
			helperSprite.spriteName = assignedGachapon;
		}
		// This writes the "LVL. " prefix, while Initialize writes "LV. ". Whichever method runs
		// last sets the label's text.
		helperLevel.text = "LVL. "+PlayerProfile.GetInstance().GetGachaponLevel(assignedGachapon);
	}

	void Awake(){
	}

	void OnDestroy(){
		activeIcon = null;
		helperSprite = null;
		helperLevel = null;
	}

	/// <summary>
	/// With no arguments, the slot is set to level 1, inactive and unlocked.
	/// </summary>
	public void Initialize(int levelNum=1, bool isActive=false, bool isLocked=false ){
		SetAsActive(isActive);
		SetAsLocked(isLocked);

		helperLevel.text = "LV. "+levelNum;
	}
	
	public void SetAsActive(bool isActive){
		// Alpha 0 hides the icon while leaving its GameObject active; 1 shows it.
		activeIcon.alpha = isActive ? 1:0;
	}

	public void SetAsSelected(bool isSelected){
		activeHighlight.alpha = isSelected ? 1:0;
	}
	
	public void SetAsLocked(bool isLocked){
		// Stored so IsLocked can report it; exactly one of the two panels is left active.
		this.isLocked = isLocked;
		if(this.isLocked){
			panelAsUnlocked.SetActive(false);
			panelAsLocked.SetActive(true);
		}else{
			panelAsUnlocked.SetActive(true);
			panelAsLocked.SetActive(false);
		}
	}
}
