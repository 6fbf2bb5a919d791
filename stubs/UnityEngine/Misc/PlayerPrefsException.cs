// Stand-in for the Unity engine: PlayerPrefsException, thrown when the preferences cannot be saved.
using System;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error)
        {
        }
    }
}
