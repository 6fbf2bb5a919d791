/*
 * Keeps the score popup floating above the selected cube every frame, reading the index, the cube
 * list and the scores from GameManager, and runs the play-button press animation.
 */
using UnityEngine;
using Holoville.HOTween;

public class InfoPopup : MonoBehaviour {
	
	[SerializeField]
	private GameObject UIcam;
	[SerializeField]
	private GameObject infoPopupScore;
	[SerializeField]
	private GameObject gameManager;
	[SerializeField]
	private GameObject playButton;
	[SerializeField]
	private GameObject blackBG;

	
	private void Update ()
	{

		// Projects the cube through the main camera into screen space, then back into world space
		// through the UI camera; score needs an entry for every cube index.
		Vector2 screenPos = Camera.main.WorldToScreenPoint(gameManager.GetComponent<GameManager>().cubeList[gameManager.GetComponent<GameManager>().cubeNumber].transform.position);
		transform.position = UIcam.camera.ScreenToWorldPoint(screenPos);
		transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y+100,transform.localPosition.z);
		infoPopupScore.GetComponent<UILabel>().text= gameManager.GetComponent<GameManager>().score[gameManager.GetComponent<GameManager>().cubeNumber].ToString();
	}
	
	public void AnimatePlayButton()
	{
		playButton.transform.localScale = new Vector3(0.12f,0.08f,0);

		// EaseOutBack overshoots a little before settling at the target scale.
		HOTween.To(playButton.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(0.10f,0.108f,0)).Ease(EaseType.EaseOutBack));
		blackBG.SetActive (true);
		blackBG.GetComponent<UISprite> ().alpha = 0;
		// The fade to opaque starts after 0.2s and ends at 0.5s, together with the scale pop, and
		// then PlayLevel runs.
		HOTween.To(blackBG.GetComponent<UISprite>(), 0.3f, new TweenParms().Prop("alpha",1).OnComplete(PlayLevel).Delay(0.2f));

	}
	
	public void PlayLevel()
	{
	}
}
