/*
 * Turns its GameObject off on Awake unless this is a development build.
 */
using UnityEngine;

public class DeactivateSelfIfNotDevelopmentBuild : MonoBehaviour {
    void Awake () {
        if (!Debug.isDebugBuild) {
            this.gameObject.SetActive(false);
        }
	}
}
