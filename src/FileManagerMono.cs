/*
 * Runs queued user-file saves off the main thread, one at a time. FileManager enqueues
 * FileOperationData. Each frame, Update either starts the next item on the thread pool, using one
 * cached worker per operation type, or clears the lock once the running worker reports IsDone. The
 * component survives scene loads, so pending saves stay queued across a scene change.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Collections.Generic;

/// <summary>
/// Used to process all of FileManager's Threaded asynchronous file operations, providing file IO safety.
/// </summary>
public class FileManagerMono : MonoBehaviour
{
    #region members
    /// <summary>
    /// True from dispatch until Update sees the worker finish; it keeps two writes from running at
    /// the same time.
    /// </summary>
    bool operationLocked;
    Dictionary<FileOperationData.OperationType, Type> operationPool;
    Dictionary<FileOperationData.OperationType, ThreadedFileOperation> threadPool;
    ThreadedFileOperation threadedOperation;
    FileOperationQueue queuedOperations;
    #endregion members

    #region MonoBehaviour Functions
    /// <summary>
    /// Initializing script
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad( gameObject );

        operationLocked = false;
        queuedOperations = new FileOperationQueue();
        threadPool = new Dictionary<FileOperationData.OperationType, ThreadedFileOperation>();
        operationPool = new Dictionary<FileOperationData.OperationType, Type>();
        // Workers are found by class name, so renaming FileSave or ObjectSave breaks this lookup.
        // Only these two types are registered, so queuing FileDelete or FileLoad fails in
        // GetOperation.
        operationPool.Add( FileOperationData.OperationType.FileSave, Type.GetType("FileSave") );
        operationPool.Add( FileOperationData.OperationType.ObjectSave, Type.GetType("ObjectSave") );
    }

    void OnDestroy()
    {
        if( operationPool != null )
        {
            operationPool.Clear();
        }
        if( queuedOperations != null )
        {
            queuedOperations.Destroy();
        }
        threadedOperation = null;
        operationPool = null;
        queuedOperations = null;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        if( queuedOperations.Count > 0 && operationLocked == false )
        {
            // At most one operation starts per frame. Because the two branches exclude each other,
            // the next one waits at least one frame after the unlock.
            operationLocked = true;
            FileOperationData data = queuedOperations.Dequeue();
            threadedOperation = GetOperation( data.FileOpType );
            ThreadPool.QueueUserWorkItem( new WaitCallback( threadedOperation.Run ), data );
        }
        else if( operationLocked == true && threadedOperation != null && threadedOperation.IsDone == true )
        {
            operationLocked = false;
        }
    }
    #endregion MonoBehaviour Functions

    #region class functions
    /// <summary>
    /// Adds a file operation to the execution queue
    /// </summary>
    /// <param name="newOperationData">data to be queued</param>
    public void QueueOperation( FileOperationData newOperationData )
    {
        queuedOperations.Enqueue( newOperationData );
    }

    /// <summary>
    /// Gets the operation instance of Type that's requested, creates one if it doesn't exist.
    /// </summary>
    /// <param name="opType">operation type</param>
    /// <returns>instance of operation</returns>
    ThreadedFileOperation GetOperation( FileOperationData.OperationType opType )
    {
        // One worker instance per type is created on first use and reused for every later
        // operation of that type.
        if( threadPool.ContainsKey( opType ) == false )
        {
            ThreadedFileOperation temp = ( ThreadedFileOperation )Activator.CreateInstance( operationPool[ opType ] );
            threadPool.Add( opType, temp );
        }
        return threadPool[ opType ];
    }
    #endregion class functions
}
