// Stand-in for the Unity engine: the local player of the sign-in stand-in. It never authenticates.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public string userName => string.Empty;
        public string id => "0";
        public bool underage => false;
        public Texture2D image => null;
        public bool authenticated => false;

        public void Authenticate(Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}
