// Stand-in for the Unity engine: GUILayoutOption, a size hint for an automatic-layout control.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;

        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }
}
