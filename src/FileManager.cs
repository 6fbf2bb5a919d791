using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;

/// <summary>
/// Cross-platform File Manager object. Load and Save data from various locations.
/// Note that between folder/files, and info, there are no backslashes.
/// Bad: "/" + "SaveData.txt" 
/// Good: "SaveData.txt"
/// </summary>
public class FileManager
{
    /// <summary>
    /// Seconds that LoadWWWAsyncAppfile waits for a download before giving up.
    /// </summary>
    const int TIMEOUT = 60;
    [JsonName( "AssetFiles" )]
    [Serializable]
    public class AssetFileList
    {
        public Hashtable fileHash;
    }

    /// <summary>
    /// Used to return the current asset URL; Must be set in code.
    /// </summary>
    public delegate string GetAssetServerURLDelegate();

    public delegate string GetSocialUserIdDelegate();

    /// <summary>
    /// Set by SetCallbacks; the web player user path calls it, so it must be set there before any
    /// user file is touched.
    /// </summary>
    static GetSocialUserIdDelegate getSocialUserIdDelegate = null;

    /// <summary>
    /// Used to handle all FileManager threaded operations.
    /// </summary>
    static FileManagerMono fileManagerMono = null;

    /// <summary>
    /// Folder used under the user path on iOS and in the editor; paths are rebuilt from it on every
    /// call, so change it before the first save.
    /// </summary>
    static string saveFolderName = "LorriRix";
    static Hashtable fileCache = new Hashtable();

    /// <summary>
    /// Put in front of the file name as is in LoadWWWAsyncAppfile, so it should end with a
    /// separator.
    /// </summary>
    public static string STREAMING_ASSETS_SERVER = string.Empty;
    static bool debugMode = false;

    /// <summary>
    /// Used to set callback delegates. 
    /// </summary>
    /// <param name='getSocialUserId'>
    /// Returns the social user id.
    /// </param>
    public static void SetCallbacks( GetSocialUserIdDelegate getSocialUserId )
    {
        getSocialUserIdDelegate = getSocialUserId;
    }

    public static void SetDebugMode( bool debugMode )
    {
        FileManager.debugMode = debugMode;
    }

    public static void SetSaveGameFolderName( string name )
    {
        saveFolderName = name;
    }

