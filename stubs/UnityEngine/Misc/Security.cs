// Stand-in for the Unity engine: Security. Loading a signed assembly from bytes is not done here: the
// answer is always null (nothing loaded).
using System.Reflection;

namespace UnityEngine
{
    public sealed class Security
    {
        public static Assembly LoadAndVerifyAssembly(byte[] assemblyData, string authorizationKey) => null;
    }
}
