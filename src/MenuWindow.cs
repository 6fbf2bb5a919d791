/*
 * Animates a menu window in from an offset position over a dimmed background and back out, with
 * its buttons popping in one after another. Start records the window's resting scale and position
 * and the offset start point. ShowMenuWindow and CloseButton use these values and move the
 * MapManager's menu state and layer count in opposite directions. The background's active state
 * tells whether the menu is open.
 */
using UnityEngine;

using Holoville.HOTween;

public class MenuWindow : MonoBehaviour {
   
	[SerializeField] private GameObject menuWindow; 
	[SerializeField] private GameObject blackBG;
	
	//Reference to the Game Manager
	[SerializeField] private GameObject gameManager;
	[SerializeField] private GameObject[] buttons;
	
	private Vector3 initScale, initPos, screenPos;
	
	
	void Start()
	{
		// Screens at least 1.6 times taller than wide enlarge the window by 1.2 before the resting
		// scale is captured, so every later tween returns to the enlarged size.
		if((float)Screen.height/(float)Screen.width >= 1.6f)
		{
			menuWindow.transform.localScale = new Vector3(menuWindow.transform.localScale.x * 1.2f,menuWindow.transform.localScale.y * 1.2f,menuWindow.transform.localScale.z * 1.2f);
		}
		initScale = menuWindow.transform.localScale;
		initPos = menuWindow.transform.localPosition;
		
		// Integer maths; for a 1080x1920 screen, 1600*1920/1080 gives 2844, the y of the slide's
		// start and end point.
		int tempX = 1600 * Screen.height / Screen.width;
		screenPos = new Vector3(0, tempX, 0);
	}
	
	//If the menu is not showing, turn on its enabled property
	public void ShowMenuWindow()
	{
		// A visible background means the menu is open or still fading out, so a second call does
		// nothing.
		if(blackBG.activeInHierarchy || blackBG.activeSelf)
		{
			return;
		}
		
		menuWindow.transform.localPosition = screenPos;
		
		if(PlayerProfile.GetInstance().IsSelectedNodeAGate() 
				&& name != "Cheats Button") // bypass gate UI when clicking on the cheats button
		{
			ShowGateUI();
		}
		else
		{
			if(gameManager != null)
			{	
			    gameManager.GetComponent<MapManager>().menuState = MapManager.Menus.menu;
			    gameManager.GetComponent<MapManager>().menuLayers++;
			}

			blackBG.SetActive(true);
			menuWindow.SetActive(true);

			// The steps run one after another: dim to alpha 0.3 over 0.2s, slide in over 0.2s,
			// then squash to 1.1 by 0.9 and back over 0.1s each, 0.6s in all.
			Sequence bringToScreenSequence = new Sequence();
			bringToScreenSequence.Append(HOTween.To(blackBG.GetComponent<UISprite>(), 0.2f, new TweenParms().Prop("alpha", 0.3f)));
            bringToScreenSequence.Append(HOTween.To(menuWindow.transform, 0.2f, new TweenParms().Prop("localPosition", initPos)));
			bringToScreenSequence.Append(HOTween.To(menuWindow.transform, 0.1f, new TweenParms().Prop("localScale",new Vector3(initScale.x*1.1f,initScale.y*0.9f,0))));
			bringToScreenSequence.Append(HOTween.To(menuWindow.transform, 0.1f, new TweenParms().Prop("localScale",initScale)));
			bringToScreenSequence.Play ();
            
			AnimateButtons();
		}
	}
	
	public void ShowGateUI()
	{
        if(DiggyCubesGameScene.DISABLE_LOGS == false)
    		Debug.Log ("Show Gate UI!");
	}
	
	private void AnimateButtons()
	{
		// The first delay of 0.4s matches the end of the dim and slide, and each further button
		// waits 0.05s more, so the third starts at 0.5s. Scale is reset to one first because a
		// From tween runs from zero up to the current value.
		float totalDelay = 0.4f;
		
		foreach(GameObject button in buttons)
		{
			button.transform.localScale = Vector3.one;
			HOTween.From(button.transform, 
				1.2f, 
				new TweenParms().Prop("localScale", 
						Vector3.zero)
						.Delay(totalDelay)
						.Ease(EaseType.EaseOutElastic));
			
			totalDelay += 0.05f;
		}
	}
	
	private void HideButtons()
	{
		float totalDelay = 0;
		
		foreach(GameObject button in buttons)
		{
			HOTween.To(button.transform, 
				1.2f, 
				new TweenParms().Prop("localScale", 
						Vector3.zero).
						Delay(totalDelay).
						Ease(EaseType.EaseInElastic));
			
			totalDelay += 0.05f;
		}
	}
	
	//If the menu is showing, set its enabled property to false
	public void CloseButton()
	{
		if(gameManager != null)
		{
			gameManager.GetComponent<MapManager>().menuState = MapManager.Menus.map;
			gameManager.GetComponent<MapManager>().menuLayers--;
		}

		Sequence hideFromScreenSequence = new Sequence();
		hideFromScreenSequence.Append(HOTween.To(menuWindow.transform, 0.1f, new TweenParms().Prop("localScale",new Vector3(initScale.x*1.3f,initScale.y*0.7f,0))));
		hideFromScreenSequence.Append(HOTween.To(menuWindow.transform, 0.1f, new TweenParms().Prop("localScale",initScale)));
		hideFromScreenSequence.Append(HOTween.To(menuWindow.transform, 0.2f, new TweenParms().Prop("localPosition",screenPos)));
        // Deactivation waits for the background fade, which ends the sequence, so ShowMenuWindow
        // stays blocked until then.
        hideFromScreenSequence.Append(HOTween.To(blackBG.GetComponent<UISprite>(), 0.3f, new TweenParms().Prop("alpha", 0).OnComplete(DeactivateOptions)));                
        hideFromScreenSequence.Play(); 
	}
	
	private void DeactivateOptions()
	{
		blackBG.SetActive(false);
		// The position is reset to the resting point before deactivation, and ShowMenuWindow moves
		// it back to screenPos on the next open.
		menuWindow.transform.localPosition = initPos;
	    menuWindow.SetActive(false);
	}
}
