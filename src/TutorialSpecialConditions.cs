/// <summary>
/// Decides from the player's saved data, inventory and progress whether shop-related tutorials
/// should show. Each check returns false once its tutorial is complete. The slot and mana checks
/// also mark their tutorial complete when the player already owns what it would teach. The two
/// bubble-pedia checks share one rule set, and the first also fires while its follow-up scene
/// tutorial is still pending.
/// </summary>
public class TutorialSpecialConditions 
{
	public static bool IsPUBSlotTutorial()
	{
		if(PlayerProfile.GetInstance().IsTutorialComplete("BuyPUBThirdSlot"))
			return false;

		PlayerSaveDataModule playerSavedData = PlayerProfile.GetInstance().GetPlayerSavedData();

		if(playerSavedData.Data.extraPUBSlot > 0)
		{
			PlayerProfile.GetInstance().SetTutorialComplete("BuyPUBThirdSlot");
			return false;
		}

		// True from three owned items up: a length of 3 passes and 2 does not.
		return PlayerProfile.GetInstance().GetListOfPubInInventory().Length > 2;
	}

	public static bool IsExtraManaTutorial()
	{
		if(PlayerProfile.GetInstance().IsTutorialComplete("BuyExtraMana"))
			return false;

		PlayerSaveDataModule playerSavedData = PlayerProfile.GetInstance().GetPlayerSavedData();

		if(playerSavedData.Data.maxMana > 4)
		{
			PlayerProfile.GetInstance().SetTutorialComplete("BuyExtraMana");
			return false;
		}

		string[] listOfPubs = PlayerProfile.GetInstance().GetListOfPubInInventory();

		foreach(string pub in listOfPubs)
		{
			DCGachaponData gachaponData = DCGachaponDataManager.GetInstance().GetGachaponData(pub);
			int gachaponLevel = PlayerProfile.GetInstance().GetGachaponLevel(pub);

			// Levels are treated as 1-based, so level 1 reads chargeUpTime[0]; any owned item with
			// a value above 4 triggers the tutorial.
			if(gachaponData.chargeUpTime[gachaponLevel-1] > 4)
				return true;
		}

		return false;
	}

	public static bool IsBubblePedia()
	{
		if(PlayerProfile.GetInstance().IsTutorialComplete("IntroduceBubblePedia") 
		   && !PlayerProfile.GetInstance().IsTutorialComplete("IntroduceBubblePediaScene"))
		   return true;
		
		return CommonBubblePediaRequirements("IntroduceBubblePedia");
	}

	public static bool IsBubblePediaScene()
	{
		return CommonBubblePediaRequirements("IntroduceBubblePediaScene");
	}

	static bool CommonBubblePediaRequirements(string bubblePediaId)
	{
		// Completed tutorial event
		if(PlayerProfile.GetInstance().IsTutorialComplete(bubblePediaId))
			return false;
		
		// Has puff in inventory
		bool hasPuffInventory = false;
		
		string[] listOfPubs = PlayerProfile.GetInstance().GetListOfPubInInventory();
		string accessedPuffGachapon = string.Empty;
		
		foreach(string pub in listOfPubs)
		{
			// Upper-casing makes the match case-insensitive; only the first matching item's level
			// is checked.
			if(pub.ToUpper().Contains("PUFF"))
			{
				accessedPuffGachapon = pub;
				hasPuffInventory = true;
				break;
			}
		}
		
		if(!hasPuffInventory) return false;
		
			
		// Before upgrading puff
		int gachaponLevel = PlayerProfile.GetInstance().GetGachaponLevel(accessedPuffGachapon);
		
		if(gachaponLevel > 1)
		{
			PlayerProfile.GetInstance().SetTutorialComplete(bubblePediaId);
			return false;
		}
		
		PlayerSaveDataModule playerSavedData = PlayerProfile.GetInstance().GetPlayerSavedData();
		
		// Before boosting max mana
		if(playerSavedData.Data.maxMana > 4)
		{
			PlayerProfile.GetInstance().SetTutorialComplete(bubblePediaId);
			return false;
		}
		
		// Shows only after more than 8 levels are unlocked, with no upgrade and no mana boost.
		return PlayerProfile.GetInstance().GetLastUnlockedLevel() > 8;
	}
}
