// Stand-in for the Unity engine: GUIStyleState, the look of a GUIStyle in one state.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }
}
