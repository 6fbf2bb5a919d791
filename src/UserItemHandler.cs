/*
 * Keeps one persistent Unity object that owns the player's UserItem, its local storage and its
 * UserItemController. Initialize loads the item from storage keyed by account ID ("NoId" when
 * there is none), limits the hearts to the slot count and saves on every DataChangeEvent. After
 * that, Update polls heart regeneration each frame. When player progress changes, the current data
 * is saved under the old storage before storage switches to the current account and merges that
 * account's stored data.
 */
using System;
using UnityEngine;

public class UserItemHandler : MonoBehaviour
{
	private static UserItemHandler instance;
    private UserItem userItem;

    private bool isInit = false;
    private ILocalStorage localStorage;
	
	public UserItemController Controller;

	public UserItemHandler()
	{
	}

	public bool IsInit
	{
		get { return isInit; }
	}

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}
	
	void Update()
	{
        // Controller exists only after Initialize, so polling waits for isInit.
        if (isInit)
            Controller.UpdateHeart();
	}

	public static UserItemHandler GetInstance()
	{
		if(instance == null)
		{
			GameObject go = new GameObject("UserItemHandler");
			instance = go.AddComponent<UserItemHandler>();
		}
		
		return instance;
	}
	
	private void OnPlayerProgressStoreChange()
	{
        string accountId = PPLSDK.AccountId;

        int originHeart = userItem.Hearts;
        DateTime originDateTime = userItem.MostRecentTimeStamp;
        
        // This runs while localStorage still points at the previous account, so the current values
        // are saved there before switching.
        SaveDataLocally();
        
        if (string.IsNullOrEmpty(accountId))
        {
            accountId = "NoId";
        }

        localStorage = new LocalStorage(accountId);
		// Without an account the storage is switched but nothing is reloaded, so the in-memory
		// values carry over.
		if(accountId != "NoId")
		{
	        UserItem loadedUserItem = localStorage.LoadUserData<UserItem>(string.Empty, false);

            bool Dirty = false;
	        if (loadedUserItem == null)
	        {
	            // When the first load returns null, a second load is made with true. The merge
	            // then keeps the higher heart count and the earlier timestamp. For example, 2
	            // stored hearts against 4 in memory gives 4.
	            loadedUserItem = localStorage.LoadUserData<UserItem>(string.Empty, true);

                if (loadedUserItem.Hearts < originHeart)
                {
                    loadedUserItem.Hearts = originHeart;
                    Dirty = true;
                }

                if (DateTime.Compare(loadedUserItem.MostRecentTimeStamp, originDateTime) > 0)
                {
                    loadedUserItem.MostRecentTimeStamp = originDateTime;
                    Dirty = true;
                }
			}
			
			// Copied in place so that the existing Controller, which wraps userItem, keeps
			// working.
			userItem.Copy(loadedUserItem);

            if (Dirty == true)
            {
                localStorage.SaveUserData(userItem, string.Empty);
                
            }
		}
		
		ClampHearts();
		
		Controller.UpdateHeart();
	}

	private void ClampHearts()
	{
		int heartSlotCount = Controller.GetHeartSlotCount();
		// Saves only when the value actually changed, using the current localStorage.
		int clampedHeart = Mathf.Clamp(userItem.Hearts, 0, heartSlotCount);
		if (clampedHeart != userItem.Hearts)
		{
			userItem.Hearts = clampedHeart;
			localStorage.SaveUserData(userItem, string.Empty);
		}
	}

    public void Initialize()
    {	
        string accountId = PPLSDK.AccountId;
		// A previously loaded item is reused, so a repeat call does not reload from storage.
		if (userItem == null)
		{
			if (string.IsNullOrEmpty(accountId))
			{
				accountId = "NoId";
			}
			
			localStorage = new LocalStorage(accountId);
			userItem = localStorage.LoadUserData<UserItem>(string.Empty, true);
			
		}
		
        Controller = new UserItemController(userItem);
        
		ClampHearts();
		
        Controller.DataChangeEvent += DataChangeCallback;
        isInit = true;
        PPLSDK.PlayerProgressStoreChangedEvent += OnPlayerProgressStoreChange;

	}
	
	/// <summary>
	/// Does nothing before Initialize or while storage is missing.
	/// </summary>
	public void SaveDataLocally()
	{
        if (!isInit || userItem == null || localStorage == null)
            return;

        localStorage.SaveUserData(userItem, string.Empty);
	}

    public void DataChangeCallback()
    {
        SaveDataLocally();
    }
	
	/// <summary>
	/// Makes no backend request; it reports success to the callback at once, and does nothing when
	/// no callback is given.
	/// </summary>
	public void StartLevel(int levelNum, string[] buyBoosters = null, string[] consumeBoosters = null, string[] gifts = null , BackendCallback onStartLevel = null)
	{
		if(onStartLevel != null)
		{
			BackendResult result = new BackendResult();
			result.Success = true;
			
			onStartLevel(result);
		}
	}
}
