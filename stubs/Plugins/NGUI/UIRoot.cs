// Stand-in for NGUI: UIRoot, the top object of an NGUI hierarchy (screens are parented under it).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
