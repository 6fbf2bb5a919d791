// Stand-in for the Unity engine: Font, a typeface asset (blank here).
namespace UnityEngine
{
    public sealed class Font : Object
    {
    }
}
