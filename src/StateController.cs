using UnityEngine;

// state handling class per layer.
public class StateController : MonoBehaviour
{

}
