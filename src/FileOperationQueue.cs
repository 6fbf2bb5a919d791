using System.Collections.Generic;

/// <summary>
/// First-in, first-out list of pending FileOperationData, used by FileManagerMono.
/// </summary>
public class FileOperationQueue
{
    #region members
    List<FileOperationData> queue;
    #endregion members

    #region functions
    public FileOperationQueue()
    {
        queue = new List<FileOperationData>();
    }

    public int Count
    {
        get
        {
            return queue.Count;
        }
    }

    public void Enqueue( FileOperationData operation )
    {
        queue.Add( operation );
    }

    /// <summary>
    /// Throws on an empty queue, so callers check Count first, as Update does; removing the head
    /// shifts the rest down.
    /// </summary>
    public FileOperationData Dequeue()
    {
        FileOperationData data = queue[0];
        queue.RemoveAt( 0 );
        return data;
    }

    public FileOperationData Peek()
    {
        FileOperationData data = queue[ 0 ];
        return data;
    }

    public void Clear()
    {
        queue.Clear();
    }

    public void Destroy()
    {
        if( queue != null )
        {
            queue.Clear();
        }
        // After this, every member throws, because the list is gone.
        queue = null;
    }
    #endregion functions
}
