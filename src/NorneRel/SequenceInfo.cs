/*
 * Bundle passed down a sequence chain: a group ID, a completion callback and the positional
 * arguments each handler reads, set only by the constructor or subclasses.
 */
using System;

namespace NorneRel
{
    public class SequenceInfo
    {
        public string GroupID
        {
            get;
            protected set;
        }

        public Action<bool> OnCompleteCallback
        {
            get;
            protected set;
        }

        public object[] Args
        {
            get;
            protected set;
        }

        public SequenceInfo(string groupID, Action<bool> onCompleteCallback, object[] extraArgs = null)
        {
            GroupID = groupID;
            OnCompleteCallback = onCompleteCallback;
            // Null when no extra arguments are given, and handlers that index Args then throw.
            Args = extraArgs;
        }
    }
}
