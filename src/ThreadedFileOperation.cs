/// <summary>
/// Base worker: Run calls the overridden ThreadedFunction and then sets IsDone, which
/// FileManagerMono polls to unlock its queue.
/// </summary>
public class ThreadedFileOperation
{
    #region members
    bool isDone;
    #endregion members

    #region class functions
    protected virtual void ThreadedFunction( object objData ){}

    public bool IsDone
    {
        get
        {
            return isDone;
        }

        set
        {
            isDone = value;
        }
    }

    public void Run( object objData )
    {
        ThreadedFunction( objData );
        IsDone = true;
    }
    #endregion class functions
}
