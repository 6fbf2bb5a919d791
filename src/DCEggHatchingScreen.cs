/*
 * Builds the egg-hatching result screen from values left in the shared
 * EggHatchingScreenCommunicator. On start it loads the pet prefab from Resources under a display
 * parent, shows either the new-pet panel or the level-up panel, and enables the super or the
 * normal egg animations. Tap swaps the before and after panels and starts a coroutine that, two
 * seconds later, hides the after panel and shows the fish-appear animation. GoBackToInventory sets
 * a flag on the communicator and then loads the map scene. The communicator's GachaponId must be
 * set before this screen starts, because Initialize reads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DCEggHatchingScreen : MonoBehaviour {
	[SerializeField] GameObject beforeTap;
	[SerializeField] GameObject afterTap;
	
	[SerializeField] GameObject fishAppearAnim;

	[SerializeField] GameObject newFish;
	[SerializeField] GameObject levelUpFish;

	[SerializeField] GameObject animEggSuper;
	[SerializeField] GameObject animEggNormal;
	[SerializeField] GameObject animEggExcitedSuper;
	[SerializeField] GameObject animEggExcitedNormal;
	
	[SerializeField] UILabel newFishLabel;
	[SerializeField] UILabel fishNameLabel;
	[SerializeField] UILabel oldLevelLabel;
	[SerializeField] UILabel newLevelLabel;

	[SerializeField] GameObject displayParent;

	/// <summary>
	/// Placeholder values; Initialize overwrites them from the communicator.
	/// </summary>
	string gachaponId = "PUFFER_FISH";
	string gachaponName = "Puffer Fish";
	bool isNewGachapon = true;
	void Start(){
		Initialize();
	}


	/// <summary>
	/// Once the scene has loaded, this hides the active transition screen, if a transition handler
	/// exists.
	/// </summary>
	void OnLevelWasLoaded (){
		if(BCTransitionHandler.Instance != null){
			BCTransitionHandler.Instance.HideActiveScreen();
		}
	}
	void Initialize(){
		gachaponId = EggHatchingScreenCommunicator.GetInstance().GachaponId;
		gachaponName = EggHatchingScreenCommunicator.GetInstance().GachaponName;
		GachaponRarity rarity = EggHatchingScreenCommunicator.GetInstance().Rarity;

		string prefabDest = "Prefabs/Gachapon/"+gachaponId;
		int level = PlayerProfile.GetInstance().GetGachaponLevel(gachaponId);
		// A level of 1 or below counts as a first hatch; any higher level means the pet was
		// already owned and has just levelled up.
		if(level <= 1){
			isNewGachapon = true;
		}else{
			isNewGachapon = false;
			DCGachaponData data = DCGachaponDataManager.GetInstance().GetGachaponData(gachaponId);
			// At or above maxLevel, the "_MAX" prefab variant is loaded instead, for example
			// "Prefabs/Gachapon/PUFFER_FISH_MAX".
			if(level >= data.maxLevel ){
				prefabDest+="_MAX";
			}
			DCActivityFeedHelper.GetInstance().GachaLevelUp();
		}
		
		GameObject prefab = Resources.Load (prefabDest) as GameObject;
		GameObject instance = Instantiate(prefab) as GameObject;

		instance.transform.parent = displayParent.transform;
		instance.transform.localScale = new Vector3(300.0f, 300.0f, 300.0f);
		// Places the model at the origin of displayParent.
		instance.transform.localPosition = Vector3.zero;
		
		// Puts the whole instance hierarchy on the display parent's layer, not only the root
		// object.
		MapHud.SetLayerRecursively (instance, displayParent.layer);
		if(isNewGachapon){
			newFish.SetActive(true);
			levelUpFish.SetActive(false);
			// The switch has no default, so a rarity outside these three leaves newFishLabel with
			// its existing text.
			switch(rarity){
			case GachaponRarity.Common:
				newFishLabel.text = "NEW PET!";
				break;
			case GachaponRarity.Rare:
				newFishLabel.text = "NEW RARE PET!";
				break;
			case GachaponRarity.Super:
				newFishLabel.text = "NEW SUPER PET!";
				break;
			}
		}else{
			newFish.SetActive(false);
			levelUpFish.SetActive(true);
			// The old level is the current level minus one, clamped to at least 1. A current level
			// of 3 shows "Level 2" and "Level 3".
			oldLevelLabel.text = "Level "+Mathf.Clamp(PlayerProfile.GetInstance().GetGachaponLevel(gachaponId)-1,1,PlayerProfile.GetInstance().GetGachaponLevel(gachaponId));
			newLevelLabel.text = "Level "+PlayerProfile.GetInstance().GetGachaponLevel(gachaponId);
		}

		fishNameLabel.text = gachaponName;
		// The idle and excited animations of the matching egg kind are both enabled, and both of
		// the other kind are disabled.
		if(EggHatchingScreenCommunicator.GetInstance().isSuperEgg){
			animEggSuper.SetActive(true);
			animEggNormal.SetActive(false);
			animEggExcitedSuper.SetActive(true);
			animEggExcitedNormal.SetActive(false);
		}else{
			animEggSuper.SetActive(false);
			animEggNormal.SetActive(true);
			animEggExcitedSuper.SetActive(false);
			animEggExcitedNormal.SetActive(true);
		}
	}

	IEnumerator ActivateFishAppearAnim(){
		// WaitForSeconds uses scaled time, so a changed Time.timeScale changes this delay.
		yield return new WaitForSeconds(2);
		afterTap.SetActive(false);
		fishAppearAnim.SetActive(true);
	}

	public void GoBackToInventory ()
	{
		// The communicator is a static singleton, so this flag survives the scene change.
		EggHatchingScreenCommunicator.GetInstance().isFromHatchingScreen = true;
		SceneTransitionManager.ChangeScene("AdventureMap_BC2", false);
	}
	
	public void Tap(){
		beforeTap.SetActive(false);
		afterTap.SetActive(true);
		StartCoroutine(ActivateFishAppearAnim());
	}


}
