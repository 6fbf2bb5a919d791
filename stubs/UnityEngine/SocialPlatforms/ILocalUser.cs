// Stand-in for the Unity engine: UnityEngine.SocialPlatforms.ILocalUser, the signed-in player.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}
