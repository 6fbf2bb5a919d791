/*
 * Drives the options window. Start sets the on/off sprites from the saved PlayerPrefs flags,
 * ShowOptions and CloseButton run opposite HOTween sequences that fade the backdrop and slide and
 * squash the window, and the toggles flip a saved 0/1 flag while bouncing their button.
 * AnimateButtons is chained from the open sequence and DeactivateOptions from the close sequence.
 */
using UnityEngine;
using Holoville.HOTween;

public class OptionsMenu : MonoBehaviour {

	[SerializeField]
	private GameObject menuWindow;
	[SerializeField]
	private GameObject musicButton;
	[SerializeField]
	private GameObject sfxButton;
	[SerializeField]
	private GameObject fbButton;
	[SerializeField]
	private GameObject xButton;
	[SerializeField]
	private GameObject blackBG;
	[SerializeField]
	private GameObject musicBtnState;
	[SerializeField]
	private GameObject sfxBtnState;

	// Use this for initialization
	void Start () {

		// A key that was never saved counts as on, through the default of 1.
		if(PlayerPrefs.GetInt("SfxBool",1)==1)
			sfxBtnState.GetComponent<UISprite>().spriteName = "btnOnState";
		else
			sfxBtnState.GetComponent<UISprite>().spriteName = "btnOffState";

		if(PlayerPrefs.GetInt("MusicBool",1)==1)
			musicBtnState.GetComponent<UISprite>().spriteName = "btnOnState";
		else
			musicBtnState.GetComponent<UISprite>().spriteName = "btnOffState";
	
	}

	public void ShowOptions () {

		blackBG.SetActive(true);
		menuWindow.SetActive(true);

		Sequence openSequence = new Sequence();
		openSequence.Append(HOTween.To(blackBG.GetComponent<UISprite>(),0.2f,new TweenParms().Prop("alpha",0.8f)));
		// This is a From tween, so the window starts 1.5 screen heights up and slides down to its
		// current local position; with Screen.height 800 that is 800 + 400 = 1200, using integer
		// division.
		openSequence.Append(HOTween.From(menuWindow.transform,0.2f,new TweenParms().Prop("localPosition",new Vector3(0,(Screen.height+Screen.height/2),0))));
		// Appended tweens run back to back: a 0.2s fade, a 0.2s slide, then a 0.1s squash whose
		// completion starts the button pops while the 0.1s settle to 0.3 plays.
		openSequence.Append(HOTween.To(menuWindow.transform,0.1f,new TweenParms().Prop("localScale",new Vector3(0.35f,0.25f,0)).OnComplete(AnimateButtons)));
		openSequence.Append(HOTween.To(menuWindow.transform,0.1f,new TweenParms().Prop("localScale",new Vector3(0.3f,0.3f,0))));
		openSequence.Play ();

	}

	void AnimateButtons()
	{
		// Each button squashes wide and then settles; each second tween waits out the first one's
		// 0.2s so they chain, and the buttons are staggered by 0.1s.
		HOTween.To(musicButton.transform,0.2f,new TweenParms().Prop("localScale",new Vector3(0.9f,0.5f,0)));
		HOTween.To(musicButton.transform,0.2f,new TweenParms().Prop("localScale",new Vector3(0.7f,0.7f,0)).Delay(0.2f));
		HOTween.To(sfxButton.transform,0.2f,new TweenParms().Prop("localScale",new Vector3(0.9f,0.5f,0)).Delay(0.1f));
		HOTween.To(sfxButton.transform,0.2f,new TweenParms().Prop("localScale",new Vector3(0.7f,0.7f,0)).Delay(0.3f));
		HOTween.To(fbButton.transform,0.2f,new TweenParms().Prop("localScale",new Vector3(0.9f,0.5f,0)).Delay(0.2f));
		HOTween.To(fbButton.transform,0.2f,new TweenParms().Prop("localScale",new Vector3(0.7f,0.7f,0)).Delay(0.4f));
		HOTween.To(xButton.transform,0.2f,new TweenParms().Prop("localScale",new Vector3(1.3f,0.7f,0)).Delay(0.1f));
		HOTween.To(xButton.transform,0.2f,new TweenParms().Prop("localScale",new Vector3(1f,1f,0)).Delay(0.3f));
	}

	public void CloseButton()
	{
		// The backdrop is switched off at once, before its alpha tween runs at the end of the
		// sequence.
		blackBG.SetActive(false);
		Sequence closeSequence = new Sequence();
		closeSequence.Append(HOTween.To(menuWindow.transform,0.1f,new TweenParms().Prop("localScale",new Vector3(0.35f,0.25f,0)))); 
		closeSequence.Append(HOTween.To(menuWindow.transform,0.1f,new TweenParms().Prop("localScale",new Vector3(0.3f,0.3f,0))));
		closeSequence.Append(HOTween.To(menuWindow.transform,0.2f,new TweenParms().Prop("localPosition",new Vector3(0,(Screen.height+Screen.height/2),0))));
		closeSequence.Append(HOTween.To(blackBG.GetComponent<UISprite>(),0.2f,new TweenParms().Prop("alpha",0).OnComplete(DeactivateOptions)));
		closeSequence.Play ();
	}

	void DeactivateOptions()
	{
		// Resetting to zero makes the next ShowOptions slide end at the centre.
		menuWindow.transform.localPosition = Vector3.zero;
		menuWindow.SetActive(false);

	}

	public void ToggleMusic()
	{
		HOTween.To(musicButton.transform,0.1f,new TweenParms().Prop("localScale",new Vector3(0.9f,0.5f,0)));
		HOTween.To(musicButton.transform,0.1f,new TweenParms().Prop("localScale",new Vector3(0.7f,0.7f,0)).Delay(0.1f));

		// A key that was never saved counts as on, through the default of 1, as in Start; a
		// stored value other than 0 or 1 changes nothing except the bounce.
		if(PlayerPrefs.GetInt("MusicBool",1)==0) {

			musicBtnState.GetComponent<UISprite>().spriteName = "btnOnState";
			PlayerPrefs.SetInt("MusicBool",1);
			DCSoundManager.GetInstance().PlayInGameBGM();

		}
		else if(PlayerPrefs.GetInt("MusicBool",1)==1) {

			musicBtnState.GetComponent<UISprite>().spriteName = "btnOffState";
			PlayerPrefs.SetInt("MusicBool",0);
			DCSoundManager.GetInstance().StopOceanCubesBGM();
		}
	}

	public void ToggleSfx()
	{
		HOTween.To(sfxButton.transform,0.1f,new TweenParms().Prop("localScale",new Vector3(0.9f,0.5f,0)));
		HOTween.To(sfxButton.transform,0.1f,new TweenParms().Prop("localScale",new Vector3(0.7f,0.7f,0)).Delay(0.1f));

		// Works like ToggleMusic, but only the flag and the sprite change here.
		if(PlayerPrefs.GetInt("SfxBool",1)==0) {
			
			sfxBtnState.GetComponent<UISprite>().spriteName = "btnOnState";
			PlayerPrefs.SetInt("SfxBool",1);
		}
		else if(PlayerPrefs.GetInt("SfxBool",1)==1) {
			
			sfxBtnState.GetComponent<UISprite>().spriteName = "btnOffState";
			PlayerPrefs.SetInt("SfxBool",0);
		}
	}
}
