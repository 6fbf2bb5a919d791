// Stand-in for the Unity engine: Matrix4x4 (the GUI matrix).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

        // Translation, rotation and scale in one matrix.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 right = q * new Vector3(s.x, 0f, 0f);
            Vector3 up = q * new Vector3(0f, s.y, 0f);
            Vector3 fwd = q * new Vector3(0f, 0f, s.z);
            return new Matrix4x4
            {
                m00 = right.x, m01 = up.x, m02 = fwd.x, m03 = pos.x,
                m10 = right.y, m11 = up.y, m12 = fwd.y, m13 = pos.y,
                m20 = right.z, m21 = up.z, m22 = fwd.z, m23 = pos.z,
                m33 = 1f,
            };
        }

    }
}
