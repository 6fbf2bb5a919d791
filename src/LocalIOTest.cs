/*
 * An integration test of local save and load through a sync controller built on DataStorage
 * "test_id" and a backend handler given null account values. The module keeps its default OFFLINE
 * mode. Start runs the steps in order and makes two checks. A booster added after saving must be
 * absent after Load, and one added before saving must be present.
 */
using UnityEngine;
using NorneRel;
using NorneRel.Data;

[IntegrationTest.TimeoutAttribute(1)]
public class LocalIOTest : MonoBehaviour
{
    public UserProgress userProgress;
    PlayerProgressDataModule playerProgress;
    ISyncController syncController;
    IDataCenter dataCenter;

    void Start()
    {
        Services.Init("TestID", "TestToken", "TestVersion", "TestHostname");
        dataCenter = Services.GetService<IDataCenter>();

        BackendHandler mockBackend = new BackendHandler();
        // The account id, item id and token are all null here.
        mockBackend.Init(this, "", "", "", null, null, null, 20f);
        syncController = new SyncController(new DataStorage("test_id"), mockBackend);
        dataCenter.Initialize().WithSyncController(syncController) ;

        playerProgress = new PlayerProgressDataModule(dataCenter);
        userProgress = new UserProgress ();
        // Saves the empty progress, so the booster added next exists only in memory when Load
        // runs.
        Save();
        AddToArrayList();
        Load();
        IntegrationTest.Assert(gameObject, userProgress.PermanentBoosterList.FindAll(elem => elem=="test_booster").Count == 0, "expected result to be no booster");

        AddToArrayList();
        Save();
        Load();
        IntegrationTest.Assert(gameObject, userProgress.PermanentBoosterList.FindAll(elem => elem=="test_booster").Count == 1, "expected result to be one booster");

    }

    public void AddToArrayList()
    {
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
        userProgress = playerProgress.Data;
    }
}
