// Stand-in for HOTween (Holoville.HOTween.Plugins): tweens a Vector3 along a curved path through the given points.
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
    public class PlugVector3Path
    {
        internal readonly Vector3[] path;
        internal readonly PathType pathType;

        public PlugVector3Path(Vector3[] p_path, PathType p_type)
        {
            path = p_path ?? new Vector3[0];
            pathType = p_type;
        }
    }
}
