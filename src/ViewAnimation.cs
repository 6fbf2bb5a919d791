/*
 * Unity component whose empty Start and Update make attaching it change nothing.
 */
using UnityEngine;

public class ViewAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
