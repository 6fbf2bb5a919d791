// Stand-in for Google Play Games for Unity (GooglePlayGames): the platform object. It never authenticates, so no achievement is ever fetched.
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            if (DebugLogEnabled)
                Debug.Log("[Google Play Games stand-in] activated (never authenticates)");
            return Instance;
        }

        public bool IsAuthenticated()
        {
            return false;
        }

        /// <summary>Not signed in: no achievement is known, always null.</summary>
        public Achievement GetAchievement(string achievementId)
        {
            return null;
        }
    }
}
