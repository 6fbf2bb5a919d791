using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Threading;

/// <summary>
/// Keeps profile pictures as image files under the persistent data folder, so that they need not be
/// fetched again. A picture is due for an update when its file is older than
/// PPLSDKConfig.FacebookProfilePicUpdateInterval hours.
/// </summary>
public static class UserProfilePicManager
{
    private const string PICTURE_FOLDER = "ProfilePictures";

    public static Texture LoadPicture(string fileName)
    {
        string path = GetPath(fileName);
        if (!File.Exists(path))
        {
            return null;
        }

        try
        {
            Texture2D picture = new Texture2D(2, 2);
            if (!picture.LoadImage(File.ReadAllBytes(path)))
            {
                return null;
            }
            picture.name = fileName;
            return picture;
        }
        catch (Exception e)
        {
            Debug.LogWarning("UserProfilePicManager.LoadPicture | " + fileName + ": " + e.Message);
            return null;
        }
    }

    public static bool IsFBImageNeededUpdate(string fileName)
    {
        string path = GetPath(fileName);
        if (!File.Exists(path))
        {
            return true;
        }
        return (DateTime.Now - File.GetLastWriteTime(path)).TotalHours >= PPLSDKConfig.inst.FacebookProfilePicUpdateInterval;
    }

    public static IEnumerator SavePicture(string fileName, Texture picture)
    {
        byte[] bytes = Encode(picture);
        if (bytes != null)
        {
            Write(GetPath(fileName), bytes);
        }
        yield break;
    }

    // Encodes on the main thread and writes the file on a worker thread, waiting a frame at a time.
    public static IEnumerator SavePictureAsync(string fileName, Texture picture)
    {
        byte[] bytes = Encode(picture);
        if (bytes == null)
        {
            yield break;
        }

        string path = GetPath(fileName);
        bool done = false;
        ThreadPool.QueueUserWorkItem(state =>
        {
            Write(path, bytes);
            done = true;
        });

        while (!done)
        {
            yield return null;
        }
    }

    private static byte[] Encode(Texture picture)
    {
        Texture2D texture = picture as Texture2D;
        if (texture == null)
        {
            return null;
        }
        return texture.EncodeToPNG();
    }

    private static void Write(string path, byte[] bytes)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }
        catch (Exception e)
        {
            Debug.LogWarning("UserProfilePicManager | " + path + " not saved: " + e.Message);
        }
    }

    private static string GetPath(string fileName)
    {
        return Path.Combine(Path.Combine(Application.persistentDataPath, PICTURE_FOLDER), fileName);
    }
}
