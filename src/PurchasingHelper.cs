/*
 * Static helpers that spend gold from the PPLSDK gold store and, only when the spend succeeds,
 * report the purchase to its sync controller before handing the outcome to the callback, which
 * runs before the call returns.
 */
using System;
using UnityEngine;

public class PurchasingHelper
{
  /// <summary>
  /// Calls back false with the balance unchanged when it is too low.
  /// </summary>
  public static void SpendGold(int amount, Action<bool> callback)
  {
    if (PPLSDK.GoldStore.SpendGold(amount))
    {
      callback(true);
    }
    else
    {
      callback(false);
    }
  }

  /// <summary>
  /// price is the cost of one heart; the report gets the heart count, not the gold spent.
  /// </summary>
  public static void BuyHeart(int hearts, int price, Action<bool> callback)
  {
    SpendGold(GetRefillHeartPrice(hearts, price), (bool success) => 
      {
        if (success)
        {
          PPLSDK.GoldStore.GoldSyncController.reportBuyHearts(hearts);
        }
        callback(success);
      });
  }

  /// <summary>
  /// Linear cost, e.g. 3 hearts at 10 gold each cost 30.
  /// </summary>
  public static int GetRefillHeartPrice(int hearts, int price)
  {
    return hearts * price;
  }

  public static void BuyChapterUnlocking(int levelId, int amount, Action<bool> callback)
  {
    SpendGold(amount, (bool success) => 
    {
      if (success)
      {
        PPLSDK.GoldStore.GoldSyncController.reportUnlockChapter(levelId);
      }
      callback(success);
    });
  }

  public static void BuyInGameBooster(string[] boosterName, int amount, Action<bool> callback)
  {
    SpendGold(amount, (bool success) =>
    {
      if (success)
      {
        PPLSDK.GoldStore.GoldSyncController.reportBuyInGameBooster(boosterName);
      }
      callback(success);
    });
  }

  public static void BuyPermanentBooster(string permaBoosterName, int amount, Action<bool> callback)
  {
    SpendGold(amount, (bool success) =>
    {
      if (success)
      {
        PPLSDK.GoldStore.GoldSyncController.reportBuyPermanentBooster(permaBoosterName);
      }
      callback(success);
    });
  }
}
