// Stand-in for the Unity engine: UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform. No Game Center
// here: resetting achievements answers false.
using System;

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        public static void ResetAllAchievements(Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}
