using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Keeps the player's social friends, invitable friends, and the friends' level progress and scores.
/// What was loaded last is cached in local storage and read back at once; the friend lists then come
/// from the social helper and the progress and scores from the backend. The score list is kept in
/// level order with one entry per level, so that entry i is level i + 1.
/// </summary>
public class FriendStore : IFriendStore
{
    private const string FRIEND_LIST_FILE = "friendList";
    private const string INVITABLE_LIST_FILE = "invitableFriendList";
    private const string PROGRESS_LIST_FILE = "friendProgressList";
    private const string SCORE_LIST_FILE = "friendScoreList";

    public event Action FriendLevelProgressChanged;
    public event Action FriendLevelScoreChanged;

    private ILocalStorage localStorage;
    private IBackendHandler backendHandler;
    private Action<bool> onInitCallback;

    private FriendDataList friendList;
    private InvitableFriendList invitableFriendList;
    private FriendProgressList friendProgressList;
    private FriendScoreList friendScoreList;

    public FriendStore(ILocalStorage localStorage, IBackendHandler backendHandler, Action<bool> onInitCallback)
    {
        this.localStorage = localStorage;
        this.backendHandler = backendHandler;
        this.onInitCallback = onInitCallback;

        friendList = Load<FriendDataList>(FRIEND_LIST_FILE);
        invitableFriendList = Load<InvitableFriendList>(INVITABLE_LIST_FILE);
        friendProgressList = Load<FriendProgressList>(PROGRESS_LIST_FILE);
        friendScoreList = Load<FriendScoreList>(SCORE_LIST_FILE);

        ISocialHelper socialHelper = PPLSDK.SocialHelper;
        if (socialHelper == null)
        {
            CompleteInit(false);
            return;
        }

        socialHelper.GetFriends(OnFriendsLoaded);
        socialHelper.GetInviatableFriends(OnInvitableFriendsLoaded);
    }

    public FriendData GetFriendDataBySocialId(string socialId)
    {
        return friendList.Find(friend => friend.SocialId == socialId);
    }

    public FriendDataList GetFriendList()
    {
        return friendList;
    }

    public InvitableFriendList GetInvitableFriendList()
    {
        return invitableFriendList;
    }

    public FriendProgressList GetFriendProgressList()
    {
        return friendProgressList;
    }

    public FriendScoreList GetFriendScoreList()
    {
        return friendScoreList;
    }

    public void LoadFriendProgressFromServer()
    {
        if (backendHandler == null)
        {
            return;
        }

        backendHandler.MakeBackendRequest(BackendURL.FriendProgress, result =>
        {
            FriendProgressList loaded = Parse<FriendProgressList>(result);
            if (loaded == null)
            {
                return;
            }

            loaded.Sort((a, b) => a.LevelId.CompareTo(b.LevelId));
            friendProgressList = loaded;
            Save(friendProgressList, PROGRESS_LIST_FILE);

            if (FriendLevelProgressChanged != null)
            {
                FriendLevelProgressChanged();
            }
        });
    }

    public void LoadFriendScoreFromServer()
    {
        if (backendHandler == null)
        {
            return;
        }

        backendHandler.MakeBackendRequest(BackendURL.FriendScore, result =>
        {
            FriendScoreList loaded = Parse<FriendScoreList>(result);
            if (loaded == null)
            {
                return;
            }

            friendScoreList = ByLevel(loaded);
            Save(friendScoreList, SCORE_LIST_FILE);

            if (FriendLevelScoreChanged != null)
            {
                FriendLevelScoreChanged();
            }
        });
    }

    private void OnFriendsLoaded(bool success, FriendDataList friends)
    {
        if (success && friends != null)
        {
            friendList = friends;
            Save(friendList, FRIEND_LIST_FILE);
            LoadFriendProgressFromServer();
            LoadFriendScoreFromServer();
        }

        CompleteInit(success);
    }

    private void OnInvitableFriendsLoaded(bool success, InvitableFriendList invitables)
    {
        if (success && invitables != null)
        {
            invitableFriendList = invitables;
            Save(invitableFriendList, INVITABLE_LIST_FILE);
        }
    }

    private void CompleteInit(bool success)
    {
        if (onInitCallback != null)
        {
            Action<bool> callback = onInitCallback;
            onInitCallback = null;
            callback(success);
        }
    }

    // One entry per level from level 1 to the highest level with scores; levels without scores get
    // an empty entry.
    private static FriendScoreList ByLevel(FriendScoreList scores)
    {
        FriendScoreList byLevel = new FriendScoreList();
        for (int i = 0; i < scores.Count; i++)
        {
            FriendScoreLevel level = scores[i];
            if (level == null || level.LevelId < 1)
            {
                continue;
            }

            while (byLevel.Count < level.LevelId)
            {
                byLevel.Add(new FriendScoreLevel(byLevel.Count + 1, new List<FriendScore>()));
            }

            List<FriendScore> levelScores = level.FriendScoreList ?? new List<FriendScore>();
            levelScores.Sort((a, b) => b.Score.CompareTo(a.Score));
            byLevel[level.LevelId - 1] = new FriendScoreLevel(level.LevelId, levelScores);
        }
        return byLevel;
    }

    private T Load<T>(string file) where T : IUserData, new()
    {
        if (localStorage == null)
        {
            return new T();
        }
        return localStorage.LoadUserData<T>(file, true);
    }

    private void Save(object data, string file)
    {
        if (localStorage != null)
        {
            localStorage.SaveUserData(data, file);
        }
    }

    private static T Parse<T>(BackendResult result) where T : class
    {
        if (!result.Success)
        {
            return null;
        }

        try
        {
            return JsonReader.Deserialize<T>(result.Body);
        }
        catch (Exception e)
        {
            Debug.LogWarning("FriendStore | reply could not be read: " + e.Message);
            return null;
        }
    }
}
