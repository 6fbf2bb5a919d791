/*
 * Thin wrapper over Unity's Social API: each method forwards to Social and passes the boolean
 * result to an optional callback, which may be null. The methods are virtual, so a subclass can
 * replace any of them.
 */
using UnityEngine;

public class SocialAPIHelper{

    public delegate void OnCompleteDelegate(bool success);

    public SocialAPIHelper ()
    {
    }

    public virtual void SignIn(OnCompleteDelegate onComplete)
    {
        Social.localUser.Authenticate((bool success) => {

            if(onComplete != null)
            {
                onComplete(success);
            }
        });
    }

    public virtual void RevealAchievement(string id, OnCompleteDelegate onComplete)
    {
        // Reporting 0% progress reveals the achievement without completing it; UnlockAchievement
        // reports 100%.
        Social.ReportProgress(id, 0f, (bool success) =>
        { 
            if (onComplete != null)
            {
                onComplete(success);
            }
        });
    }

    public virtual void UnlockAchievement(string id, OnCompleteDelegate onComplete)
    {
        Social.ReportProgress(id, 100f, (bool success) =>
        { 
            if(onComplete != null)
            {
                onComplete(success);
            }
        });
    }

    public virtual void PostScore(string leaderboardId, int score, OnCompleteDelegate onComplete)
    {
        // The score is widened to long, as Social.ReportScore takes one.
        Social.ReportScore ((long)score, leaderboardId, (bool success) =>
        {
            if(onComplete != null)
            {
                onComplete(success);
            }
        });
    }

    public virtual void ShowAchievementUI()
    {
        Social.ShowAchievementsUI ();
    }

    public virtual void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI ();
    }

}
