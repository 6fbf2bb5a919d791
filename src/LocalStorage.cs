using System;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Keeps user data objects as JSON files in one folder under the user file root (the account id, or
/// "Shared" for data that outlives accounts). A file is named by the caller or, when no name is given,
/// after the data's type. Files are encrypted unless this is a debug build, like the data center's
/// storage.
/// </summary>
public class LocalStorage : ILocalStorage
{
    private const string CIPHER_KEY = "CRYPTO_PASSPHRASE_PLACEHOLDER";

    private string folder;

    public LocalStorage(string folder)
    {
        this.folder = folder;
    }

    public T LoadUserData<T>(string filename = "", bool generateDefault = true) where T : IUserData, new()
    {
        string data = LoadData(string.IsNullOrEmpty(filename) ? typeof(T).Name : filename);

        if (string.IsNullOrEmpty(data) == false)
        {
            try
            {
                T loaded = JsonReader.Deserialize<T>(data);
                if (loaded != null)
                {
                    return loaded;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("LocalStorage.LoadUserData | " + typeof(T).Name + " could not be read: " + e.Message);
            }
        }

        if (generateDefault == false)
        {
            return default(T);
        }

        T userData = new T();
        userData.GenerateDefaultData();
        return userData;
    }

    public string LoadData(string filename)
    {
        string data = FileManager.LoadUserFile(GetPath(filename));

        if (string.IsNullOrEmpty(data))
        {
            return string.Empty;
        }

        return Debug.isDebugBuild ? data : StringCipher.Decrypt(data, CIPHER_KEY, false);
    }

    public bool SaveUserData(object dataObject, string filename = "")
    {
        if (dataObject == null)
        {
            return false;
        }

        try
        {
            string path = GetPath(string.IsNullOrEmpty(filename) ? dataObject.GetType().Name : filename);
            FileManager.SaveUserObject(path, dataObject, Debug.isDebugBuild ? string.Empty : CIPHER_KEY);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("LocalStorage.SaveUserData | " + e);
            return false;
        }
    }

    private string GetPath(string filename)
    {
        return folder + "/" + filename;
    }
}
