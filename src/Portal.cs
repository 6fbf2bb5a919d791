/*
 * A Blocker carrying entry and exit ids; an id counts as present only when positive.
 */
using UnityEngine;

public class Portal : Blocker
{
    public int entryId;

    public int exitId;

    public bool HasEntry { get { return entryId > 0; } }

    public bool HasExit { get { return exitId > 0; } }

    public override string ToString()
    {
        return "P:" + entryId + "|" + exitId;
    }
}
