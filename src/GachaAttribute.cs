/*
 * Unity PropertyAttribute subclass with an empty constructor and no data.
 */
using UnityEngine;

public class GachaAttribute : PropertyAttribute {
	public GachaAttribute () {
	}

}
