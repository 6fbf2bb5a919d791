// Stand-in for NGUI: UIDragCamera, which would pass drags on its object to a draggable camera; here it only holds its on/off state.
using UnityEngine;

public class UIDragCamera : MonoBehaviour
{
}
