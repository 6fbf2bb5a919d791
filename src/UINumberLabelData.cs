/*
 * Displays a value pushed through UIDataManager on a UILabel and/or a Unity UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINumberLabelData : UIDataManager.UIData {
	
	[SerializeField] UILabel numLabel;
	
	[SerializeField] Text numText;
	
	protected override void Awake ()
	{
		// do this first
		base.Awake ();
		
		// initialize with empty value
		this.TextValue = "";
	}
	
	/// <summary>
	/// Reading prefers the Text over the label and gives an empty string when neither is assigned;
	/// writing updates both.
	/// </summary>
	public string TextValue {
		get {
			if(numText != null) { return numText.text; }
			if(numLabel != null) { return numLabel.text; }
			
			return string.Empty;
		}
		set {
			if(numText != null) { numText.text = value; }
			if(numLabel != null) { numLabel.text = value; }
		}
	}
	
	public override void ChangeValue(string value)
	{
	    // A null value leaves the current text unchanged, while an empty string clears it.
	    if(value == null) return;
		
		// update the number
		this.TextValue = value;
	}
}
