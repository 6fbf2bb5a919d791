/*
 * Holds the selected cube index, the scores and the cube list that the map scripts share.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	
	public int cubeNumber;
	public int[] score;
	public GameObject[] cubeList;
	
	public enum Menus {
		map,
		options,
	}
	
	public Menus menuState;
	
	// Use this for initialization
	void Start () {
		// The selection starts at the last cube.
		cubeNumber = cubeList.Length-1;
		menuState = Menus.map;
		int musicBool = PlayerPrefs.GetInt("MusicBool",1);
		int sfxBool = PlayerPrefs.GetInt("SfxcBool",1);
	}
}
