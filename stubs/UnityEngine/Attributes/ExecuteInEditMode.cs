// Stand-in for the Unity engine: [ExecuteInEditMode] (play mode only here, so it changes nothing).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
