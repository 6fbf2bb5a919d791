using UnityEngine;

namespace VirtualPlayer
{
    /// <summary>
    /// Marks a field that is shown read-only in the inspector: a statistic the virtual player fills in.
    /// </summary>
    public class InformationAttribute : PropertyAttribute
    {
    }
}
