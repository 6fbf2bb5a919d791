/*
 * Keeps one user's data of type T in local storage and pushes changes to a backend as a queue of
 * string transactions. Init loads the stored data and pending queue, builds the module URL when
 * online, optionally merges data and queue from an older storage, then starts sending. Only the
 * head of the queue is posted, one at a time. On success it is removed, both data and queue are
 * saved, and the next one is sent. The first time nothing is left to send or sending is blocked,
 * the data is fetched once from the server and overwrites the local copy.
 */
using System;
using UnityEngine;

/// <summary>
/// First-in-first-out list of pending transaction strings, stored as user data; First throws
/// ArgumentOutOfRangeException on an empty list, so callers check IsEmpty before reading it.
/// </summary>
public class ModuleTransaction : IUserData
{
    public System.Collections.Generic.List<string> transactionList = new System.Collections.Generic.List<string>();

    public ModuleTransaction()
    {
    }

    public void GenerateDefaultData()
    {
        transactionList = new System.Collections.Generic.List<string>();
        transactionList.Clear();
    }

    public string First { get { return transactionList[0]; } }

    public void RemoveFirst()
    {
        transactionList.RemoveAt(0);
    }

    public void Remove(string transaction)
    {
        // Removes only the first equal string, so later duplicates stay queued.
        transactionList.Remove(transaction);
    }

    public bool IsEmpty()
    {
        return transactionList.Count == 0;
    }

    public void Add(string transaction)
    {
        transactionList.Add(transaction);
    }

    public void Merge(ModuleTransaction dataToMerge)
    {
        transactionList.AddRange(dataToMerge.ToList());
    }

    public void Clear()
    {
        transactionList.Clear();
    }

    public System.Collections.Generic.List<string> ToList()
    {
        // Returns the backing list itself, not a copy, so Merge appends the other queue's actual
        // entries and any change a caller makes alters this queue.
        return transactionList;
    }
}
public abstract class AbstractModule<T> : IModule
    where T : IUserData, new()
{
    private ILocalStorage localStorageHandler;

    private IBackendHandler backendHandler;

    private Action<bool> initCallback;

    protected T userData;

    protected abstract T mergeWithOldData(T newData, T oldData);

    protected abstract string genereateModuleUrl(string userId, string userItemId);

    protected abstract T convertBackendResultToUserData(string body);

    private ModuleTransaction pendingTransactionList = new ModuleTransaction();

    private bool isFirstStart = true;

    /// <summary>
    /// With T named Inventory this gives "InventoryTransaction"; the user data itself is stored
    /// under the empty name.
    /// </summary>
    private string transactionFilename = typeof(T).Name + "Transaction";

    /// <summary>
    /// Transaction awaiting a server reply; while it is set, sendChangeToServer refuses to post, so
    /// at most one request is in flight.
    /// </summary>
    private string sendingTransaction;

    private string moduleUrl;

    protected abstract bool isOnline();

    protected AbstractModule()
    {
    }

    public void Init(ILocalStorage localStorage, IBackendHandler backendHandler, ILocalStorage previousLocalStorage= null)
    {
        this.localStorageHandler = localStorage;
        this.backendHandler = backendHandler;
        loadLocally();

        if (isOnline() && backendHandler != null)
            moduleUrl = BackendURL.CreateFullUrl(genereateModuleUrl(backendHandler.GetUserID(), backendHandler.GetUserItemID()));

        if (previousLocalStorage != null)
        {
            userData = mergeWithOldData (userData , previousLocalStorage.LoadUserData<T>(string.Empty, true));
            // The old queue is appended after the current one, so transactions already pending
            // here are sent first.
            pendingTransactionList.Merge(previousLocalStorage.LoadUserData<ModuleTransaction>(transactionFilename, true));
        }

        sendChangeToServer();
    }

    protected void addTransaction(string transaction)
    {
        pendingTransactionList.Add(transaction);
        sendChangeToServer();
    }
    
    protected void setTransaction(string transaction)
    {
        // If a send is in flight it stays outstanding; its later success removes its string only
        // if that string is still queued.
        pendingTransactionList.Clear();
        pendingTransactionList.Add(transaction);
        sendChangeToServer();
    }
    
    protected void sendChangeToServer()
    {
        // The first call that cannot send (offline, no handler, empty queue or a send in flight)
        // triggers the single remote load; later blocked calls just return.
        if (!isOnline() || backendHandler ==null || pendingTransactionList.IsEmpty() || !string.IsNullOrEmpty(sendingTransaction))
        {
            if (isFirstStart)
            {
                isFirstStart = false;
                loadRemotely();
            }
            return;
        }

        // The head is read but not removed, so it stays queued until the server confirms it.
        sendingTransaction = pendingTransactionList.First;
        backendHandler.MakeBackendRequest(moduleUrl, new BackendCallback(sendingCallback), sendingTransaction,
            IWWW2_HttpMethod.POST);
    }

    private void sendingCallback(BackendResult result)
    {
        if (result.Success)
        {
            pendingTransactionList.Remove(sendingTransaction);
            sendingTransaction = null;
            saveLocally();
            if (!pendingTransactionList.IsEmpty())
                sendChangeToServer();
            else if (isFirstStart)
            {
                isFirstStart = false;
                loadRemotely();
            }
        }
        else
        {
            // The failed transaction stays at the head and is retried by the next
            // sendChangeToServer call; isFirstStart stays set, so the remote load waits until the
            // queue drains.
            sendingTransaction = null;
            saveLocally();
        }
    }

    protected void loadRemotely()
    {
        if (!isOnline() || backendHandler == null)
            return;

        backendHandler.MakeBackendRequest(moduleUrl, new BackendCallback(delegate(BackendResult result)
        {
            if (result.Success)
            {
                // The server body replaces userData entirely; a failed response leaves the local
                // data untouched.
                userData = convertBackendResultToUserData(result.Body);
                saveLocally();
            }
        }));
    }

    protected void saveLocally()
    {
        localStorageHandler.SaveUserData(userData, string.Empty);
        // Saving the queue with the data lets unsent transactions survive a restart and be sent
        // again after the next Init.
        localStorageHandler.SaveUserData(pendingTransactionList, transactionFilename);
    }

    protected void loadLocally()
    {
        userData = localStorageHandler.LoadUserData<T>(string.Empty, true);
        pendingTransactionList = localStorageHandler.LoadUserData<ModuleTransaction>(transactionFilename, true);
    }
}
