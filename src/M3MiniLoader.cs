/*
 * Rescales the loader each frame to the main camera's orthographic size over five, when a main
 * camera exists.
 */
using UnityEngine;

public class M3MiniLoader : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	    
		if (Camera.main != null) {
			if (transform.localScale.x != Camera.main.orthographicSize / 5f) {
				transform.localScale = new Vector3 (Camera.main.orthographicSize / 5f, Camera.main.orthographicSize / 5f, 1);
			}
		}		
	}
}
