// Stand-in for the Unity engine: AndroidJavaClass, a Java class on the device stand-in (see AndroidJavaObject).
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
