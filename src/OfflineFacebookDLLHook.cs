/*
 * A coroutine that loads a Facebook implementation from a local binary and passes it to a
 * callback. It reads the whole file and yields once. It then has Security.LoadAndVerifyAssembly
 * check the bytes against the stored key, finds the requested class in the Facebook namespace, and
 * creates it as a component through FBComponentFactory.GetComponent. On any failure it logs an
 * error and stops without calling the callback.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Facebook;
using UnityEngine;
using Object = UnityEngine.Object;

public class OfflineFacebookDLLHook
{
    private static string facebookNamespace = "Facebook.";

    private static string fileLocation = "Assets/M3Platform/Scripts/PPLSDK/Hacks/OfflineFacebook/CanvasFacebook.bin";

    private static string dllHashKey = "ZN4O4Uqn+UgnEfoKR5H3KnZudL7oE53uk2/D2wibAgFxMS7Cw/O4UcHWjqtkbSVOZpG8w1E5hK/dgng3MFEfS9AwEAWpOSiA6V9mCt1pj7u5RfR0Sk640dqRKmRdUm5YHTFj/TqVH2K3KXS9jOAmFzkFDcKeKwludJKHiIsbrrszC9231RRnhEAnZZfdyEeEdNyus5ONReVJVG1lOjBtLQnenV6cLwEeDy82y38dIKkfb8yG/y+7bj4vjsvfPZGQtlLYwrULsTb/CsagdD5EMiohHZDfASG4ryajy7/7liEuZD/lYsrvF3TuIS6BtVCK0W5u/kI78S3u1+3XZfJqCQ==";

    public static IEnumerator HookLocalDLL(string className, RemoteFacebookLoader.LoadedDllCallback callback)
    {
        BinaryReader binReader = new BinaryReader(File.Open(fileLocation, FileMode.Open));
        // The length is cast to int, so the file is read in one ReadBytes call.
        byte[] binArray = binReader.ReadBytes((int)binReader.BaseStream.Length);
        binReader.Close();

        yield return null;

        Assembly assembly = Security.LoadAndVerifyAssembly(binArray, OfflineFacebookDLLHook.dllHashKey);

        if (assembly == null)
        {
            Debug.LogError("Cannot Load Offline Assembly file.");
            yield break;
        }

        // Find IFacebook in the loaded dll
        Type facebookClass = assembly.GetType(facebookNamespace + className);
        if (facebookClass == null)
        {
            Debug.LogError(className + " assembly not found.");
            yield break;
        }
        Debug.Log(facebookClass);

         // Call FBComponentFactory.GetComponent<loadedFacebookClass>() dynamically
        IFacebook fb = typeof(FBComponentFactory).GetMethod("GetComponent").MakeGenericMethod(facebookClass).Invoke(null, new object[] { IfNotExist.AddNewGameObject }) as IFacebook;
        if (fb == null)
        {
            FbDebug.Error(className + " couldn't be created.");
            yield break;
        }

        callback(fb);
    }
}
