/*
 * Writes the given string straight into a Text label; a null value is ignored, leaving the
 * previous text.
 */
using UnityEngine;
using UnityEngine.UI;

public class uGUIUINumberLabelData : UIDataManager.UIData {

    [SerializeField] private Text numLabel;

    protected override void Awake () {
        base.Awake();
    }

    public override void ChangeValue (string value)
	{
        if (value == null) {
            return;
        }

        numLabel.text = value;
	}
}
