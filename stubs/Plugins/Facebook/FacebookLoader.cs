// Stand-in for the Facebook Unity SDK (namespace Facebook): the loader internals used to hook a local Facebook DLL. No Facebook component is ever created.
using UnityEngine;

namespace Facebook
{
    public interface IFacebook
    {
    }

    public enum IfNotExist
    {
        AddNewGameObject,
        ReturnNull
    }

    public static class FBComponentFactory
    {
        /// <summary>No Facebook component exists here: always default.</summary>
        public static T GetComponent<T>(IfNotExist ifNotExist = IfNotExist.AddNewGameObject)
        {
            return default(T);
        }
    }

    public class RemoteFacebookLoader
    {
        public delegate void LoadedDllCallback(IFacebook fb);
    }

    public static class FbDebug
    {
        public static void Error(string message)
        {
            Debug.LogError(message);
        }
    }
}
