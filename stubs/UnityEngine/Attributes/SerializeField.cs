// Stand-in for the Unity engine: [SerializeField] marks a private field that a scene or prefab fills.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
