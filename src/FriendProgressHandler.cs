/*
 * Runs as one persistent Unity object that passes friend progress and score changes from the SDK
 * friend store into a FriendProgressController. It also forwards the player's own level unlocks,
 * scores and play counts to the SDK player progress store. Initialize subscribes to the store's
 * change events and creates Controller from the store's current lists. It must run before those
 * events fire, because both handlers dereference Controller. TestGiftData and IdleFriend are plain
 * data holders.
 */
using System;
using UnityEngine;
using JsonFx.Json;

public class TestGiftData
{
	[System.Xml.Serialization.XmlAttribute]
	public string GiftType;
	
	[System.Xml.Serialization.XmlAttribute]
	public int? LevelId;
	
	[System.Xml.Serialization.XmlAttribute]
	public int Quantity;
}

public class IdleFriend
{
	public IdleFriend()
	{
	}
	public string SocialId;
	public int IdleDays;
	public int LevelId;
}

public class FriendProgressHandler : MonoBehaviour 
{
	/// <summary>
	/// Set by Awake, so it always points at the most recently awakened instance, whether it came
	/// from a scene or from GetInstance.
	/// </summary>
	private static FriendProgressHandler instance;
	public float timeOutLimit = 20.0f;
	public FriendProgressController Controller;
	
	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	void Update () 
	{
		
	}
	
	public static FriendProgressHandler GetInstance()
	{
		if(instance == null)
		{
			// AddComponent runs Awake at once, which also assigns instance and marks the object to
			// survive scene loads.
			GameObject go = new GameObject("FriendProgressHandler");
			instance = go.AddComponent<FriendProgressHandler>();
		}
		
		return instance;
	}

	public void Initialize()
	{
		PPLSDK.FriendStore.FriendLevelProgressChanged += new Action(friendProgressChangedCallback);
		PPLSDK.FriendStore.FriendLevelScoreChanged += new Action(friendScoreChangedCallback);
		
		Controller = new FriendProgressController(PPLSDK.FriendStore.GetFriendProgressList(), PPLSDK.FriendStore.GetFriendScoreList());
	}
	
	public void LevelUnlockCallback(int levelId)
	{
		PPLSDK.PlayerProgressStore.UnlockLevel(levelId);
	}
	
	public void SetScoreCallback(int levelId, int score)
	{
		PPLSDK.PlayerProgressStore.SetLevelScore(levelId, score);
	}
	
	private void friendProgressChangedCallback()
	{	
		// The new progress list must be stored before the idle-friend dictionary is rebuilt,
		// because the rebuild works from the current list.
		Controller.SetFriendProgressList(PPLSDK.FriendStore.GetFriendProgressList());
		Controller.GenerateIdleFriendDict();
	}
	
	private void friendScoreChangedCallback()
	{	
		Controller.SetFriendScoreList(PPLSDK.FriendStore.GetFriendScoreList());
	}
	
	private void IncreasePlayCountCallback(int levelId)
	{	
		PPLSDK.PlayerProgressStore.IncreasePlayCount(levelId);
	}
}
