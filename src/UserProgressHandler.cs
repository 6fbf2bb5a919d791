/*
 * Unity component that loads the player's progress from PPLSDK.PlayerProgressStore into a
 * UserProgressController and writes the controller's unlock, score and play-count events back to
 * that store. Awake registers the object as the instance and keeps it across scene loads.
 * GetInstance creates a GameObject when no instance exists yet. Initialize must run before
 * Controller is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserProgressHandler : MonoBehaviour
{
	private static UserProgressHandler instance;
	private UserProgress userProgress;
	public float timeOutLimit = 20.0f;
	public UserProgressController Controller;


	public UserProgressHandler()
	{
	}

	void Awake() 
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update () 
	{
	}

	public static UserProgressHandler GetInstance()
	{
		if (instance == null)
		{
			GameObject obj = new GameObject("UserProgressHandler");
			instance = obj.AddComponent<UserProgressHandler>();
		}
		return instance;
	}

	public int GetLastUnlockedWorldIdCallback()
	{
		return Controller.GetLastUnlocedkWorldId ();
	}

	public void Initialize(AdventureData adventureData, List<LevelData> levelData)
	{
		userProgress = new UserProgress();
        userProgress.GenerateFromPlayerProgress(PPLSDK.PlayerProgressStore.GetPlayerProgress());
        PPLSDK.PlayerProgressStore.PlayerProgressChanged += PlayerProgressChangedCallback;
        PPLSDK.PlayerProgressStoreChangedEvent += PlayerProgressStoreChangedCallback;
        Controller = new UserProgressController(userProgress, adventureData, levelData);

		Controller.LevelUnlockEvent += LevelUnlockCallback;
		Controller.SetScoreEvent += SetScoreCallback;
		Controller.IncreasePlayCountEvent += IncreasePlayCountCallback;
		Controller.GateUnlockEvent += GateUnlockCallback;

		// The world-id callback is handed over only if an M3SceneManager already exists.
		if (M3SceneManager.HasInstance ())
		{
			M3SceneManager.GetInstance().SetGetLastUnlockedWorldIdCallback(GetLastUnlockedWorldIdCallback);
		}
	}

	public void LevelUnlockCallback(int levelId)
	{
		PPLSDK.PlayerProgressStore.UnlockLevel(levelId);
	}

	public void SetScoreCallback(int levelId, int score)
	{
		PPLSDK.PlayerProgressStore.SetLevelScore(levelId, score);
	}

	public void GateUnlockCallback(int gateId)
	{
		PPLSDK.PlayerProgressStore.UnlockGate(gateId);
	}

    /// <summary>
    /// After PlayerProgressStoreChangedEvent, subscribes to PlayerProgressChanged on whatever
    /// PPLSDK.PlayerProgressStore now returns.
    /// </summary>
    private void PlayerProgressStoreChangedCallback()
    {
        PPLSDK.PlayerProgressStore.PlayerProgressChanged += PlayerProgressChangedCallback;
    }
    /// <summary>
    /// Rebuilds the model from the store and hands it to the controller. The controller's
    /// revalidation can fire unlock events that write back to the store.
    /// </summary>
    private void PlayerProgressChangedCallback()
    {
        userProgress = new UserProgress();
        userProgress.GenerateFromPlayerProgress(PPLSDK.PlayerProgressStore.GetPlayerProgress());
        Controller.SetUserDataModel(userProgress);
    }

    private void IncreasePlayCountCallback(int levelId)
	{
		PPLSDK.PlayerProgressStore.IncreasePlayCount(levelId);
	}
}
