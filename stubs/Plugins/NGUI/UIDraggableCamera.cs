// Stand-in for NGUI: UIDraggableCamera, a camera moved by drags; here it only holds its drag scale.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	/// <summary>How much a drag moves the camera on each axis.</summary>
	public Vector2 scale = Vector2.one;
}
