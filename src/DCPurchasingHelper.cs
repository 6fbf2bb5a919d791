/*
 * Static wrappers, each of which spends gold through GoldStore.SpendGold. On success each one
 * reports the purchase to GoldSyncController, calls the caller's callback with true, and then logs
 * a GoldLoss analytics event. On failure the callback gets false and nothing is reported or
 * logged. Because the callback runs before the analytics call, callers see the purchase as done
 * before it is logged.
 */
using UnityEngine;
using System;

public class DCPurchasingHelper {

	public DCPurchasingHelper() {
	}

	/// <summary>
	/// Calls the callback right away with SpendGold's result, so callback must not be null.
	/// </summary>
	private static void SpendGold(int amount, Action<bool> callback) {
		if(PPLSDK.GoldStore.SpendGold(amount)) {
			callback(true);
		}else {
			callback(false);
		}
	}

	public static void BuyHeart(int goldAmount, int heartCount, Action<bool> callback) {
		SpendGold(goldAmount, (success) => {
			if(success) {
				PPLSDK.GoldStore.GoldSyncController.reportBuyHearts(heartCount);
				callback(true);
				// The third GoldLoss argument adds the spent amount back to PlayerProfile's
				// current gold; for example, 75 + 25 = 100.
				AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(goldAmount, "heartFill", PlayerProfile.GetInstance().GetGold() + goldAmount);
			}else {
				callback(false);
			}
		});
	}

