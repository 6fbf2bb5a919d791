/*
 * Holds reflected member details for LitJson and declares a parameterless wrapper-factory
 * delegate.
 */
using System;
using System.Reflection;

namespace LitJson
{
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
    }

    public delegate IJsonWrapper WrapperFactory ();
}
