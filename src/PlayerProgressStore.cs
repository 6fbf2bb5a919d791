using UnityEngine;
using System;
using System.Linq;

using JsonFx.Json;

// provides a unified interface for accessing progress (setting / getting) data about any level,
// and synchronizes data through local storage as well as backend requests.
public class PlayerProgressStore : IPlayerProgressStore {
	private PlayerProgress playerProgress;
	private PlayerProgressQueue playerProgressQueue;
	
	private ILocalStorage persistentStore;
    private IBackendHandler backendHandler;
    private PlayerProgressSaver playerProgressSaver;
    private PlayerProgressLoader playerProgressLoader;
    private Action<bool> mergeCompleteDelegate;
	
    private bool firstFullSyncComplete = false;
    private bool syncInProgress = false;
	
	private bool useLocalData = true;
	public bool UseLocalData {
		get { return useLocalData; }
		set { useLocalData = value;	}
	}

	public int LastLevelUnlocked {
		get { return playerProgress.LastLevelUnlocked; }
		set { playerProgress.LastLevelUnlocked = value; }
	}

	public event Action PlayerProgressChanged;
	#region core methods
    // if backendHandler was passed as null, then the local data from persistentStore will be used, if it isn't null
    // if persistentStore was passed as null, then there will be no caching done
    // if syncImmediate is true, this will try synchronizing any pending data and update playerProgress from the 
    // backend server immediately (but not necessarily completed).
    public PlayerProgressStore(ILocalStorage persistentStore = null, IBackendHandler backendHandler = null,
						bool syncImmediate = true,
						bool saveLocally = true) {
		UseLocalData = saveLocally;
		this.persistentStore = persistentStore;
        this.backendHandler = backendHandler;

        playerProgress = new PlayerProgress();
        playerProgressQueue = new PlayerProgressQueue();
        
        if (this.backendHandler != null) {
            playerProgressSaver = new PlayerProgressSaver(this.backendHandler);
            playerProgressLoader = new PlayerProgressLoader(this.backendHandler);
        }
        
        if (syncImmediate) {
            startupStuff();
        }
        else {
        	loadFromPersistentStorage();
        }
    }

    public void MergePlayerProgress(ILocalStorage persistentStoreForPreviousPlayer, Action<bool> MergeCompleteDelegate = null) {
        this.mergeCompleteDelegate = MergeCompleteDelegate;
        
        // local data cache is active..
        if (UseLocalData) {
            var persistentProgress = persistentStoreForPreviousPlayer.LoadUserData<PlayerProgress>("playerProgress");
            var persistentProgressQueue = persistentStoreForPreviousPlayer.LoadUserData<PlayerProgressQueue>("playerProgressQueue");

            if (persistentProgress != null) {
                playerProgress.MergeWith(persistentProgress);
                
                // reset playerProgress in the meantime
                persistentProgress = new PlayerProgress();
                persistentProgress.GenerateDefaultData();
                persistentStoreForPreviousPlayer.SaveUserData(persistentProgress, "playerProgress");
            }

            if (persistentProgressQueue != null) {
                playerProgressQueue.MergeWith(persistentProgressQueue);

                // reset playerProgressQueue in the meantime
                persistentProgressQueue = new PlayerProgressQueue();
                persistentStoreForPreviousPlayer.SaveUserData(persistentProgressQueue, "playerProgressQueue");
            }
        }
		firstFullSyncComplete = false;
		
        if (!saveAndSync()) {
            queueSaveRequestCallback(true);
        }
    }
	#endregion
	
	#region delegates to modify data
	
	public void UnlockLevel(int levelNumber) {
		playerProgress.LastLevelUnlocked = levelNumber;
		playerProgressQueue.LastLevelUnlocked = levelNumber;
		saveAndSync();
	}
	
	public void SetLevelScore(int levelNumber, int score) {
        playerProgress.SubmitScoreForLevel(levelNumber, score);
        playerProgressQueue.SubmitScoreForLevel(levelNumber, score);
        saveAndSync();
	}

    public void IncreasePlayCount(int levelNumber) {
        playerProgress.IncreasePlayCount(levelNumber);
        saveToPersistentStorage();
    }
	
	public void UnlockGate(int gateId) {
		playerProgress.UnlockGate(gateId);
		playerProgressQueue.UnlockGate(gateId);
		saveAndSync();
	}
	
	public void AddPermanentBooster(string permanentBoosterName) {
		if (playerProgress.AddPermanentBooster(permanentBoosterName)) {
			saveAndSync();
		}
	}
	
	public bool AddFriendMapPiece(int gateId, string friendId) {
		if (playerProgress.AddFriendMapPiece(gateId, friendId)) {
			playerProgressQueue.AddFriendMapPiece(gateId, friendId);
			saveAndSync();
			return true;
		}
		
		return false;
	}
	
	public void BuyMapPieces(int gateId, int mapPieces, bool reportToServer) {
		playerProgress.BuyMapPieces(gateId, mapPieces);
		if (reportToServer) {
			playerProgressQueue.BuyMapPieces(gateId, mapPieces);
		}
		saveAndSync();
	}

