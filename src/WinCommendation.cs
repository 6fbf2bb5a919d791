/*
 * Overrides Play to only record the callbacks: start and end are reset and then set when given,
 * while a null disable callback keeps the earlier one.
 */
using UnityEngine;

public class WinCommendation : Commendation {

    /// <summary>
    /// NOTE: THIS IS DEPRECATED
    /// </summary>
    public override void Play(System.Action startFunc = null, System.Action endFunc = null, 
                              System.Action disableFunc = null) {

        this.onStartAnimCB = null;
        this.onEndAnimCB = null;
        if (startFunc != null) {
            this.onStartAnimCB = startFunc;
        }
        if (endFunc != null) {
            this.onEndAnimCB = endFunc;
        }

        if (disableFunc != null) {
            this.onDisableCB = disableFunc;
        }
    }

}