	public static void BuyChapterUnlocking(int levelId, int amount, Action<bool> callback) {
		SpendGold(amount, (success) => {
			if(success) {
				// Reported by level id, and the analytics id is "unlock_" plus that id, for
				// example "unlock_12".
				PPLSDK.GoldStore.GoldSyncController.reportUnlockChapter(levelId);
				callback(true);
                AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, "unlock_" + levelId, PlayerProfile.GetInstance().GetGold() + amount);
            }else {
				callback(false);
			}
		});
	}

	public static void BuyManaFill(Action<bool> callback) {
		string[] boosterName = new string[1]{
			"manaFill"
		};
		// The price is fixed at 5 gold, with no amount parameter.
		SpendGold(5, (success) => {
			if(success) {
				PPLSDK.GoldStore.GoldSyncController.reportBuyInGameBooster(boosterName);
				callback(true);
				AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(5, boosterName[0], PlayerProfile.GetInstance().GetGold() + 5);
			}else {
				callback(false);
			}
		});
	}

	public static void BuyAdditionalMoves(int amount, Action<bool> callback) {
		// The booster name is always "movesPlus5", whatever amount is charged.
		string[] boosterName = new string[1]{
			"movesPlus5"
		};
		SpendGold(amount, (success) => {
			if(success) {
				PPLSDK.GoldStore.GoldSyncController.reportBuyInGameBooster(boosterName);
				callback(true);
				AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, boosterName[0], PlayerProfile.GetInstance().GetGold() + amount);
			}else {
				callback(false);
			}
		});
	}

	public static void BuyExtraPUBSlotEvenIfICantUseThemAll(int amount, int slotNumber, Action<bool> callback) {
		SpendGold(amount, (success) => {
			if(success) {
				// The id comes from the slot number, for example slot 3 gives "pubSlot_3".
				string[] boosterName = new string[1]{
					"pubSlot_" + slotNumber
				};
                PPLSDK.GoldStore.GoldSyncController.reportBuyInGameBooster(boosterName);
				callback (true);
				AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, boosterName[0], PlayerProfile.GetInstance().GetGold() + amount);
            } else {
				callback(false);
			}
		});
	}

	public static void BuyMoreManaWhichIProbablyWontFillToMax(int amount, int manaNumber, Action<bool> callback) {
		SpendGold(amount, (success) => {
			if(success) {
				string[] boosterName = new string[]{
					"manaSlot_" + manaNumber
				};
				PPLSDK.GoldStore.GoldSyncController.reportBuyInGameBooster(boosterName);
				callback(true);
				AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, boosterName[0], PlayerProfile.GetInstance().GetGold() + amount);
            }
			else {
				callback(false);
			}
		});
	}

	public static void BuyBoostHeartMaxForMoreLovin(Action<bool> callback) {
		// Costs a fixed 25 gold. Besides reporting, it stores the booster in PlayerProgressStore
		// as permanent.
		int amount = 25;
		SpendGold(amount, (success) => {
			if(success) {
				PPLSDK.GoldStore.GoldSyncController.reportBuyPermanentBooster(PPLSDKConfig.inst.PlusMaxHeartBoosterName);
				PPLSDK.PlayerProgressStore.AddPermanentBooster(PPLSDKConfig.inst.PlusMaxHeartBoosterName);
				callback(true);
				AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, PPLSDKConfig.inst.PlusMaxHeartBoosterName, PlayerProfile.GetInstance().GetGold() + amount);
			}
			else {
				callback(false);
			}
		});
	}

	public static void BuyUpgradeSpeedup(int amount, string pubName, Action<bool> callback) {
		// The id is the pub name with "_SPEEDUP" appended, and the same id is used for both the
		// report and the analytics.
		string purchaseId = pubName + "_SPEEDUP";
		SpendGold(amount, (success) => {
			if(success) {
				PPLSDK.GoldStore.GoldSyncController.reportSpendGoldByAmount(amount, purchaseId);
				callback(true);
				AnalyticsManager.GetInstance().GetAnalytics().GoldLoss(amount, purchaseId, PlayerProfile.GetInstance().GetGold() + amount);
			}
			else {
				callback(false);
			}
		});
	}
	public static void BuyConstructionSpeedUp (int amount, string structureName, Action<bool> callback) {
		string purchaseId = structureName + "_SPEEDUP";
		SpendGold (amount, (success) => {
			if (success) {
				PPLSDK.GoldStore.GoldSyncController.reportSpendGoldByAmount(amount, purchaseId);
				callback (true);
				AnalyticsManager.GetInstance ().GetAnalytics ().GoldLoss (amount, purchaseId, PlayerProfile.GetInstance ().GetGold () + amount);
			} else {
				callback (false);
			}
		});
	}
	/// <summary>
	/// Unlike the speedups, the structure name is used as the id unchanged.
	/// </summary>
	public static void BuyStructureConstruction(int amount, string structureName, Action<bool> callback) {
		SpendGold(amount, (success) => {
			if (success) {
				PPLSDK.GoldStore.GoldSyncController.reportSpendGoldByAmount(amount, structureName);
				callback (true);
				AnalyticsManager.GetInstance ().GetAnalytics ().GoldLoss (amount, structureName, PlayerProfile.GetInstance ().GetGold () + amount);
			} else {

				callback (false);
			}
		});
	}

	public static void BuyCatchUpDailyRewards(int amount, Action<bool> callback) {
		// A single fixed id is used for every daily-reward catch-up, whatever the amount.
		string purchaseId = "dailyRewardsCatchUp";
		SpendGold(amount, (success) => {
			if (success) {
				PPLSDK.GoldStore.GoldSyncController.reportSpendGoldByAmount(amount, purchaseId);
				callback (true);
				AnalyticsManager.GetInstance ().GetAnalytics ().GoldLoss (amount, purchaseId, PlayerProfile.GetInstance ().GetGold () + amount);
			} else {
				callback (false);
			}
		});
	}

	public static void BuyPubUpgrade(int amount, string pubUpgradeName, Action<bool> callback) {
		SpendGold(amount, (success) => {
			if (success) {
				PPLSDK.GoldStore.GoldSyncController.reportSpendGoldByAmount(amount, pubUpgradeName);
				callback (true);
				AnalyticsManager.GetInstance ().GetAnalytics ().GoldLoss (amount, pubUpgradeName, PlayerProfile.GetInstance ().GetGold () + amount);
			} else {

				callback (false);
			}
		});
	}


}