	#endregion

	#region delegates to retrieve Data
	//! return the set of levels and their scores that have been set as they are in the player's progress
	public SerializableDictionary<int, LevelProgressData> GetAllLevelProgressData() {
		if (playerProgress != null) {
			return playerProgress.AllLevelsData;
		}
		
		return null;
	}
	
	public LevelProgressData GetLevelProgressData(int levelNumber) {
		if (playerProgress.AllLevelsData.ContainsKey(levelNumber)) {
			return playerProgress.AllLevelsData[levelNumber];
		}

        return null;
	}
	
	//! return the local storage being used by the playerProgressStore to save its data, for convinience
	public ILocalStorage GetLocalStorage() {
		return persistentStore;
	}
	
	//! return the player's PlayerProgress exactly as in memory, by reference
	public PlayerProgress GetPlayerProgress() {
		if (playerProgress != null) {
			return playerProgress;
		}

        return null;
	}
	#endregion

	#region support for tests and an event
	public void Reset() {
		playerProgress = new PlayerProgress();
		playerProgressQueue = new PlayerProgressQueue();
		playerProgress.GenerateDefaultData();
		saveToPersistentStorage();
	}
	
	#endregion
	
	#region private support methods
	private void AddLevelProgressData(LevelProgressData levelProgressData) {
		playerProgress.AddLevelProgressData(levelProgressData);
	}
    private void loadFromPersistentStorage() {
        if (persistentStore != null && UseLocalData) {
            var persistentProgress = persistentStore.LoadUserData<PlayerProgress>("playerProgress");
            var persistentProgressQueue = persistentStore.LoadUserData<PlayerProgressQueue>("playerProgressQueue");

            if (persistentProgress != null) { playerProgress = persistentProgress; }
            if (persistentProgressQueue != null) { playerProgressQueue = persistentProgressQueue; }
        }
    }

    private void saveToPersistentStorage() {
        if (persistentStore != null && UseLocalData) {
            persistentStore.SaveUserData(playerProgress, "playerProgress");
            persistentStore.SaveUserData(playerProgressQueue, "playerProgressQueue");
        }
    }
    
    // save to persistent storage and sync with server
    // returns whether or not it fired off a pending request or not
	private bool saveAndSync() {
		// update persistent storage with the latest progress for future use
        saveToPersistentStorage();

        // see if the sync queue has anything to go through, and if it does then go through it immediately
		if ((backendHandler != null) && !syncInProgress && playerProgressQueue.SyncPending()) {
            playerProgressQueue.MarkForSyncing();
            syncInProgress = true;
            playerProgressSaver.SaveToServer(playerProgressQueue, queueSaveRequestCallback);
            return true;
        }

        return false;
    }

    // loads from persistent storage, syncs pending requests, then loads down the master copy from the server when done
    private void startupStuff() {
		// load last known presentation data while offline
		loadFromPersistentStorage();

		// start sync/update progress
		if (backendHandler != null) {
	        if (playerProgressQueue.SyncPending()) {
	            playerProgressQueue.MarkForSyncing();
	            syncInProgress = true;
	            playerProgressSaver.SaveToServer(playerProgressQueue, queueSaveRequestCallback);
	        }
	        else {
				playerProgressLoader.loadFromServer(loadAllPlayerProgressCallback);
	        }
		}
    }

    private void loadAllPlayerProgressCallback(PlayerProgress receivedData) {
        if (receivedData != null) {
			playerProgress.MergeWith(receivedData);

			// saveToPersistentStorage will save the cached presentation data, 
			// AND any remaining sync requests (from sync failures)
			saveToPersistentStorage();
			firstFullSyncComplete = true;
			
			if (mergeCompleteDelegate != null) {
				mergeCompleteDelegate(true);
				mergeCompleteDelegate = null;
			}
			
			if (PlayerProgressChanged != null) {
				PlayerProgressChanged();
			}
        }
        else {
			if (mergeCompleteDelegate != null) {
				mergeCompleteDelegate(false);
				mergeCompleteDelegate = null;
			}
        }
        
        syncInProgress = false;
    }
    #endregion

    #region callback
    // called after trying to save a bunch of player progress updates to the server
	private void queueSaveRequestCallback(bool status) {
		syncInProgress = false;
        if (status) {
	        playerProgressQueue.RemovedSyncMarkedItems();

            // sync queue item removal saved to persistent storage
            saveToPersistentStorage();

            // for a first load, the queue is synced before loading the progress from the server
            if (!firstFullSyncComplete) {
                playerProgressLoader.loadFromServer(loadAllPlayerProgressCallback);
            }
            else {
                // there's still new stuff in the queue, got to keep trying!
                if (playerProgressQueue.SyncPending()) {
                    saveAndSync();
                }
            }
        }
        else {
			if (mergeCompleteDelegate != null) {
				mergeCompleteDelegate(false);
				mergeCompleteDelegate = null;
			}
		}
    }
    #endregion
} // PlayerProgressStore
