/*
 * Carries one queued file operation from FileManager to a worker thread: its type, the payload,
 * the folder and name, the cipher key and the crypto option. The constructor sets every value and
 * the class exposes them read-only, so the worker reads a fixed snapshot.
 */
using System;

public class FileOperationData
{
    #region enums
    public enum OperationType
    {
        FileSave = 0,
        FileDelete,
        FileLoad,
        ObjectSave//For fileData that needs to be serialized
    }

    public Action<string> OnComplete
    {
        get
        {
            return onComplete;
        }
    }
    #endregion enums

    #region members
    Action<string> onComplete;
    OperationType fileOperationType;
    /// <summary>
    /// FileSave turns this into text with Convert.ToString, while ObjectSave serializes it to JSON.
    /// </summary>
    object data;
    string fileName, filePath, fullPath, cipherKey;
    #endregion members

    #region class functions
    public FileOperationData( OperationType type, string fileName, string filePath, object data = null, string cipherKey = "", Action<string> onComplete = null, bool optimizeCryptography = false )
    {
        this.fileOperationType = type;
        this.fileName = fileName;
        this.data = data;
        this.filePath = filePath;
        // Joined once here with no separator added, so filePath must end with a slash, as the
        // result of getUserFilePath does.
        this.fullPath = this.filePath + this.fileName;
        this.onComplete = onComplete;
        this.cipherKey = cipherKey;
        this.OptimizeCryptography = optimizeCryptography;
    }

    public OperationType FileOpType
    {
        get
        {
            return fileOperationType;
        }
    }

    public object Data
    {
        get
        {
            return data;
        }
    }

    public string FileName
    {
        get
        {
            return fileName;
        }
    }

    public string FilePath
    {
        get
        {
            return filePath;
        }
    }

    public string FullPath
    {
        get
        {
            return fullPath;
        }
    }

    public string CipherKey
    {
        get
        {
            return cipherKey;
        }
    }

    public bool OptimizeCryptography
    {
        get;
        private set;
    }
    #endregion class functions
}
