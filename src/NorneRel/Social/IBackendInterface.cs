/*
 * Declares the contracts for a social service: login and logout with success and failure events,
 * and profile data such as ID, name, token and picture that Init fills in while raising its own
 * events.
 */
using System;
using NorneRel.Social;

namespace NorneRel.Social
{
    public interface ISocialLogging
    {
        event System.Action LoginCompleted;
        event System.Action LoginFailed;

        bool IsLogin { get; }

        void Login();
        void Logout();
    }

    public interface ISocialData
    {
        event System.Action InitComplete;
        event System.Action InitFailed;

        string SocialID { get; }
        string SocialName { get; }
        string AccessToken { get; }

        UnityEngine.Texture2D ProfilePic { get; }

        void Init();
    }
}
