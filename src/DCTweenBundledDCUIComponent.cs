/*
 * Wraps DCUIComponent's show and hide in the "SHOW" and "HIDE" tween sequences from a bundle, and
 * can reopen a named UI once hiding finishes.
 */
using UnityEngine;

public class DCTweenBundledDCUIComponent : DCUIComponent {

	[SerializeField] protected TweenCreatorBundle tweenBundle;

	string returningUi = string.Empty;
	public string ReturningUi{
		get{
			return returningUi;
		}
		set{
			returningUi = value;
		}
	}

	public override void Hide (){
		// base.Hide and the reopening of returningUi run only in the completion callback of the
		// "HIDE" sequence. The name is then cleared, so each assignment reopens a UI just once.
		tweenBundle.GetSequence("HIDE").BeginSequence(()=>{
			base.Hide();
			if(returningUi != string.Empty){
				DCUIManager.Instance.Show(returningUi);
			}
			returningUi = string.Empty;
		});
	}
	
	public override void Show (){
		base.Show();
		tweenBundle.GetSequence("SHOW").BeginSequence(null);
	}
}
