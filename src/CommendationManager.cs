/*
 * Plays one commendation animation at a time, picking it by type from a list filled in the
 * inspector. A play request stores the caller's callbacks, activates the matching commendation's
 * container and passes it the private OnCommendation handlers, which forward to those callbacks.
 * isPlaying blocks new requests until the end handler runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommendationManager : MonoBehaviour {

    public bool IsPlaying {
        get { return isPlaying; }
    }

    public enum CommendationType {
        StartGame,
        BoardStart,
        Fintastic,
        Terrifish,
        LevelWin,
        BubbleTimeCombo,
        FintasticCombo,
        TerrifishCombo,
        FintasticComboWithPearl,
        TerrifishComboWithPearl
    };

    [SerializeField]
    private List<Commendation> commendationList;

    /// <summary>
    /// Set only when a matching commendation starts and cleared in OnCommendationEnd; while it is
    /// true both play methods return at once, dropping that request's callbacks.
    /// </summary>
    private bool isPlaying = false;
    private System.Action onAnimStart;
    private System.Action onAnimEnd;
    private System.Action onDisabled;
    private Commendation commObj;

    public void PlayCommendation(CommendationType commType, System.Action startFunc = null, 
                                 System.Action endFunc = null, System.Action disableFunc = null) {
        if (this.isPlaying) {
            return;
        }

        this.onAnimStart =  startFunc;
        this.onAnimEnd = endFunc;
        this.onDisabled = disableFunc;

        // The first list entry with the requested type wins; with no match nothing plays,
        // isPlaying stays false and the stored callbacks are never called.
        this.commObj = null;
        foreach (Commendation obj in this.commendationList) {
            if (commType == obj.CommType) {
                this.commObj = obj;
                break;
            }
        }

        if (this.commObj != null) {
            this.isPlaying = true;
            this.commObj.ParentContainer.SetActive(true);
            this.commObj.Play(OnCommendationStart, OnCommendationEnd, OnCommendationDisabled);

            // Apply sounds
            switch (this.commObj.CommType) {
            case CommendationType.FintasticCombo:
            case CommendationType.FintasticComboWithPearl:
                DCSoundManager.GetInstance().PlaySfx("CommendationFintastic", true);
                break;
            case CommendationType.TerrifishCombo:
            case CommendationType.TerrifishComboWithPearl:
                DCSoundManager.GetInstance().PlaySfx("CommendationTerrifish", true);
                break;
            }
        }
    }

    public void PlayBoardDepthCommendation(int currDepthValue, int totalDepthValue,
                                           System.Action startFunc = null, System.Action endFunc = null) {
        if (this.isPlaying) {
            return;
        }

        this.onAnimStart = startFunc;
        this.onAnimEnd = endFunc;

        CommendationType commType = CommendationType.BoardStart;
        this.commObj = null;
        foreach (Commendation obj in this.commendationList) {
            if (commType == obj.CommType) {
                this.commObj = obj;
                break;
            }
        }

        if (this.commObj != null) {
            // The BoardStart entry must be a BoardDepthCommendation, since the result of the as
            // cast is used without a check.
            BoardDepthCommendation boardDepthObj = this.commObj as BoardDepthCommendation;
            boardDepthObj.SetDepthValues(currDepthValue, totalDepthValue);
            this.isPlaying = true;
            this.commObj.ParentContainer.SetActive(true);
            this.commObj.Play(OnCommendationStart, OnCommendationEnd);
        }
    }

    private void OnCommendationStart() {
        if (this.onAnimStart != null) {
            this.onAnimStart();
        }
    }

    private void OnCommendationEnd() {
        // isPlaying is cleared before the caller's callback so that callback can start the next
        // commendation.
        this.isPlaying = false;
        if (this.onAnimEnd != null) {
            this.onAnimEnd();
        }
    }

    /// <summary>
    /// The disable callback is dropped after it runs, so it fires at most once per play request.
    /// </summary>
    private void OnCommendationDisabled() {
        if (this.onDisabled != null) {
            this.onDisabled();
            this.onDisabled = null;
        }
    }
}
