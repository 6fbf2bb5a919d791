/*
 * Button handlers that share fixed text through AndroidNativeBridge or load the GameAchievements
 * scene.
 */
using UnityEngine;

public class AndroidTestUI : MonoBehaviour {

    public void OnShareButtonClicked()
    {
        AndroidNativeBridge.ShareText("Bubble Cubes", "Share the love for bubble cubez!");
    }

    public void OnReturnClicked()
    {
        Application.LoadLevel("GameAchievements");
    }
}
