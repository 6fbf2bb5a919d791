/*
 * Serializable x, y, z triple with a centre-screen flag, turned into a Unity Vector3 on demand.
 */
using System;
using UnityEngine;
using JsonFx.Json;

[Serializable]
[JsonName("TutorialVector")]
public class TutorialVector
{
	public float x;
	public float y; 
	public float z;
	public bool centerScreen;

	[NonSerialized]
	private Vector3 vector;
	
	[NonSerialized]
	private bool hasVector;

	public TutorialVector() : this (0f, 0f, 0f) {
	}

	public TutorialVector(float _x, float _y, float _z) : this(_x, _y, _z, true) {}
	private TutorialVector(float _x = 0f, float _y = 0f, float _z = 0f, bool _base = true) {
		this.x = _x;
		this.y = _y;
		this.z = _z;
	}

	/// <summary>
	/// Builds the Vector3 on first read and caches it. Later changes to x, y or z are not
	/// reflected, because hasVector stays true.
	/// </summary>
	public Vector3 VectorValue
	{
		get 
		{
			if (!hasVector) {
				hasVector = true;
				vector = new Vector3(x, y, z);
			}
			
			return vector;
		}
	}
}
