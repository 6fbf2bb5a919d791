using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on the root of a chapter map and lists the structures and mystery boxes of that chapter.
/// When the lists are not filled in, they are gathered from the map's children.
/// </summary>
public class DCMapStructuresLister : MonoBehaviour
{
    [SerializeField]
    List<DCStructure> structuresList = new List<DCStructure>();

    [SerializeField]
    List<DCMapMysteryBox> mysteryBoxList = new List<DCMapMysteryBox>();

    public List<DCStructure> StructuresList
    {
        get
        {
            if (structuresList == null || structuresList.Count == 0)
            {
                structuresList = new List<DCStructure>(GetComponentsInChildren<DCStructure>(true));
            }
            return structuresList;
        }
    }

    public int BoxCount
    {
        get
        {
            return MysteryBoxes.Count;
        }
    }

    public DCMapMysteryBox GetMysteryBox(int index)
    {
        if (index < 0 || index >= MysteryBoxes.Count)
        {
            return null;
        }
        return MysteryBoxes[index];
    }

    List<DCMapMysteryBox> MysteryBoxes
    {
        get
        {
            if (mysteryBoxList == null || mysteryBoxList.Count == 0)
            {
                mysteryBoxList = new List<DCMapMysteryBox>(GetComponentsInChildren<DCMapMysteryBox>(true));
            }
            return mysteryBoxList;
        }
    }
}
