/*
 * Coming-soon panel: Show plays the SHOW tween, the link button opens an external page and logs
 * the visit, and closing plays HIDE.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComingSoonUI : DCUIComponent
{
	[SerializeField]
	protected TweenCreatorBundle tweenBundle;

	public override void Show()
	{
	    base.Show();
		tweenBundle.GetSequence("SHOW").BeginSequence();
	}

	public void OnVisitPageLink()
	{
		Application.OpenURL("https://fanpage.example/page");
		AnalyticsManager.GetInstance().GetAnalytics().VisitLink(Analytics.ScreenType.ComingSoonScreen);
	}
	
	public void OnCloseClick()
	{
	    // MapHUD appears and this panel hides only after HIDE completes.
	    tweenBundle.GetSequence("HIDE").BeginSequence(()=>{
		    DCUIManager.Instance.Show("MapHUD");
		    Hide();
	    });
	}
}
