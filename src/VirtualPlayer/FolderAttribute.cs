using UnityEngine;

namespace VirtualPlayer
{
    /// <summary>
    /// Marks a field that is edited in the inspector as a folder path.
    /// </summary>
    public class FolderAttribute : PropertyAttribute
    {
    }
}
