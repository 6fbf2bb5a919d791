// Stand-in for Unity Test Tools' IntegrationTest: assertions and failures are logged.
using System;
using UnityEngine;

public static class IntegrationTest
{
    public static void Fail(GameObject go, string reason)
    {
        Debug.LogError("[IntegrationTest stand-in] failed: " + (go != null ? go.name : "") + " " + reason);
    }

    public static void Assert(bool condition)
    {
        if (!condition)
            Debug.LogError("[IntegrationTest stand-in] assertion failed");
    }

    public static void Assert(GameObject go, bool condition, string message)
    {
        if (!condition)
            Fail(go, message);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TimeoutAttribute : Attribute
    {
        public TimeoutAttribute(float seconds)
        {
            Timeout = seconds;
        }

        public float Timeout { get; private set; }
    }
}
