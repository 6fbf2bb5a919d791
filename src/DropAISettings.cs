/*
 * Holds one tunable rule for changing a cube type's drop chance, built from up to four heuristics
 * A to D combined by a Logic choice. Each heuristic compares one board or progress statistic with
 * a limit. ShouldAdjustDropChance receives a type's ratio, optimal ratio and combine chance plus
 * move and goal counts. It derives moves-left and completion fractions, evaluates all four
 * heuristics and combines them, and hands back the percent to apply through its out parameter. The
 * shared Default has zero limits and Logic None, so it never asks for an adjustment.
 */
using UnityEngine;
using System;

/// <summary>
/// Serializable lets Unity save and edit these settings as part of a component or asset.
/// </summary>
[Serializable]
public class DropAISettings 
{
    // custom heuristic
    public enum Heuristic
    {
        /// <summary>
        /// Each heuristic checks one statistic against its own limit field; only
        /// CubeRatioOutsideOptimalLimit uses the optimal ratio and optimalCubeRatioDeltaLimit.
        /// </summary>
        CubeRatioOutsideOptimalLimit,
        CubeRatioBelowLimit,
        CubeRatioAboveLimit,

        CombineChanceBelowLimit,
        CombineChanceAboveLimit,

        MovesLeftPercentBelowLimit,
        MovesLeftPercentAboveLimit,

        PercentCompleteBelowLimit,
        PercentCompleteAboveLimit,
    }

    // set logic between heuristic.
    public enum Logic
    {
        /// <summary>
        /// None disables adjusting; the other values combine heuristics A to D, with &amp;&amp;
        /// read before || as in C#.
        /// </summary>
        None,
        A_IsTrue,
        A_And_B,
        A_Or_B,
        A_And_B_And_C,
        A_Or_B_Or_C,
        A_And_B_And_C_And_D,
        A_Or_B_Or_C_Or_D,
        A_And_B_Or_C_And_D,
        A_Or_B_And_C_Or_D
    }
    
    // default instance of an ai settings.
    public static readonly DropAISettings Default = new DropAISettings();

    // name of an ai settings.
    public string Name;

    // optimal cube ratio setting.
    public float optimalCubeRatioDeltaLimit;
    // cube ratio setting.
    public float cubeRatioLimit;
    // combine chance setting.
    public float combineChanceLimit;
    // moves left percent setting.
    public float movesLeftPercentLimit;
    // percent complete setting.
    public float percentCompleteLimit;
    // drop chance adjustment setting.
    public float dropChanceAdjustment;

    // heuristic formation.
    public Heuristic heuristicA;
    public Heuristic heuristicB;
    public Heuristic heuristicC;
    public Heuristic heuristicD;

    // custom logic
    public Logic logic;
    

