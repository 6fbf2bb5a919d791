/*
 * Gives a list of mystery box data its own named type.
 */
using UnityEngine;
using System.Collections.Generic;


public class DCMysteryBoxList
:  List<DCMysteryBoxData>
{
}
