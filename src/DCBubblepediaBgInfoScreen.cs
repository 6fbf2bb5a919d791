/*
 * Shows a panel with a pub's name and info text by activating its view object, and hides the panel
 * by deactivating it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DCBubblepediaBgInfoScreen : MonoBehaviour {
	[SerializeField] GameObject viewGameObject;
	[SerializeField] Text textPubName;
	[SerializeField] Text textPubInfo;
	public void Show(string pubName, string pubInfo){
		viewGameObject.SetActive(true);
		textPubName.text = pubName;
		textPubInfo.text = pubInfo;
	}
	public void Hide(){
		viewGameObject.SetActive(false);
	}
}
