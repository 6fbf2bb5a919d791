/*
 * Writes a string to a file, creating the folder when needed and reporting progress, and reads a
 * whole file back as text.
 */
using System;
using System.IO;

public class FileUtility
{
    public FileUtility()
    {
        
    }

    public void SaveAndWrite(string data, string fileName, string path, Action<float> progressCallback = null)
    {
        ProgressCallback(progressCallback, 0f);

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
            // Progress goes 0, then 0.25 only when the folder had to be created, then 0.5, 0.75
            // and 1.
            ProgressCallback(progressCallback, 0.25f);
        }

        // The full path is path and fileName joined without a separator, so path must end with
        // one; an existing file is overwritten.
        StreamWriter writer = new StreamWriter(path + fileName);
        ProgressCallback(progressCallback, 0.5f);

        try
        {
            writer.Write(data);
            ProgressCallback(progressCallback, 0.75f);
        }
        finally
        {
            writer.Close();
        }
        ProgressCallback(progressCallback, 1f);
    }

    public string Load(string path)
    {
        StreamReader reader     = new StreamReader (path);
        string data;
        try
        {
            data                = reader.ReadToEnd();
        }
        finally
        {
            reader.Close();
        }
        
        return data;
    }

    private void ProgressCallback(Action<float> callback, float normalizedProgress)
    {
        if (callback != null)
        {
            callback(normalizedProgress);
        }
    }
    
}
