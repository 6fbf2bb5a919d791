/*
 * Fills the egg purchase panel with a gold price and two lines of description for a common or
 * super egg. Each private setter writes to both the NGUI label and the uGUI Text when they are
 * assigned, so the panel works with either UI system.
 */
using UnityEngine;

public class EggInfoUI : MonoBehaviour {

    [SerializeField] UnityEngine.UI.Text info1Text;
    [SerializeField] UnityEngine.UI.Text info2Text;
    [SerializeField] UnityEngine.UI.Text goldCostText; 
	[SerializeField] UILabel info1;
	[SerializeField] UILabel info2;
	[SerializeField] UILabel goldCost;
	
	string Info1Text{
		set{
			if(info1!=null){
				info1.text = value;
			}
            if (info1Text != null) {
                info1Text.text = value;
            }
		}
	}
	
	string Info2Text{
		set{
			if(info2!=null){
				info2.text = value;
			}
            if (info2Text != null) {
                info2Text.text = value;
            }
        }
	}
	
	string GoldText{
		set{
			if(goldCost!=null){
				goldCost.text = value;
			}
            if (goldCostText != null) {
                goldCostText.text = value;
            }
        }
	}
	
	public void SetupAsCommon(){
		// A common egg costs 10 gold and a super egg 30; the number is concatenated into a string
		// for the labels.
		GoldText = ""+10;
		Info1Text = "Buy Common Egg for";
		Info2Text = "You get common or rare helpers from this egg.";
	}
	
	public void SetupAsSuper(){
		GoldText = ""+30;
		Info1Text = "Buy Super Egg for";
		Info2Text = "You get rare or super helpers from this egg.";
	}
	
}