    // process algorithm that can change the drop chance
    public bool ShouldAdjustDropChance(float cubeRatio, float optimalRatio, float combineChance, int movesAvailable, int movesUsed, 
                                       int numRequired, int numCollected, out float adjustment)
    {
        // The out value starts at 0, so it is set even when logic is None.
        adjustment                      = 0f;
        
        // return false if logic is set to None
        if (logic == Logic.None)
        {
            return false;
        }

        // calculate move left precentage and percent complete.
        int movesLeft = movesAvailable - movesUsed;
        // Example: 20 moves with 15 used gives 0.25; if movesAvailable is 0 the float division
        // yields infinity or NaN rather than throwing.
        float movesLeftPercent = (float)movesLeft / movesAvailable;
        // Zero required items counts as fully complete, 1; otherwise 3 of 12 collected gives 0.25.
        float percentComplete = numRequired == 0 ? 1f : (float)numCollected / numRequired;
        
        // All four heuristics are evaluated whatever the logic; the out adjustment comes from the
        // first optimal-ratio heuristic, if any.
        float adjustmentB, adjustmentC, adjustmentD;
        bool heuristicAResult = CheckHeuristic(heuristicA, cubeRatio, optimalRatio, combineChance, movesLeftPercent, percentComplete, out adjustment);
        bool heuristicBResult = CheckHeuristic(heuristicB, cubeRatio, optimalRatio, combineChance, movesLeftPercent, percentComplete, out adjustmentB);
        bool heuristicCResult = CheckHeuristic(heuristicC, cubeRatio, optimalRatio, combineChance, movesLeftPercent, percentComplete, out adjustmentC);
        bool heuristicDResult = CheckHeuristic(heuristicD, cubeRatio, optimalRatio, combineChance, movesLeftPercent, percentComplete, out adjustmentD);
        if (heuristicA != Heuristic.CubeRatioOutsideOptimalLimit)
        {
            adjustment = heuristicB == Heuristic.CubeRatioOutsideOptimalLimit ? adjustmentB
                       : heuristicC == Heuristic.CubeRatioOutsideOptimalLimit ? adjustmentC : adjustmentD;
        }

        switch ( logic )
        {
            case Logic.None:
                return false;
            case Logic.A_IsTrue:
                return heuristicAResult;
            case Logic.A_And_B:
                return heuristicAResult && heuristicBResult;
            case Logic.A_Or_B:
                return heuristicAResult || heuristicBResult;
            case Logic.A_And_B_And_C:
                return heuristicAResult && heuristicBResult && heuristicCResult;
            case Logic.A_Or_B_Or_C:
                return heuristicAResult || heuristicBResult || heuristicCResult;
            case Logic.A_And_B_And_C_And_D:
                return heuristicAResult && heuristicBResult && heuristicCResult && heuristicDResult;
            case Logic.A_Or_B_Or_C_Or_D:
                return heuristicAResult || heuristicBResult || heuristicCResult || heuristicDResult;
            case Logic.A_And_B_Or_C_And_D:
                // && binds tighter than ||, so this reads as (A && B) || (C && D).
                return heuristicAResult && heuristicBResult || heuristicCResult && heuristicDResult;
            case Logic.A_Or_B_And_C_Or_D:
                return ( heuristicAResult || heuristicBResult ) && ( heuristicCResult || heuristicDResult );
        };

        return false;
    }
  
    // internal function, process a heuristic.
    private bool CheckHeuristic(Heuristic heuristic, float cubeRatio, float optimalRatio, float combineChance, float movesLeftPercent, 
                                float percentComplete, out float adjustment)
    {
        // Every heuristic except the optimal-ratio one reports dropChanceAdjustment unchanged.
        adjustment              = dropChanceAdjustment;
        bool checkHeuristic     = false;

        switch ( heuristic )
        {
            // caution:  division rule.
            case Heuristic.CubeRatioOutsideOptimalLimit:
                // Example: optimal ratio 1.0 with a delta of 0.25 makes both 1.3 and 0.7 trigger;
                // at 1.3 the adjustment becomes -dropChanceAdjustment, lowering an
                // over-represented type, and at 0.7 it stays positive.
                checkHeuristic = cubeRatio > ( optimalRatio + optimalCubeRatioDeltaLimit ) || cubeRatio < ( optimalRatio - optimalCubeRatioDeltaLimit );
                adjustment = cubeRatio > optimalRatio ? -dropChanceAdjustment : dropChanceAdjustment;
                break;
            case Heuristic.CubeRatioBelowLimit:
                // All comparisons are strict, so a value equal to its limit does not trigger.
                checkHeuristic = cubeRatio < cubeRatioLimit;
                break;
            case Heuristic.CubeRatioAboveLimit:
                checkHeuristic = cubeRatio > cubeRatioLimit;
                break;
            case Heuristic.CombineChanceBelowLimit:
                checkHeuristic = combineChance < combineChanceLimit;
                break;
            case Heuristic.CombineChanceAboveLimit:
                checkHeuristic = combineChance > combineChanceLimit;
                break;
            case Heuristic.MovesLeftPercentBelowLimit:
                checkHeuristic = movesLeftPercent < movesLeftPercentLimit;
                break;
            case Heuristic.MovesLeftPercentAboveLimit:
                checkHeuristic = movesLeftPercent > movesLeftPercentLimit;
                break;
            case Heuristic.PercentCompleteBelowLimit:
                checkHeuristic = percentComplete < percentCompleteLimit;
                break;
            case Heuristic.PercentCompleteAboveLimit:
                checkHeuristic = percentComplete > percentCompleteLimit;
                break;
        };

        return checkHeuristic;
    }
}
