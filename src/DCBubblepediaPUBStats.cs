/*
 * Fills a pub's stat card for a given level. A level below 1 shows as locked and a level above the
 * pub's maxLevel blanks the card. Any other level shows its number, one bubble image per charge-up
 * unit, the area-of-effect label and, when boss damage or stun values exist, one of two icon
 * views. Per-level values come from lists in DCGachaponData, with the index clamped to the list's
 * last entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DCBubblepediaPUBStats : MonoBehaviour {
	[SerializeField] Text textPUBLevel;
	[SerializeField] List<Image> bubbles;
	[SerializeField] Text textAoe;
	[SerializeField] GameObject bossDmgView;
	[SerializeField] GameObject bossDmgStunView;
	[SerializeField] List<Image> dmgImages;
	[SerializeField] List<Image> dmgImagesDouble;
	[SerializeField] List<Image> stunImagesDouble;

	int currentLevel;
	string displayedPub;

	public void UpdateDisplay(string pubId, int pLevel){
		displayedPub = pubId;
		currentLevel = pLevel;
		//reset the boss dmg view
		bossDmgView.SetActive(false);
		bossDmgStunView.SetActive(false);

		//If it is unknown
		if(currentLevel < 1){
			textPUBLevel.text = "LOCKED";
			textAoe.text = "???";

			for(int i =0; i < bubbles.Count; i ++){
				Image bubbleImg = bubbles[i];
				bubbleImg.gameObject.SetActive(false);
			}
			return;
		}

		//nothing here for a normal item. 
		DCGachaponData data = DCGachaponDataManager.GetInstance().GetGachaponData(displayedPub);
		int maxLevel = data.maxLevel;
		if(currentLevel > maxLevel){
			textPUBLevel.text = string.Empty;
			textAoe.text = string.Empty;
			for(int i =0; i < bubbles.Count; i ++){
				Image bubbleImg = bubbles[i];
				bubbleImg.gameObject.SetActive(false);
			}
			return;
		}

		//otherwise lets show this bad boy
		textPUBLevel.text = "LEVEL "+currentLevel;

		// Level 1 reads entry 0. With only 2 charge-up entries, level 5 clamps to index 1 and
		// reuses the last value.
		int bubbleArrayIdx = Mathf.Clamp(currentLevel-1, 0, data.chargeUpTime.Count - 1);
		int numOfBubbles = data.chargeUpTime[bubbleArrayIdx];

		//turn on the bubbles
		for(int i =0; i < bubbles.Count; i ++){
			Image bubbleImg = bubbles[i];
			if(i < numOfBubbles){
				bubbleImg.gameObject.SetActive(true);
				continue;
			}
			bubbleImg.gameObject.SetActive(false);
		}

		//determine AOE
		int targetTypeIdx = Mathf.Clamp(currentLevel-1, 0, data.targetTypes.Count - 1);
		GachaponTargetType aoeType = (GachaponTargetType)data.targetTypes[targetTypeIdx];
		textAoe.text = DCGachapon.PUBTargetTypeStringifier(aoeType);

		//Check dmg and stun
		float numOfDmgs = 0;
		int numOfStun = 0;
		// The damage and stun lists may be empty, in which case the count stays 0.
		if(data.dmgPerBossTile.Count > 0){
			int level = Mathf.Clamp(currentLevel - 1, 0, data.dmgPerBossTile.Count - 1);
			numOfDmgs = (float)data.dmgPerBossTile[level];
		}
		if(data.numOfTurnsStun.Count > 0){
			int level = Mathf.Clamp(currentLevel - 1, 0, data.numOfTurnsStun.Count - 1);
			numOfStun = (int)data.numOfTurnsStun[level];
		}

		// Damage and stun both positive shows the combined view, and damage alone shows the
		// damage-only view. Stun without damage shows no boss view.
		if(numOfDmgs > 0 && numOfStun > 0){

			//turn on the appropriate view
			bossDmgStunView.SetActive(true);

			for(int i =0; i < dmgImagesDouble.Count; i ++){
				Image dmgImg = dmgImagesDouble[i];
				// numOfDmgs is a float, so a value of 1.5 turns on icons 0 and 1.
				if(i < numOfDmgs){
					dmgImg.gameObject.SetActive(true);
					continue;
				}
				dmgImg.gameObject.SetActive(false);
			}

			for(int i =0; i < stunImagesDouble.Count; i ++){
				Image stunImg = stunImagesDouble[i];
				if(i < numOfStun){
					stunImg.gameObject.SetActive(true);
					continue;
				}
				stunImg.gameObject.SetActive(false);
			}


		}else if (numOfDmgs > 0){
			

			//turn on the appropriate view
			bossDmgView.SetActive(true);

			for(int i =0; i < dmgImages.Count; i ++){
				Image dmgImg = dmgImages[i];
				if(i < numOfDmgs){
					dmgImg.gameObject.SetActive(true);
					continue;
				}
				dmgImg.gameObject.SetActive(false);
			}
		}
	}	
}
