// Stand-in for NGUI: UICenterOnChild, which would scroll its view to centre the nearest child; here it only holds its on/off state.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
}
