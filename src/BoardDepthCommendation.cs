/*
 * Commendation that also shows the current and total board depth, each in its own label.
 */
using UnityEngine;

public class BoardDepthCommendation : Commendation {

    [SerializeField]
    private UILabel currDepth;

    [SerializeField]
    private UILabel totalDepth;

    /// <summary>
    /// Values become plain text, so 3 and 10 show as "3" and "10".
    /// </summary>
    public void SetDepthValues(int currDepthValue, int totalDepthValue) {
        currDepth.text = "" + currDepthValue;
        totalDepth.text = "" + totalDepthValue;
    }

    public override void StartAnimCallback() {
        base.StartAnimCallback();
    }

    public override void EndAnimCallback() {
        base.EndAnimCallback();
    }

}
