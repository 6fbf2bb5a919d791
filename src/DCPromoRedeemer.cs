/*
 * Chooses, tracks and grants one-off promotions. DeterminePromo maps the last unlocked level to a
 * promo id, in some cases only when slots, mana or hearts are below a limit. It clears the id if
 * that promo was already redeemed, then stores it in PlayerPrefs as active with an end time. The
 * remaining-time methods read that end time back. RedeemPromo grants a promo through PlayerProfile
 * and marks it redeemed.
 */
using UnityEngine;
using System;
using System.Globalization;

public class DCPromoRedeemer
{
    public const string StarterPack = "starterpack";
    public const string GuardianBundle = "guardianbundle";
    public const string MoreHeartBundle = "moreheartbundle";
    public const string PearlPromo = "pearlpromo";
    public const string BubblePowerPromo = "bubblepowerpromo";
    public const string BubblePowerPromo2 = "bubblepowerpromo2";
    public const string AwesomeBundle = "awesomebundle";
    public const string WeekendSale = "weekendsale";
    public const string HolidaySale = "holidaysale";

    public DCPromoRedeemer ()
    {
    }

    /// <summary>
    /// PlayerPrefs keys for the active promo id and its end time, which is stored as a round-trip
    /// ("O") date string.
    /// </summary>
    public const string ACTIVE_PROMO = "ACTIVE_PROMO";
    public const string PROMO_END_TIME = "PROMO_END_TIME";

    private static void SetActivePromo (string promoId) {
        string currentPromo = PlayerPrefs.GetString (ACTIVE_PROMO);
        // Returning early keeps the existing end time, so choosing the same promo again does not
        // extend its window.
        if (promoId == currentPromo) {
            return;
        }

        PlayerPrefs.SetString (ACTIVE_PROMO, promoId);

        int promoDuration = GameConstants.GetPromoSecondsDuration ();
        DateTime endTime = DateTime.Now.AddSeconds (promoDuration);
        string formattedEndTime = endTime.ToString ("O");
        PlayerPrefs.SetString (PROMO_END_TIME, formattedEndTime);
        PlayerPrefs.Save ();
    }

    public static float GetRemainingSecondsForPromo () {
        DateTime timeNow = System.DateTime.Now;

        string endTime = PlayerPrefs.GetString (PROMO_END_TIME);
        try {
            // A missing or malformed stored value throws here and is treated as zero seconds left.
            DateTime endDateTime = DateTime.ParseExact (endTime, "O", CultureInfo.InvariantCulture);
            TimeSpan timeLeft = endDateTime - timeNow;
            // Fractional seconds are truncated; e.g. 59.9 seconds left returns 59, and a past end
            // time returns a negative number.
            return (int)timeLeft.TotalSeconds;
        } catch (Exception) {
            Debug.LogError ("Error fetching promo end time.");
        }

        return 0;
    }

    public static bool IsActivePromoStillAvailable(){
        float s = GetRemainingSecondsForPromo();
        if(s > 0){
            return true;
        }else{
            return false;
        }
    }

    private static void AddPubSlot () {
        PlayerSaveDataModule save = PlayerProfile.GetInstance ().GetPlayerSavedData ();

        int slot = save.Data.extraPUBSlot;
        // The current slot count indexes COST_PER_SLOT, so an out-of-range count throws before the
        // slot is added.
        int cost = GameConstants.COST_PER_SLOT[slot];
        save.Data.extraPUBSlot++;
        PlayerProfile.GetInstance ().Save ();
    }

    private static void AddManaSlot () {
        PlayerSaveDataModule save = PlayerProfile.GetInstance ().GetPlayerSavedData ();

        // Mana is offset by 4 before indexing COST_PER_MANA; e.g. maxMana 5 reads index 1, and a
        // value below 4 throws before the increment.
        int mana = save.Data.maxMana - 4;
        int cost = GameConstants.COST_PER_MANA[mana];

        save.Data.maxMana++;
        PlayerProfile.GetInstance ().Save ();
    }

    public static void RedeemPromo (string promoCode) {
        PlayerProfile profile = PlayerProfile.GetInstance ();
        switch (promoCode) {
            case StarterPack:
                DCUnlimitedHeartsManager.AddUnliHeartsTime (43200);
                break;
            case GuardianBundle:
                profile.Pearls += 100;
                AddPubSlot ();
                AddManaSlot ();
                profile.Save ();
                break;
            case MoreHeartBundle:
                // The heart itself is granted in the AddHearts callback that is handed to the
                // purchase helper.
                DCPurchasingHelper.BuyBoostHeartMaxForMoreLovin (AddHearts);
                profile.Save ();
                break;
            case PearlPromo:
                profile.Pearls += 400;
                profile.Save ();
                break;
            case BubblePowerPromo:
            case BubblePowerPromo2:
                AddManaSlot ();
                AddManaSlot ();
                break;
            case AwesomeBundle:
                AddPubSlot ();
                break;
            case HolidaySale:
                profile.Pearls += 500;
                profile.Save ();
                break;
        }
        // Every code is recorded as redeemed, including one with no case here such as WeekendSale.
        PlayerProfile.GetInstance ().RedeemedPromo (promoCode);
    }

    static void AddHearts (bool success) {
        PlayerProfile.GetInstance ().AddHearts (1);
        DCMapCanvas.GetInstance ().StatusLayer.UpdateHearts ();
    }

    public static string DeterminePromo () {
        string promo = string.Empty;

        PlayerProfile profile = PlayerProfile.GetInstance ();
        int lastLevel = PlayerProfile.GetInstance ().GetLastUnlockedLevel ();
        // Only these last-unlocked levels can offer a promo; any other level leaves the id empty.
        switch (lastLevel) {
            case 13:
                promo = StarterPack;
                break;
            case 36:
                int numPubSlots = profile.GetNumberOfPubSlots ();
                int manaMax = profile.GetMaxMana ();
                if (numPubSlots < 4 || manaMax < 6) {
                    promo = GuardianBundle;
                }
                break;
            case 48:
                if (profile.GetMaxHearts () < 4) {
                    promo = MoreHeartBundle;
                }
                break;
            case 61:
            case 103:
                promo = PearlPromo;
                break;
            case 78:
                manaMax = profile.GetMaxMana ();
                if (manaMax < 6) {
                    promo = BubblePowerPromo2;
                }else if (manaMax < 7 || manaMax < 8) {
                    promo = BubblePowerPromo;
                }
                break;
            case 99:
                numPubSlots = profile.GetNumberOfPubSlots ();
                if (numPubSlots < 5) {
                    promo = AwesomeBundle;
                }
                break;
        }

        // A promo that was already redeemed is swapped for an empty id before it is stored as
        // active.
        if (PlayerProfile.GetInstance ().IsPromoRedeemed (promo)) {
            promo = string.Empty;
        }

        // Runs on every call, including when there is no promo, so the stored active id follows
        // the latest decision.
        SetActivePromo (promo);
        return promo;
    }
}
