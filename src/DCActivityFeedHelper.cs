/*
 * Posts social activity-feed stories for game events through PPLSDK. A lazily created single
 * instance exposes one method per event. Each posting method returns early with a log message when
 * the player is not logged in. Otherwise it builds a story URL from the host name, a story path
 * and query parameters, and sends it under an action name, keyed by an object name. Player and
 * friend names are URL-escaped before they go into the query string.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCActivityFeedHelper {
    static private DCActivityFeedHelper SINGLE_INSTANCE = null;

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <returns>
    /// The instance.
    /// </returns>
    public static DCActivityFeedHelper GetInstance () {
        // The instance is created on first request and reused afterward; it holds no instance
        // state of its own.
        if (SINGLE_INSTANCE == null) {
            SINGLE_INSTANCE = new DCActivityFeedHelper();
        }
        return SINGLE_INSTANCE;
    }
    static private string baseUrl
    {
        // Read on each access, so a change to PPLSDK.HostName affects the next post.
        get { return PPLSDK.HostName + "/open_graph/stories/bubblecubes/"; }
    }
    public void ShareHeart()
    {
        if (!PPLSDK.IsLoggedIn) {Debug.Log("DCActivityFeedHelper: You are not logged in!");return;}

        string playerName = PPLSDK.SocialName;
        string actionName = "bubblecubes:share";
        Dictionary<string, string> variables =
            new Dictionary<string, string>();
        // The dictionary key names the story object for the action and the value is its URL; a
        // name with a space, for example, is sent as PlayerName=A%20B.
        variables.Add("heart", baseUrl + "share_a_heart" + "?" +
                                        "PlayerName=" + System.Uri.EscapeDataString(playerName));

        PPLSDK.SocialHelper.PostActivityFeed(
                                        actionName,
                                        variables);
    }
    

    public void GachaObtained()
    {
        if (!PPLSDK.IsLoggedIn) { Debug.Log("DCActivityFeedHelper: You are not logged in!"); return; }

        string playerName = PPLSDK.SocialName;
        string actionName = "bubblecubes:obtained";
        Dictionary<string, string> variables =
            new Dictionary<string, string>();
        // Same URL shape as ShareHeart, with the obtain_new_pet story path under the new_pet key.
        variables.Add("new_pet", baseUrl + "obtain_new_pet" + "?" +
                                        "PlayerName=" + System.Uri.EscapeDataString(playerName));

        PPLSDK.SocialHelper.PostActivityFeed(
                                        actionName,
                                        variables);
    }

    public void FeaturedGachaObtained()
    {
    }


    public void LevelCompleted(int levelNumber, int starsCount)
    {
        if (!PPLSDK.IsLoggedIn) { Debug.Log("DCActivityFeedHelper: You are not logged in!"); return; }

        string playerName = PPLSDK.SocialName;
        string actionName = "bubblecubes:complete";
        Dictionary<string, string> variables =
            new Dictionary<string, string>();
        // The two integers are appended without escaping because their digits are URL-safe; level
        // 12 with 3 stars ends "...&LevelNumber=12&StarNumbers=3".
        variables.Add("level", baseUrl +
                                        "level_complete" + "?" +
                                        "PlayerName=" + System.Uri.EscapeDataString(playerName) +
                                        "&LevelNumber=" + levelNumber +
                                        "&StarNumbers=" + starsCount);

        PPLSDK.SocialHelper.PostActivityFeed(
                                        actionName,
                                        variables);
    }


    public void GachaLevelUp()
    {
        if (!PPLSDK.IsLoggedIn) { Debug.Log("DCActivityFeedHelper: You are not logged in!"); return; }

        string playerName = PPLSDK.SocialName;
        string actionName = "bubblecubes:upgrade";
        Dictionary<string, string> variables =
            new Dictionary<string, string>();
        // Uses the pet key and the level_up_gacha story path.
        variables.Add("pet", baseUrl +
                                        "level_up_gacha" + "?" +
                                        "PlayerName=" + System.Uri.EscapeDataString(playerName));

        PPLSDK.SocialHelper.PostActivityFeed(
                                        actionName,
                                        variables);
    }

    public void GachaFirstTimeUse()
    {
        // Send only once per user
        if (!PPLSDK.IsLoggedIn) { Debug.Log("DCActivityFeedHelper: You are not logged in!"); return; }

        // Posting depends on SetStringIfNotExist returning true for the FEED_GachaFirstTimeUse
        // key; a false result skips the post entirely.
        if(PersistentStorage.SetStringIfNotExist("FEED_GachaFirstTimeUse",""))
        {
            string playerName = PPLSDK.SocialName;
            string actionName = "bubblecubes:worked_with";
            Dictionary<string, string> variables =
                new Dictionary<string, string>();
            variables.Add("new_pet", baseUrl +
                                            "use_gacha_for_the_1st_time" + "?" +
                                            "PlayerName=" + System.Uri.EscapeDataString(playerName));

            PPLSDK.SocialHelper.PostActivityFeed(
                                            actionName,
                                            variables);
        }
    }

    public void UnlockWorld()
    {
        if (!PPLSDK.IsLoggedIn) { Debug.Log("DCActivityFeedHelper: You are not logged in!"); return; }
        string playerName = PPLSDK.SocialName;
        string actionName = "bubblecubes:unlock";
        Dictionary<string, string> variables =
            new Dictionary<string, string>();
        // Posts under the new_world key with the unlock_world story path.
        variables.Add("new_world", baseUrl +
                                        "unlock_world" + "?" +
                                        "PlayerName=" + System.Uri.EscapeDataString(playerName));

        PPLSDK.SocialHelper.PostActivityFeed(
                                        actionName,
                                        variables);
    }

    public void JoinParty()
    {
    }

    public void GotAheadOf(FriendData friendData, int level)
    {
    }
    public void Surpass(FriendData friendData, int level)
    {
        if (!PPLSDK.IsLoggedIn) { Debug.Log("DCActivityFeedHelper: You are not logged in!"); return; }

        string playerName = PPLSDK.SocialName;
        string friendName = friendData.Name;
        // The level is turned into text by concatenating it with an empty string.
        string levelstring = level + string.Empty;
        string userID = friendData.SocialId;

        string actionName = "bubblecubes:get_ahead_of";
        Dictionary<string, string> variables =
            new Dictionary<string, string>();
        // This story's query uses lower-case parameter names and adds the friend's name, the level
        // and the friend's SocialId; the SocialId is appended unescaped, while both names are
        // escaped.
        variables.Add("profile", baseUrl +
                                        "surpass_a_profile" + "?" +
                                        "playerName=" + System.Uri.EscapeDataString(playerName) + "&" +
                                        "friendName=" + System.Uri.EscapeDataString(friendName) + "&" +
                                        "levelNo=" + levelstring + "&" +
                                        "friendFbId=" + userID);

        PPLSDK.SocialHelper.PostActivityFeed(
                                        actionName,
                                        variables);
    }

}