    /// <summary>
    /// Picks the save root for each platform and ends it with a slash. An unrecognised platform
    /// gets an empty string, so names then resolve against the process working directory.
    /// </summary>
    static string getUserFilePath()
    {
        if( Application.platform == RuntimePlatform.Android )
        {
            return Application.persistentDataPath + "/";
        }
        else if( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            return Application.persistentDataPath + "/" + saveFolderName + "/";
        }
        else if( Application.isEditor == true )
        {
            return Application.dataPath + "/../../Documents/" + saveFolderName + "/";
        }
        else if( Application.isWebPlayer == true )
        {
            // On the web player the social user id becomes the folder; an id of 42 gives "42/".
            return getSocialUserIdDelegate() + "/";
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Saves the user file, encrypted by cipher key, but with no extention type. This is a possible cheat vector and you may consider calling with .txt
    /// </summary>
    /// <param name='fileName'>
    /// File name.
    /// </param>
    /// <param name='data'>
    /// Data.
    /// </param>
    public static void SaveUserFile( string fileName, string data, bool threadedOperation = false, string cipherKey = "", Action<string> onComplete = null, bool optimizeCryptography = false )
    {
        // The threaded path resolves the folder now, on the calling thread, and hands the data,
        // key and callback to the queue. The write happens later, so the method returns before the
        // file exists.
        if( threadedOperation == true )
        {
            ResolveMonoReference();
            fileManagerMono.QueueOperation( new FileOperationData( FileOperationData.OperationType.FileSave, fileName, getUserFilePath(), data, cipherKey, onComplete, optimizeCryptography ) );
        }
        else
        {
            #region encrypt/decrypt
            // An empty key writes plain text; cipherKey must not be null, because its Length is
            // read.
            string fileData = cipherKey.Length > 0 ? StringCipher.Encrypt(data, cipherKey, optimizeCryptography) : data; // note that original data and cipher data are treated as string
            #endregion encrypt/decrypt

            string finalPath = getUserFilePath() + fileName;
            StreamWriter sw;
            FileInfo t = new FileInfo(finalPath);

            // A missing file may also mean a missing folder, so the directory is created first; an
            // existing file is deleted so the new text fully replaces it.
            if( t.Exists == false )
            {
                t.Directory.Create();
            }
            else
            {
                t.Delete();
            }
            sw = t.CreateText();
            sw.Write( fileData );
            // Write adds no trailing newline, unlike the threaded FileSave, which uses WriteLine.
            sw.Close();
        }
    }

    /// <summary>
    /// Works like SaveUserFile, except that any object is serialized to JSON with JsonWriter first;
    /// cipherKey comes before threadedOperation in this parameter order.
    /// </summary>
    public static void SaveUserObject( string fileName, object data, string cipherKey = "", bool threadedOperation = false, bool optimizeCryptography = false, Action<string> onComplete = null )
    {
        if( threadedOperation == true )
        {
            ResolveMonoReference();
            fileManagerMono.QueueOperation( new FileOperationData( FileOperationData.OperationType.ObjectSave, fileName, getUserFilePath(), data, cipherKey, onComplete, optimizeCryptography ) );
        }
        else
        {
            #region encrypt/decrypt
            string originalData = JsonWriter.Serialize(data);
            string fileData = cipherKey.Length > 0 ? StringCipher.Encrypt(originalData, cipherKey, optimizeCryptography) : originalData; // note that original data and cipher data are treated as string
            #endregion encrypt/decrypt

            string finalPath = getUserFilePath() + fileName;
            StreamWriter sw;
            FileInfo t = new FileInfo(finalPath);

            if( t.Exists == false )
            {
                t.Directory.Create();
            }
            else
            {
                t.Delete();
            }
            sw = t.CreateText();
            sw.Write( fileData );
            sw.Close();
        }
    }

    /// <summary>
    /// Deletes the file passed in.
    /// </summary>
    /// <param name='fileName'>
    /// File name.
    /// </param>
    public static void DeleteUserFile( string fileName )
    {
        string finalPath = getUserFilePath() + fileName;
        FileInfo t = new FileInfo( finalPath );

        if( t.Exists == true )
        {
            t.Delete();
        }
    }

    /// <summary>
    /// Loads the user/save data folder for a file.
    /// </summary>
    /// <returns>
    /// The user file.
    /// </returns>
    /// <param name='fileName'>
    /// File name.
    /// </param>
    public static string LoadUserFile( string fileName )
    {
        // Returns the stored text as is, without decrypting, so a file saved with a cipher key
        // must be decrypted by the caller. A missing file yields an empty string, not null.
        string finalPath = getUserFilePath() + fileName;
        FileInfo t = new FileInfo( finalPath );

        if( t.Exists == true )
        {
            StreamReader sr = File.OpenText( finalPath );
            if( sr != null )
            {
                string data = sr.ReadToEnd();
                sr.Close();
                return data;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Loads the app file.
    /// </summary>
    /// <returns>
    /// The app file.
    /// </returns>
    /// <param name='fileName'>
    /// File name.
    /// </param>
    public static string LoadAppFile( string fileName )
    {
        // Streaming assets live in a different place on each platform: the Raw folder on iOS,
        // inside the package on Android and the StreamingAssets folder in the editor. Any other
        // platform gets an empty string.
        string finalPath = string.Empty;

        if( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            finalPath = Application.dataPath + "/Raw/" + fileName;
            if( File.Exists( finalPath ) == true )
            {
                StreamReader sr = File.OpenText( finalPath );
                if( sr != null )
                {
                    string data = sr.ReadToEnd();
                    sr.Close();
                    return data;
                }
            }
        }
        else if( Application.platform == RuntimePlatform.Android )
        {
            // Android assets sit inside the package and can't be opened with File, so they are
            // read through a jar URL with WWW, and the loop blocks the calling thread until the
            // read finishes.
            finalPath = "jar:file://" + Application.dataPath + "!/assets/" + fileName;
            WWW www = new WWW( finalPath );
            while( www.isDone == false ){}
            if( string.IsNullOrEmpty( www.text ) == false )
            {
                string data = www.text;
                System.GC.Collect();
                return data;
            }
        }
        else if( Application.isEditor == true )
        {
            finalPath = Application.streamingAssetsPath + "/" + fileName;
            if( File.Exists( finalPath ) == true )
            {
                StreamReader sr = File.OpenText( finalPath );
                if( sr != null )
                {
                    string data = sr.ReadToEnd();
                    sr.Close();
                    return data;
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Writes into the streaming assets folder and adds a .json suffix. With includeTypeHint, each
    /// object carries a "__type" member, which LoadJson uses to rebuild the concrete types.
    /// </summary>
    public static void SaveJson( object jsonObject, string filename, bool includeTypeHint = false )
    {
        var jsonSettings = new JsonWriterSettings();
        jsonSettings.PrettyPrint = true;
        if( includeTypeHint == true )
        {
            jsonSettings.TypeHintName = "__type";
        }

        JsonWriter jw = new JsonWriter( Application.streamingAssetsPath + "/" + filename + ".json", jsonSettings );

        jw.Write( jsonObject );
        jw.TextWriter.Flush();
        jw.TextWriter.Close();
    }

    public static Dictionary<string, object> LoadJson( string filename )
    {
        // A missing or empty file returns null instead of throwing.
        string jsonInFile = LoadAppFile( filename + ".json" );
        if( string.IsNullOrEmpty( jsonInFile ) == true )
        {
            return null;
        }
		jsonInFile = jsonInFile.Trim();
        var jsonReaderSettings = new JsonReaderSettings() { TypeHintName = "__type" };
        var jsonReader = new JsonReader( jsonInFile, jsonReaderSettings );

        // The file's root must be a JSON object, or this cast fails.
        return ( Dictionary<string, object> )jsonReader.Deserialize();
    }
    
    public static T LoadJson<T>( string filename )
    {
        string jsonInFile = LoadAppFile( filename + ".json" );
        if( string.IsNullOrEmpty( jsonInFile ) == true )
        {
            // A missing file yields default(T), which is null for reference types such as the
            // ChapterData array that LevelDataManager reads.
            return default(T);
        }
		jsonInFile = jsonInFile.Trim();
        var jsonReaderSettings = new JsonReaderSettings() { TypeHintName = "__type" };
        var jsonReader = new JsonReader( jsonInFile, jsonReaderSettings );

        return jsonReader.Deserialize<T>();
    }

    /// <summary>
    /// A coroutine, so start it with StartCoroutine. It yields one frame at a time and ends by
    /// calling callback once: with the trimmed text on success, or with an empty string on error or
    /// timeout.
    /// </summary>
    public static System.Collections.IEnumerator LoadWWWAsyncAppfile( string fileName, Action<string> callback )
    {
        WWW wwwData = new WWW( STREAMING_ASSETS_SERVER + fileName );
        Debug.Log( "Loading: " + wwwData.url );
        DateTime currLoadTime = DateTime.UtcNow;
        while( wwwData.isDone == false && DateTime.UtcNow.Subtract( currLoadTime ).TotalSeconds < TIMEOUT )
        {
            yield return null;
        }
        if( string.IsNullOrEmpty( wwwData.error ) == false )
        {
            Debug.LogError( wwwData.error );
            callback( string.Empty );
            yield break;
        }
        // Reached when the loop ended because of the TIMEOUT limit rather than because the
        // download completed.
        if( wwwData.isDone == false )
        {
            Debug.Log( string.Format( "Download timeout: {0}", fileName ) );
            callback( string.Empty );
            yield break;
        }

        callback( wwwData.text.Trim() );
    }

    /// <summary>
    /// Creates the worker GameObject on the first threaded save. Unity objects must be made on the
    /// main thread, so threaded saves must be requested from there.
    /// </summary>
    static void ResolveMonoReference()
    {
        if( fileManagerMono == null )
        {
            GameObject go = new GameObject( "FileManagerMono" );
            fileManagerMono = go.AddComponent< FileManagerMono >();
        }
    }
}
