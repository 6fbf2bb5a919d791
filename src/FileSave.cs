/*
 * Worker that writes a queued text save on a thread-pool thread. It converts the payload to a
 * string, encrypts it when a key is given, and writes it to the full path fixed when the item was
 * queued.
 */
using System.IO;

public class FileSave : ThreadedFileOperation
{
    protected override void ThreadedFunction(object objData)
    {
        FileOperationData fileData = objData as FileOperationData;
        // A null payload becomes an empty string.
        string originalData = System.Convert.ToString(fileData.Data);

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
            // WriteLine ends the file with a line break, unlike the direct save in FileManager.
            sw.WriteLine(cipherData);
        }
    }
}
