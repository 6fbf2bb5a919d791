// Stand-in for the Unity engine: MaterialPropertyBlock, per-renderer shader values.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public void SetFloat(int nameID, float value) { values[nameID] = value; }
        public void Clear() { values.Clear(); }
    }
}
