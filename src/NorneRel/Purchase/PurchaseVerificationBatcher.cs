/*
 * Persistent queue that sends purchase-verification requests to the backend one at a time, oldest
 * first. Entries are stored as JSON in PlayerPrefs under a key built from the user ID and user
 * item ID, loaded on Init and saved whenever a transaction is added. BatchSend posts the head
 * entry. On success or HTTP 400 it reports completion, drops the entry and moves to the next; any
 * other failure reports the head as failed, stops the run and leaves the entry queued.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

namespace NorneRel.Purchase
{
    public class PurchaseVerificationBatcher : IPurchaseVerificationBatcher
    {
        public event Action BatchingComplete;
        public event Action<string> VerificationComplete;
        public event Action<string> VerificationFailed;

        private IBackendHandler backendHandler;
        private List<BatchData> batchData;
        private bool batchStarted;

        /// <summary>
        /// Each pass handles only batchData[0]; the callback re-enters BatchSend, so the queue
        /// drains through chained requests rather than a loop.
        /// </summary>
        private void BatchSend()
        {
            if (batchData.Count > 0)
            {
                // Each "-1" in the stored body is replaced with the current user item ID, filling
                // the userItemId placeholder that the verification payloads serialize as -1.
                batchData[0].verificationBody = batchData[0].verificationBody.Replace("-1", backendHandler.GetUserItemID());

                // The url is a format string filled from args, e.g. "purchase/{0}" with args
                // {"42"} gives "purchase/42"; with no args an empty array is used.
                backendHandler.MakeBackendRequest(string.Format(batchData[0].url, batchData[0].args ?? new string[0]), delegate(BackendResult result)
                {
                    // A 400 response is handled like success, so that entry is removed instead of
                    // being retried.
                    if (result.Success || result.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    {
                        if(VerificationComplete != null)
                        {
                            VerificationComplete(batchData[0].productId);
                        }

                        batchData.RemoveAt(0);
                        BatchSend();
                    }
                    else
                    {
                        if (VerificationFailed != null)
                        {
                            VerificationFailed(batchData[0].productId);
                        }

                        // Clearing the flag lets the next StartBatch, from Init or a new
                        // transaction, retry from the same head entry.
                        batchStarted = false;

                        if (BatchingComplete != null)
                        {
                            BatchingComplete();
                        }
                    }
                }, batchData[0].verificationBody, batchData[0].httpMethod);
            }
            else
            {
                batchStarted = false;

                if (BatchingComplete != null)
                {
                    BatchingComplete();
                }
            }
        }

        private void StartBatch()
        {
            // The flag keeps a single send chain running at a time.
            if (!batchStarted)
            {
                batchStarted = true;
                BatchSend();
            }
        }

        private void LoadBatchData()
        {
            // Missing data defaults to "[]", giving an empty queue for a user with no stored
            // transactions.
            BatchData[] batchDataArray = JsonReader.Deserialize<BatchData[]>(PlayerPrefs.GetString(string.Format("{0}_{1}_Purchases", backendHandler.GetUserID(), backendHandler.GetUserItemID()), "[]"));
            batchData = new List<BatchData>(batchDataArray);
        }

        public void SaveBatchData()
        {
            string data = JsonWriter.Serialize(batchData.ToArray());
            PlayerPrefs.SetString(string.Format("{0}_{1}_Purchases", backendHandler.GetUserID(), backendHandler.GetUserItemID()), data);
        }

        public void Init(IBackendHandler backendHandler)
        {
            this.backendHandler = backendHandler;
            LoadBatchData();
            batchStarted = false;
            StartBatch();
        }

        public void AddPurchaseTransaction(string url, string productId, string verificationBody, IWWW2_HttpMethod httpMethod, string[] args = null)
        {
            batchData.Add(new BatchData()
            {
                url = url,
                productId = productId,
                verificationBody = verificationBody,
                httpMethod = httpMethod,
                args = args
            });
            
            // Saved before sending, so the new entry is stored even if the request never
            // completes.
            SaveBatchData();
            // Does nothing if a run is already in progress; that run reaches the new entry because
            // it reads the same shared list.
            StartBatch();
        }

        /// <summary>
        /// Serialized by JsonFx into PlayerPrefs, so its public field names form the stored format.
        /// </summary>
        private class BatchData
        {
            public string productId;
            public string url;
            public string verificationBody;
            public string[] args;
            public IWWW2_HttpMethod httpMethod;
        }
    }
}
