using UnityEngine;

namespace VirtualPlayer
{
    /// <summary>
    /// Marks a field that is edited in the inspector as the class name of a MoveFilter.
    /// </summary>
    public class FilterAttribute : PropertyAttribute
    {
    }
}
