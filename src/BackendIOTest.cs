/*
 * A Unity integration test that sends player progress through the data center and back, and checks
 * that a "test_booster" entry survives each round trip. Account setup finishes first. Its
 * completion handler then builds a second backend handler, storage and a sync controller, all
 * keyed by the new account, and starts a coroutine. The coroutine pulls, removes the booster,
 * saves and pushes, then pulls, adds the booster, saves and pushes, then pulls again and asserts
 * the count after each reload. One waitFlag is shared by the pull and push finish handlers. Each
 * wait loop yields frames until either handler clears the flag, and any failed pull or push fails
 * the test.
 */
using UnityEngine;
using NorneRel;
using NorneRel.Data;
using System.Collections;

public class BackendIOTest : MonoBehaviour
{
    public UserProgress userProgress;
    NorneRel.Account.AccountManager accManager;
    LocalStorage sharedStorage;
    DataStorage accStorage;
    NorneRel.Data.SyncController syncController;
    BackendHandler backend;
    BackendHandler dataBackend;
    NorneRel.Data.IDataCenter dataCenter;
    PlayerProgressDataModule playerProgress;

    void Start()
    {
        Services.Init("testGameID", "testGameToken", "testGameVersion", "testHostName");
        dataCenter = Services.GetService<IDataCenter>();

        BackendURL.SetHostName("https://game-test.example");
        FacebookHelper fb = new FacebookHelper();
        sharedStorage = new LocalStorage ("Shared");
        backend = new BackendHandler();
        // The handler is attached before Init is called, so a completion raised during Init still
        // reaches HandleInitComplete.
        accManager = new NorneRel.Account.AccountManager(this, fb, sharedStorage, backend, null);
        accManager.InitComplete += HandleInitComplete;
        accManager.Init("", "", "", false);
    }

    void HandleInitComplete ()
    {
        dataBackend = new BackendHandler();
        // This handler needs the account id, item id and token from accManager, which is why it is
        // only built once account init has completed.
        dataBackend.Init(this, "", "", "", accManager.AccountId, accManager.UserItemId, accManager.AccessToken, 20f);
        accStorage = new DataStorage(accManager.AccountId);
        syncController = new SyncController(accStorage, dataBackend);
        dataCenter.Initialize().WithSyncController(syncController) ;
        playerProgress = new PlayerProgressDataModule(dataCenter);
        // Replaces the OFFLINE mode that the module's constructor passes to its base class.
        playerProgress.SetSyncMode(SyncMode.BOTH);
        userProgress = new UserProgress ();
        StartCoroutine(TestRoutine());
    }

    void AssertOneBooster ()
    {
        // FindAll counts exact matches, so a list holding the entry twice gives 2 and fails this
        // check.
        IntegrationTest.Assert(gameObject, playerProgress.Data.PermanentBoosterList.FindAll(elem => elem=="test_booster").Count == 1, "expected result to be one booster");
    }

    void AssertNoBooster ()
    {
        IntegrationTest.Assert(gameObject, playerProgress.Data.PermanentBoosterList.FindAll(elem => elem=="test_booster").Count == 0, "expected result to be no booster");
    }

    IEnumerator TestRoutine ()
    {
        bool waitFlag = true;

        // Both lambdas capture the same local waitFlag and stay subscribed for the whole routine,
        // so every later Pull and Push reuses them.
        dataCenter.OnPullFinishEvent += (bool success) => 
        { 
            waitFlag = false; 

            if (!success)
            {
                IntegrationTest.Fail(gameObject, "Pull Failed");
            }
        };

        dataCenter.OnPushFinishEvent += (bool success) => 
        { 
            waitFlag = false; 

            if (!success)
            {
                IntegrationTest.Fail(gameObject, "Push Failed");
            }
        };

        dataCenter.Pull();

        while (waitFlag)
        {
            yield return null;
        }

        // Resetting the flag before the next operation is needed, otherwise the next wait loop
        // would exit immediately.
        waitFlag = true;

        Load();

        // Removing first gives a known starting state, whatever the pulled data held.
        RemoveFromArrayList();
        AssertNoBooster();

        Save();
        dataCenter.Push();

        while (waitFlag)
        {
            yield return null;
        }

        waitFlag = true;
        
        dataCenter.Pull();

        while (waitFlag)
        {
            yield return null;
        }

        waitFlag = true;
        // With Data cleared, userProgress after Load is whatever Load places in Data, not the
        // object saved earlier.
        playerProgress.Data = null;
        Load();

        AssertNoBooster();
        AddToArrayList();

        Save();
        dataCenter.Push();

        while (waitFlag)
        {
            yield return null;
        }

        waitFlag = true;

        dataCenter.Pull();

        while (waitFlag)
        {
            yield return null;
        }

        waitFlag = true;
        Load();

        AssertOneBooster();
    }

    public void RemoveFromArrayList()
    {
        // List.Remove drops only the first match, so a duplicated entry would leave one behind.
        if (userProgress.PermanentBoosterList.Contains("test_booster")) {
            userProgress.PermanentBoosterList.Remove("test_booster");
        }
    }
    
    public void AddToArrayList()
    {
        // There is no duplicate check, so each call adds another entry.
        userProgress.PermanentBoosterList.Add("test_booster");
    }
    
    public void Save()
    {
        playerProgress.Data = userProgress;
        playerProgress.Save();
    }

    public void Load()
    {
        playerProgress.Load();
        // Rebinds userProgress to the module's Data, so later edits act on the loaded object.
        userProgress = playerProgress.Data;
    }
}
