/*
 * Picks and plays a combo commendation once per entry, based on the scene's combo counter, then
 * decides the next state. OnEnter chooses the commendation, may award a pearl and starts the
 * animation, whose callbacks clear two flags. OnUpdate polls those flags and moves on to
 * GameModifier, or back to DetermineRemovables while that state is compensating moves; in that
 * case no commendation animation is started.
 */
using UnityEngine;

public class DCComboCommendation : DCBaseState
{
    /// <summary>
    /// Cached on first entry from the flow; its IsDoingMovesCompensation flag both suppresses the
    /// animation and chooses the exit state.
    /// </summary>
    private DCDetermineRemovables determineState;
    /// <summary>
    /// isAnimating is cleared by the second PlayCommendation callback and gates the normal exit;
    /// isReallyAnimating is cleared by the third and gates the exit during moves compensation.
    /// </summary>
    private bool isReallyAnimating, isAnimating;
    public DCComboCommendation(DiggyCubesFlow flow, DiggyCubesGameScene scene, DiggyCubesFlow.GameState stateId) : base(flow, scene, stateId)
    {
    }

    public override void OnEnter (GameFlow.State fromState)
    {
        base.OnEnter (fromState);
        if (determineState == null) {
            determineState = (DCDetermineRemovables)GetGameFlow().GetBaseState(DiggyCubesFlow.GameState.DetermineRemovables);
        }
        isReallyAnimating = isAnimating = false;
        CommendationManager.CommendationType commendation = CommendationManager.CommendationType.TerrifishCombo;
        // A combo of 3 or 4 earns the smaller commendation and 5 or more the larger; below 3
        // nothing plays and both flags stay false, so OnUpdate leaves on its first call. The pearl
        // is counted even when the animation is skipped.
        if (gameScene.comboCounter >= 3 && gameScene.comboCounter <= 4) {
            if (DiggyCubesGameScene.Instance.DoesLevelRewardCombosWithPearls) {
                commendation = CommendationManager.CommendationType.TerrifishComboWithPearl;
                DCInGameResourceCollectionTracker.GetInstance ().CollectedPearlsFromCombos += 1;
            } else {
                commendation = CommendationManager.CommendationType.TerrifishCombo;
            }
            if (determineState != null && !determineState.IsDoingMovesCompensation) {
                isReallyAnimating = isAnimating = true;
                gameScene.CommendationMngr.PlayCommendation(commendation,
                    delegate
                    {
                        
                    },
                    delegate
                    {
                        isAnimating = false;
                    },delegate
                    {
                        isReallyAnimating = false;
                    });
            }
        } else if (gameScene.comboCounter >= 5) {
            if (DiggyCubesGameScene.Instance.DoesLevelRewardCombosWithPearls) {
                commendation = CommendationManager.CommendationType.FintasticComboWithPearl;
                DCInGameResourceCollectionTracker.GetInstance ().CollectedPearlsFromCombos += 1;
            } else {
                commendation = CommendationManager.CommendationType.FintasticCombo;
            }
            if (determineState != null && !determineState.IsDoingMovesCompensation) {
                isReallyAnimating = isAnimating = true;
                gameScene.CommendationMngr.PlayCommendation(commendation,
                    delegate
                    {
                        
                    },
                    delegate
                    {
                        isAnimating = false;
                    },delegate
                    {
                        isReallyAnimating = false;
                    });
            }
        }
        // Reset on every entry so the next combo counts from zero, whatever tier was reached.
        gameScene.comboCounter = 0;
    }

    public override GameFlow.State OnUpdate ()
    {
        if (isAnimating) {
            return GetGameFlow().CurrentState;
        }

        if (determineState != null && determineState.IsDoingMovesCompensation) {
            if (isReallyAnimating) {
                return GetGameFlow().CurrentState;
            } else {
                return GetGameFlow().GetState(DiggyCubesFlow.GameState.DetermineRemovables);
            }
        }

        return GetGameFlow ().GetState (DiggyCubesFlow.GameState.GameModifier);
    }
}
