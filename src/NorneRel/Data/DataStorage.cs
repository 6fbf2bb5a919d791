/*
 * Reads and writes string files in a folder named after the account ID. Non-debug builds encrypt
 * through the file manager and StringCipher; debug builds keep plain text.
 */
using System;
using UnityEngine;

namespace NorneRel.Data
{
    public class DataStorage : ILocalStorage
    {
        private string accountID;

        public DataStorage(string accountID)
        {
            this.accountID = accountID;    
        }

        public T LoadUserData<T>(string filename = "", bool generateDefault = true) where T : IUserData, new()
        {
            throw new System.NotSupportedException();
        }

        public string LoadData(string filename)
        {
            
            // The account ID is the folder, so with account "42" and file "save" the path is
            // "42/save".
            string dataPath = accountID + "/" + filename;

            Debug.Log("Target URL " + dataPath);

            string data = FileManager.LoadUserFile(dataPath);

            // A missing or empty file returns string.Empty, which SyncFromFileRequest treats as a
            // failed load.
            if(string.IsNullOrEmpty(data) == false)
            {
                if(Debug.isDebugBuild == false)
                {
                    return StringCipher.Decrypt(data, "CRYPTO_PASSPHRASE_PLACEHOLDER", false);
                }

                return data;
            }
            else
            {
                return string.Empty;    
            }

        }

        public bool SaveUserData(object dataObject, string filename = "")
        {
            // The cast sits outside the try, so anything other than a string or null throws to the
            // caller instead of returning false.
            string dataString = (string) dataObject;

            try
            {
                bool shouldDoInThread = PPLSDKConfig.inst.ThreadedSaveUserFileOperation;

                // Mirrors LoadData, which also branches on Debug.isDebugBuild. Release saves pass
                // the passphrase and debug saves pass an empty one.
                if(Debug.isDebugBuild == false)
                {
                    FileManager.SaveUserFile(accountID + "/" + filename, dataString, shouldDoInThread, "CRYPTO_PASSPHRASE_PLACEHOLDER", null, false);
                }
                else
                {
                    FileManager.SaveUserFile(accountID + "/" + filename, dataString, shouldDoInThread, string.Empty, null, false);
                }

                return true;
            }
            catch(Exception e)
            {
                Debug.LogError(e.ToString());
                return false;
            }
        }
    }
}
