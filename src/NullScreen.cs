/*
 * View subclass adding no members, so it behaves exactly as View does.
 */
using UnityEngine;

public class NullScreen : View
{		
}
