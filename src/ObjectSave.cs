/*
 * Worker that serializes a queued object to JSON with JsonWriter on a thread-pool thread. It
 * encrypts the text when a key is given and writes it to the full path fixed when the item was
 * queued.
 */
using System.IO;
using JsonFx.Json;

public class ObjectSave : ThreadedFileOperation
{
    protected override void ThreadedFunction(object objData)
    {
        FileOperationData fileData = objData as FileOperationData;
        // Serialization runs here on the worker thread, so the game must not change the object
        // while its save is pending.
        string originalData = JsonWriter.Serialize(fileData.Data);
        
        #region encrypt/decrypt
        string cipherData = fileData.CipherKey.Length > 0 ? StringCipher.Encrypt(originalData, fileData.CipherKey, fileData.OptimizeCryptography) : originalData; // note that original data and cipher data are treated as string
        #endregion encrypt/decrypt

        FileInfo fileInfo = new FileInfo(fileData.FullPath);
        if (fileInfo.Exists == false)
        {
            fileInfo.Directory.Create();
        }
        else
        {
            fileInfo.Delete();
        }

        using(FileStream fs = new FileStream(fileData.FullPath, FileMode.Create, FileAccess.Write, FileShare.Write, 0x1000, true))
        using(StreamWriter sw = new StreamWriter(fs))
        {
            sw.WriteLine(cipherData);
        }
    }
}
