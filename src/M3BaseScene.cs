/*
 * Gives a scene root a camera plus overridable Init and AboutToDestroy hooks.
 */
using UnityEngine;

public class M3BaseScene : MonoBehaviour {
	
	public Camera MainCamera;

	public virtual void Init (string param = null) {
	}
	
	public virtual void AboutToDestroy () {
	}
}
