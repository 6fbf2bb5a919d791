/*
 * Singleton MonoBehaviour that owns the in-memory achievement table and the Google Play Games
 * sign-in. Awake activates the platform and runs a chain of steps. The chain first creates local
 * entries from stored descriptions, then fetches online progress if the user is signed in or
 * offline progress otherwise, and finally broadcasts the list to registered receivers. Report,
 * increment and reset methods change entries in that table. SynchronizeAchievementData writes the
 * table to local storage and, when the user is authenticated, to the server; it runs on pause and
 * after every increment.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using System.Linq;

public class IxrarexGameCenter : MonoBehaviour {

	//achievement
	private ConcreteAchievementDescription[] achievementDescList;
	/// <summary>
	/// Null until LoadAchievementData runs; only SynchronizeAchievementData and GetAchievementList
	/// check for that.
	/// </summary>
	private Dictionary<string, LocalAchievement> localAchievementTable;
	private List<GameCenterActionReceiver> actionReceiverList = new List<GameCenterActionReceiver>();
	private List<LoadAchievementReceiver> achievementReceiverList = new List<LoadAchievementReceiver>();
	private Action<bool> progressFinalCallback;

	//singleton
	private static IxrarexGameCenter sharedInstance = null;
	public static IxrarexGameCenter Instance{
		get{return sharedInstance;}
	}

	void Awake(){
		// Must be set before Initialize, which reaches the table through sharedInstance.
		sharedInstance=this;
		Initialize();
    }

	public static void Initialize(){
		PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
		Debug.LogWarning("Using Android Google Play Services Platform.");
		Debug.Log("<color=cyan> Ixrarex Game Center initialized. </color>");
		sharedInstance.LoadAchievementData();
	}

	void OnApplicationPause(bool paused){
		if (paused) {
			SynchronizeAchievementData();
		}
	}

	void OnDestroy(){
        // Nulling the field makes Instance return null, which AchievementInGameReporter checks
        // before pushing tallies.
        sharedInstance.ClearReceiverList();
		sharedInstance = null;
	}

	public void RegisterActionReceiver(GameCenterActionReceiver actionReceiver){
		actionReceiverList.Add(actionReceiver);
	}
	public void RemoveActionReceiver(GameCenterActionReceiver actionReceiver){
		actionReceiverList.Remove(actionReceiver);
	}

	public void RegisterAchievementReceiver (LoadAchievementReceiver receiver){
		achievementReceiverList.Add(receiver);
	}
	public void RemoveAchievementReceiver(LoadAchievementReceiver receiver){
		achievementReceiverList.Remove(receiver);
	}

    public void ClearReceiverList()
    {
        actionReceiverList.Clear();
        achievementReceiverList.Clear();
    }

	#region Game Center Method

	public void Authenticate(){
		if (!Social.localUser.authenticated) {
			Debug.Log("Authenticating game center");
			// The result arrives in OnAuthenticateAction, which forwards it to every action
			// receiver whether or not sign-in succeeded.
			Social.localUser.Authenticate(OnAuthenticateAction);
		}
		else {
			Debug.Log("User " + Social.localUser.userName + " is already authenticated.");
		}
	}

    public bool IsAuthenticated()
    {
        return Social.localUser.authenticated;
    }

	private void OnAuthenticateAction(bool success){
		if (success) {
			Debug.Log("Authenticated successfully.");
			string userInfo = "Username: " + Social.localUser.userName + 
				"\nUser ID: " + Social.localUser.id + 
					"\nIsUnderage: " + Social.localUser.underage;
			Debug.Log("User info: " + userInfo);
		} else {
			Debug.LogError("An error has occured during game center authentication.");
		}

		for (int i = 0; i < actionReceiverList.Count; i++) {
			actionReceiverList[i].OnAuthenticateAction(success, Social.localUser);
		}
	}

	public void ShowNativeAchievementsUI(){
		 Social.ShowAchievementsUI();
	}
    
    #endregion

	#region Achievement Method

    public void LoadAchievementData()
    {
		// A new dictionary replaces the old one, so each call starts the chain from an empty table
		// that all steps share.
		localAchievementTable = new Dictionary<string, LocalAchievement> ();
		achievementDescList = AchievementDataSaver.ReadAchievementData ().ToArray ();

		//initialize
		InitializeLocalAchievementProcess initializeProcess = 
			new InitializeLocalAchievementProcess (achievementDescList, localAchievementTable);
		LocalAchievementFetchProcess localFetchProcess = new LocalAchievementFetchProcess (localAchievementTable);
		FetchOnlineAchievementProcess retrieveOnlineProcess = 
			new FetchOnlineAchievementProcess (localAchievementTable);

		//broadcast to all achievement access user
		BroadcastToReceiverProcess broadcastRequestProcess = 
			new BroadcastToReceiverProcess (achievementReceiverList);

		// Sign-in is checked only here, so a user who signs in later keeps the offline-loaded data
		// until this method runs again.
		if (Social.localUser.authenticated) {
			initializeProcess.SetNextProcess (retrieveOnlineProcess);
			retrieveOnlineProcess.SetNextProcess (broadcastRequestProcess);
		}
		else{
			initializeProcess.SetNextProcess (localFetchProcess);
			localFetchProcess.SetNextProcess (broadcastRequestProcess);
		}

		//start the process
		initializeProcess.ProcessRequest ();
    }

    public void SynchronizeAchievementData()
    {
		if (localAchievementTable == null) {
			return;
		}

		//sync to local
		OfflineAchievementSaver.SaveAchievementsToLocal (localAchievementTable);

		//sync to cloud
		if (Social.localUser.authenticated) {
			foreach (LocalAchievement achievement in localAchievementTable.Values) {
				achievement.SynchronizeProgressToServer();
			}
		} else {
			Debug.LogWarning("Unable to synchronize data. Local user is not yet authenticated. Have you called Authenticate()?");
		}
    }

    public LocalAchievement[] GetAchievementList()
    {
		if (localAchievementTable == null) {
			Debug.LogError("No achievements are found. Have you called LoadAchievementData()?");
			return null;
		}
		// Returns a new array on each call; changing the array leaves the table alone, but its
		// entries are the same objects.
		return localAchievementTable.Values.ToArray ();
    }

    public LocalAchievement FindAchievementByLocalId(string localID)
    {
		if (IsLocalAchievementExisting (localID)) {
			return localAchievementTable[localID];
		}
		Debug.LogError("Local achievement " + localID + " was not found.");
		return null;
    }

    public void ResetAchievement(string localID)
    {
		if (IsLocalAchievementExisting (localID)) {
			localAchievementTable[localID].ResetProgress();
			return;
		}
		Debug.LogError("Local achievement " + localID + " was not found.");
    }

    public void ResetAllAchievementsLocally()
    {
		// Clears only in-memory progress and the local save; server progress is not touched by
		// this method.
		foreach (LocalAchievement achievement in localAchievementTable.Values) {
			achievement.ResetProgress();
		}
        
		OfflineAchievementSaver.RemoveLocalAchievements ();
    }

    public void ResetAllAchievements(Action<bool> callback)
    {
        ResetAllAchievementsLocally();
        GameCenterPlatform.ResetAllAchievements(callback);
    }

    public void RefreshClaimedAchievements()
    {
		OfflineAchievementSaver.CheckClaimedRewards (localAchievementTable);
    }

	public bool IsLocalAchievementExisting(string localID){
		return localAchievementTable.ContainsKey (localID);
	}

	public void ReportPercentCompleted(string localID, double progress, Action<bool> callback = null)
	{
		// A missing id is reported only through callback(false); with no callback it has no
		// effect.
		if (IsLocalAchievementExisting (localID)) {
			localAchievementTable [localID].UpdateProgress (progress);
			if (callback != null){
				callback( true );
			}
		}
		else if (callback != null){
			callback( false ); // fail
		}
	}

	public void ReportProgress(string localID, int counter, Action<bool, LocalAchievement> callback = null)
	{
		// On failure the callback gets null, so a callback must check success before using the
		// entry.
		if (IsLocalAchievementExisting (localID)) {
			localAchievementTable [localID].UpdateProgress (counter);
			if (callback != null){
				callback( true, localAchievementTable[localID]);
			}
		}
		else if (callback != null){
			callback( false, null ); // fail
		}
	}

	public void IncrementProgress(string localID, int increment, Action<bool, LocalAchievement> callback = null)
	{

		if (IsLocalAchievementExisting (localID)) {
			localAchievementTable [localID].IncrementProgress (increment);
			if (callback != null){
				callback( true, localAchievementTable[localID] );
			}
		}
		else if (callback != null){
			callback( false, null ); // fail
		}

		// Saves after every call, even when the id was missing, so a burst of increments triggers
		// one save for each.
		SynchronizeAchievementData ();
	}

	public LocalAchievement[] GetCompletedAchievements(){
		List<LocalAchievement> completedList = new List<LocalAchievement> ();
		// Every entry appears in exactly one of the two lists: the completed one here or the
		// incomplete one below.
		foreach (KeyValuePair<string, LocalAchievement> entry in localAchievementTable) {
			LocalAchievement achievement = entry.Value;
			if (achievement.IsAchieved()){
				completedList.Add(achievement);
			}
		}
		
		return completedList.ToArray ();
	}

	public LocalAchievement[] GetIncompleteAchievements(){
		List<LocalAchievement> incompleteList = new List<LocalAchievement> ();
		foreach (KeyValuePair<string, LocalAchievement> entry in localAchievementTable) {
			LocalAchievement achievement = entry.Value;
			if (!achievement.IsAchieved()){
				incompleteList.Add(achievement);
			}
		}
		return incompleteList.ToArray ();
	}
    #endregion
}
