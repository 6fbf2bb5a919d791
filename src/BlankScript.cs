/*
 * Waits two seconds after the object starts and then switches to the SimpleAdventureMap scene.
 */
using UnityEngine;

public class BlankScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
		// ExitScene is called by name, so renaming that method breaks the delayed call.
		Invoke("ExitScene", 2.0F);	
	}

    void ExitScene()
    {
        SceneTransitionManager.ChangeScene("SimpleAdventureMap");
    }
}
