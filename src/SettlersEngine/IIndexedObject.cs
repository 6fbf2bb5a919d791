/*
 * Contract for objects that carry an integer index which can be read and changed.
 */
using System;

namespace SettlersEngine
{
    public interface IIndexedObject
    {
        Int32 Index { get; set; }
    }
}
