using UnityEngine;
using UnityEngine.UI;
using System;

public class DCPubEquipmentButtonUpgradeView : MonoBehaviour {

	[SerializeField] GameObject upgradingView;
	[SerializeField] GameObject evolveView;
	[SerializeField] Text timeText;
	[SerializeField] Image overlayImage;

	private string pubId;
	private int currentLevel;
	private float remainingSeconds;

	float RemainingSeconds{
		get{
			return remainingSeconds;
		}
		set{
			remainingSeconds = value;
			if(remainingSeconds <= 0){
				SetToEvolve();
			}else{
				string timeString = DCConvertFloatToTimeText.Convert(remainingSeconds);	//turn it to string
				timeText.text = timeString;	//set it as text
			}
		}
	}

	public void SetToUpgrading(string pPubId, int pLevel){

		pubId = pPubId;
		currentLevel = pLevel;

		PlayerProfile pp = PlayerProfile.GetInstance();

		RemainingSeconds = pp.GetRemainingPubUpgdradeTimeInSeconds(pPubId);

		//If the time has already expired, present it in the evolve mode!!
		if(remainingSeconds <= 0){
			SetToEvolve();
			return;
		}
		upgradingView.SetActive(true);
		evolveView.SetActive(false);
	}

	void SetToEvolve(){
		remainingSeconds = 0;
		upgradingView.SetActive(false);
		evolveView.SetActive(true);
	}

	void OnEvolveConfirm (){
		BCTransitionHandler.Instance.ShowLoadingScreen(() =>
		{
			//for this pub, Launch the evolution animation.
			DCEvolutionScreen.pubIdToEvolve = pubId;

			//Complete the wait period and update the PlayerProfile
			PlayerProfile.GetInstance().CompletePubUpgrade(pubId);
			DCBubblepedia.EquipPubIfTheresAFreeSlot(pubId);

			if(Application.HasProLicense()){
				Application.LoadLevelAsync("EvolutionScreen");
			}else{
				Application.LoadLevel ("EvolutionScreen");
			}
		
		});

		UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString() );
	}
	public void Evolve(){
		//confirm :)
		DCGachaponData dataForLevelUp = DCGachaponDataManager.GetInstance().GetGachaponData(pubId);
		TwoChoiceDialog dialogUpdate = (TwoChoiceDialog)DialogBuilder.Create(DialogBuilder.DialogType.CHOICE_DIALOG);
		dialogUpdate.SetOnConfirmListener(OnEvolveConfirm);
		dialogUpdate.SetMessage("Would you like to evolve " + dataForLevelUp.displayName + " now?");
		dialogUpdate.SetConfirmText("Evolve!");
		dialogUpdate.SetCancelText("Cancel");
	}

	void OnSpeedUpConfirm(){
		DCGachaponData dataForLevelUp = DCGachaponDataManager.GetInstance().GetGachaponData(pubId);

		//Calculate how much gold.
		int goldCost = DCBuildSpeedUpScreen.GetGoldCostFromRemaingingTime(remainingSeconds);	//just use the DCBuildScreen's function since its the same concept.

		int upgradeArrayIdx = Mathf.Clamp( (currentLevel-1), 0, dataForLevelUp.upgradeTimeInSeconds.Count - 1);	//if current level is 3, the upgrade time for that is in index 2
		float maxUpgradeTime = dataForLevelUp.upgradeTimeInSeconds[upgradeArrayIdx];
		float percentComplete = (maxUpgradeTime - remainingSeconds) / maxUpgradeTime;

		int targetLevel = PlayerProfile.GetInstance().GetGachaponLevel(pubId) + 1;	//pubId in the PlayerProfile reppresents the "current level"
		string pubSpeedUpId = pubId + "_"+targetLevel;

		if( PlayerProfile.GetInstance().GetGold() >= goldCost ){
			DCPurchasingHelper.BuyUpgradeSpeedup(goldCost, pubSpeedUpId, delegate(bool success){
				if(success){
					PlayerProfile.GetInstance().RemovePubUpgradeWaitTime(pubId);
					remainingSeconds = 0;	//set remaining to 0 just so the update would recognize its done.
					SetToEvolve();	//set to "evolve". when done.

					UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString() );
					DCAnalytics.GetAnalytics().PetUpgradeSpeedUp(pubSpeedUpId, percentComplete, goldCost);
				}else{
						Debug.LogError("Error completing upgrade speedup.");
				}
			});
		}else{
			ViewHandler.Instance.Show("GetGold", false);
			UIDataManager.Instance.ChangeValue("gold", PlayerProfile.GetInstance().GetGold().ToString() );
		}
	}
	public void SpeedUp(){
		int goldCostToSpeedUp = DCBuildSpeedUpScreen.GetGoldCostFromRemaingingTime(remainingSeconds);	//-- get a nice number using time left

		DCGachaponData dataForLevelUp = DCGachaponDataManager.GetInstance().GetGachaponData(pubId);
		TwoChoiceDialog dialogSpeedUp = (TwoChoiceDialog)DialogBuilder.Create(DialogBuilder.DialogType.CHOICE_DIALOG);
		dialogSpeedUp.SetOnConfirmListener(OnSpeedUpConfirm);
		dialogSpeedUp.SetMessage("Speed up evolution of " + dataForLevelUp.displayName + " for "+goldCostToSpeedUp+" gold?");
		dialogSpeedUp.SetConfirmText("Speed Up");
		dialogSpeedUp.SetCancelText("Cancel");
	}	

	void Update(){
		if(remainingSeconds > 0){
			//subtract the time tracking
			RemainingSeconds -= Time.deltaTime;
		}
	}
}
