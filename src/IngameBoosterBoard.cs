using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Represents a list of IngameBoardItems.
/// </summary>
public class IngameBoosterBoard : MonoBehaviour
{
    [SerializeField]
    private List<IngameBoardItem> boardItems;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start ()
    {
    }

    void OnDestroy()
    {
        boardItems.Clear();
        boardItems = null;
    }
}
