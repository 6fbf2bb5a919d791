// Stand-in for the Unity engine: AndroidJavaObject. There is no Java device here: every call does
// nothing and answers a default (an empty string, zero, false, or another stand-in object).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) => DefaultAnswer<ReturnType>(methodName);

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => DefaultAnswer<ReturnType>(methodName);

        public FieldType GetStatic<FieldType>(string fieldName) => DefaultAnswer<FieldType>(fieldName);

        public void Dispose()
        {
        }

        private T DefaultAnswer<T>(string member)
        {
            if (typeof(T) == typeof(string)) return (T)(object)string.Empty;
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(className + "." + member);
            return default(T);
        }

        public override string ToString() => className;
    }
}
