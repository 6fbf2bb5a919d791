/*
 * Fetches leaderboard data from the online service and hands it to an ILeaderboardsController,
 * which holds the data and writes the device cache. Each refresh is a two-step chain: a GET for
 * rank data, whose handler decodes it and asks the passport service for the matching users' social
 * data, then a passport handler that passes both to the controller, caches, sets Initialized and
 * reports success to the caller's callback. Local score updates and all reads go straight to the
 * controller and send no request. Test mode changes the passport request and replaces the decoded
 * user data with a fixed sample list.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using NorneRel; 
using NorneRel.Account;

namespace NorneRel.Social
{
    /// <summary>
    /// Class to wrap calls and responses involving leaderboards.
    /// </summary>
    public class LeaderboardsManager : ILeaderboardsManager
    {
        #region VARIABLES

        // Variables to refrence leadeboards service URL's.
        private string leaderboardURL;
        /// <summary>
        /// Base address of the passport service, whose user data is joined with the rank entries in
        /// the passport handlers.
        /// </summary>
        private string passportURL;

        // Variable to enable stub data.
        private bool testMode;

        // Variable to handle leaderboards data bank.
        private ILeaderboardsController controller;

        // Variable to handle local caches.
        private ILocalStorage localStorage;

        // Variable to handle backend requests and responses.
        private IBackendHandler backendHandler;

        // Variable to manage Leaderboards serialization and de-serialization.
        private LeaderboardsUtil lUtil;

        /// <summary>
        /// Denotes if the manager has fetched the current online data and passed it to the controller.
        /// </summary>
        public bool Initialized { get; private set; }

        // Variable to store the last ranking type
        public Leaderboard.RankingType LastRankingTypeUsed { get; private set; }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public LeaderboardsManager()
        {
        }

        /// <summary>
        /// Must run before any other call, since it assigns the controller and backend handler that
        /// every other method uses. The cached leaderboards are loaded synchronously, so readers
        /// see device data at once.
        /// </summary>
        public void Initialize(string leaderboardsURL, string passportURL, ILeaderboardsController leaderboardsController, IBackendHandler backendHandler, System.Action<bool> onInitializeCallback = null)
        {
            this.leaderboardURL = leaderboardsURL;
            this.passportURL = passportURL;
            this.controller = leaderboardsController;
            this.backendHandler = backendHandler;
            this.localStorage = localStorage;
            // A fresh LeaderboardsUtil is created on each call; Dispose disposes it.
            this.lUtil = new LeaderboardsUtil();
            this.testMode = testMode;
            this.Initialized = false;

            // Initialized is false only while the cache loads and becomes true afterwards whether
            // or not the cache held anything, so no online request is needed for it to turn true.
            this.LoadFromCachedData();

            this.Initialized = true;
            if (onInitializeCallback != null) onInitializeCallback(true);
        }

        /// <summary>
        /// Clean up.
        /// </summary>
        public void Dispose()
        {
            // After this, the null backend handler makes every Refresh method report false through
            // its callback, and the null controller makes the read and update methods return their
            // fallback values.
            controller = null;
            backendHandler = null;
            lUtil.Dispose();
        }

        public void SetTestMode(bool enable)
        {
            // Test mode is read when each rank-data or passport handler runs, not when the refresh
            // starts, so switching it between a request and its response changes how that response
            // is handled.
            this.testMode = enable;
        }

        /// <summary>
        /// Method to query the leaderboard service for all rankings.
        /// </summary>
        public void RefreshRankings(int offset = 0, int limit = 10, int length = 10, Leaderboard.RankingType rankingType = Leaderboard.RankingType.Dense, System.Action<bool> callback = null)
        {
            // Quit if the backend handler has not been assigned.
            if (backendHandler == null)
            {
                UnityEngine.Debug.LogWarning("LeaderboardsManager.RefreshRankings | BackendHandler cannot be null!");
                // The callback still runs with false, so a caller waiting on it always gets an
                // answer.
                if (callback != null) callback(false);
                return;
            }

            // Remembered so that a later RefreshLevelRanking, which sends no ranking type, sorts
            // its board in the passport handler with this same type.
            this.LastRankingTypeUsed = rankingType;

            // Compose the request url.
            string ranking = (rankingType == Leaderboard.RankingType.Dense) ? "dense" : "standard";
            // With the defaults the query after the base URL becomes
            // /leaderboards?offset=0&limit=10&length=10&ranking=dense; any ranking type other than
            // Dense is sent as standard.
            string RANKING_REQ = leaderboardURL + "/leaderboards" + "?offset=" + offset + "&limit=" + limit + "&length=" + length + "&ranking=" + ranking;

            // Update the web interface to indicate progress.
            UnityEngine.Debug.Log("LeadeboardsManager.RefreshRankings | Fetching range of rank data: '" + RANKING_REQ + "'");

            // Fetch the raw rankings.
            backendHandler.MakeBackendRequest(RANKING_REQ,
                (result) => { HandleOnAllRankingsRetrieved(result, callback); },
                null,
                IWWW2_HttpMethod.GET);
        }

        /// <summary>
        /// Method to query the leaderboard service for a specific level ranking.
        /// </summary>
        public void RefreshLevelRanking(int levelID, int length = 10, System.Action<bool> callback = null)
        {
            // Quit if the backend handler has not been assigned.
            if (backendHandler == null)
            {
                // Same guard as RefreshRankings: with no backend handler the callback gets false
                // and no request is sent.
                UnityEngine.Debug.LogWarning("LeaderboardsManager.RefreshLevelRanking | BackendHandler cannot be null!");
                if (callback != null) callback(false);
                return;
            }

            // Compose the request url.
            string RANKING_REQ = leaderboardURL + "/leaderboards/" + levelID + "?length=" + length;

            // Update the web interface to indicate progress.
            UnityEngine.Debug.Log("LeadeboardsManager.RefreshLevelRanking | Fetching level rank data: '" + RANKING_REQ + "'");

            // Fetch the raw rankings.
            backendHandler.MakeBackendRequest(RANKING_REQ,
                (result) => { HandleOnLevelRankingsRetrieved(result, callback); },
                null,
                IWWW2_HttpMethod.GET);
        }

        /// <summary>
        /// Method to query the leaderboard service for a user's ranking at the specified level.
        /// </summary>
        public void RefreshParticipantRanking(string ixraRexID, int levelID, System.Action<bool> callback = null)
        {
            // Quit if the backend handler has not been assigned.
            if (backendHandler == null)
            {
                // The participant request is keyed by IxraRex ID and level, and its result
                // updates only that one entry in an existing board.
                UnityEngine.Debug.LogWarning("LeaderboardsManager.RefreshParticipantRanking | BackendHandler cannot be null!");
                if (callback != null) callback(false);
                return;
            }

            // Compose the request url.
            string RANKING_REQ = leaderboardURL + "/leaderboards/" + levelID + "/users/" + ixraRexID;

            // Update the web interface to indicate progress.
            UnityEngine.Debug.Log("LeadeboardsManager.RefreshParticipantRanking | Fetching player rank data: '" + RANKING_REQ + "'");

            // Fetch the raw rankings.
            backendHandler.MakeBackendRequest(RANKING_REQ,
                (result) => { HandlOnRankDataRetrieved(result, levelID, callback); },
                null,
                IWWW2_HttpMethod.GET);
        }

        /// <summary>
        /// Method to update the participant ranking leaderboard for the given ID.
        /// Note that this does not initiate a request for the updated ranking data from the server.
        /// Instead this calls to the Leaderboards Controller to perform and update of the current data bank.
        /// </summary>
        /// <returns><c>true</c>, if the ranking was updated successfully, <c>false</c> otherwise.</returns>
        public bool UpdateRanking(string ixraRexID, int levelID, int score, Leaderboard.RankingType rankingType = Leaderboard.RankingType.Dense)
        {
            // Warn when updating locally while a backend handler is available.
            if (backendHandler != null)
            {
                // This only warns; the local update still goes ahead, and any later refresh from
                // the server replaces it.
                UnityEngine.Debug.LogWarning("LeaderboardsManager.UpdateRanking | Trying to update rankings locally while online is not recommended!");
            }

            if (controller == null)
            {
                UnityEngine.Debug.LogWarning("LeaderboardsManager.UpdateRanking | Controller cannot be null!");
                return false;
            }

            // Push the update request to the controller.
            if (controller.UpdateParticipantRanking(ixraRexID, levelID, score, rankingType))
            {
                // The cache is written only when the controller found both the level and the
                // participant.
                this.Cache();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method to update participant ranking for the current user. 
        /// Note that this does not initiate a request for the updated ranking data from the server.
        /// Instead this calls to the Leaderboards Controller to perform an update of the current data bank.
        /// </summary>
        public bool UpdateRanking(int levelID, int score, Leaderboard.RankingType rankingType = Leaderboard.RankingType.Dense)
        {
            // The current account ID from IAccountManager is used as the IxraRex ID; a successful
            // update is cached inside the overload and once more here.
            if (UpdateRanking(Services.GetService<IAccountManager>().AccountId, levelID, score, rankingType))
            {
                this.Cache();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method to retrieve the current ranking collection as a list.
        /// </summary>
        /// <returns>The current leaderboards as a list.</returns>
        public List<Leaderboard> GetLeaderboardsAsList()
        {
            if (controller == null)
            {
                UnityEngine.Debug.LogWarning("LeaderboardsManager.GetLeaderboardsAsList | Controller cannot be null!");
                return null;
            }

            return controller.Collection;
        }

        /// <summary>
        /// Method to retrieve the current ranking as a table indexed by level.
        /// </summary>
        /// <returns>The current leaderboards as a table.</returns>
        public Dictionary<int, Leaderboard> GetLeaderboardsAsTable()
        {
            if (controller == null)
            {
                UnityEngine.Debug.LogWarning("LeaderboardsManager.GetLeaderboardsAsTable | Controller cannot be null!");
                return null;
            }

            // The controller rebuilds its table only when data changed since the previous call, so
            // repeated calls are cheap.
            return controller.GetCollectionAsTable();
        }

        /// <summary>
        /// Method to retrieve a single leaderboard by its level.
        /// </summary>
        /// <returns>The leaderboard by level.</returns>
        public Leaderboard GetLeaderboardByLevel(int levelID)
        {
            // Same null-controller guard as the other readers; a null result also comes back when
            // the level has no board.
            if (controller == null)
            {
                UnityEngine.Debug.LogWarning("LeaderboardsManager.GetLeaderboardByLevel | Controller cannot be null");
                return null;
            }

            return controller.GetLeaderboard(levelID);
        }

        /// <summary>
        /// Method to retrieve a participant's information at a specified level by their social ID.
        /// </summary>
        public Participant GetParticipantInfo(string socialID, int levelID)
        {
            if (controller == null)
            {
                UnityEngine.Debug.LogWarning("LeaderboardsManager.GetParticipantInfo | Controller cannot be null!");
                // A participant with null IDs and -1 rank and score marks the missing controller;
                // the controller's own not-found result is the default value instead, so callers
                // must test for both.
                return new Participant(null, null, null, -1, -1, false);
            }

            return controller.GetParticipantInfo(socialID, levelID);
        }

        /// <summary>
        /// Method to retrieve a participant's information at a specified level by their IxraRex ID.
        /// <param name='ixrarexID'>The IxraRex ID.</param>
        /// <param name='levelID'>The level to check for ranking.</param>
        /// </summary>
        public Participant GetParticipantInfoByIxrarexID(string ixrarexID, int levelID)
        {
            // Lookup by IxraRex ID instead of social ID, with the same fallback values as
            // GetParticipantInfo.
            if (controller == null)
            {
                UnityEngine.Debug.LogWarning("LeaderboardsManager.GetParticipantInfoByIxrarexID | Controller cannot be null!");
                return new Participant(null, null, null, -1, -1, false);
            }

            return controller.GetParticipantInfoByIxrarexID(ixrarexID, levelID);
        }

        /// <summary>
        /// Method to handle when participant ranking data is retrieved.
        /// </summary>
        private void HandlOnRankDataRetrieved(BackendResult result, int levelID, System.Action<bool> onComplete)
        {
            // Check that request was successfull.
            if (result.Success)
            {
                //Build Passport Request Here
                string GID_REQ = passportURL + "/" + ServicesConfig.inst.GameName + "/users";

                // Decode the retrieved string data into RankData.
                RankData rankData = this.lUtil.DecodeRankData(result.Body);

                // The header asks the passport service to treat the request as a GET even though
                // the ID list travels as a body; in test mode it is built but not sent.
                Hashtable headerFields = new Hashtable();
                headerFields.Add("X-HTTP-Method-Override", "GET");

                // Perform the request.
                if (testMode == true)
                {
                    // In test mode the passport call carries no IDs and its body is ignored, since
                    // the passport handler substitutes GetStubData; the call must still succeed
                    // for the update to be applied.
                    backendHandler.MakeBackendRequest(GID_REQ, (passportResult) => { HandleOnPassportDataRetrieved(passportResult, levelID, rankData, onComplete); },
                        null,
                        IWWW2_HttpMethod.AUTO);

                }
                else //Live Mode
                {
                    // Fecth the list of player id's for which social data will be retrieved.
                    IJsonSerializable data = this.lUtil.BuildListOfIDs(rankData);

                    // Live mode sends the IDs collected from this single rank entry, so the
                    // passport service returns only those users' social data.
                    backendHandler.MakeBackendRequest(GID_REQ, (passportResult) => { HandleOnPassportDataRetrieved(passportResult, levelID, rankData, onComplete); },
                        data,
                        IWWW2_HttpMethod.AUTO,
                        headerFields);
                }
            }
            else
            {
                // A failed first request ends the chain here: nothing reaches the controller or
                // the cache, and the callback gets false.
                UnityEngine.Debug.Log("LeadeboardsManager.HandlOnRankDataRetrieved | Something went wrong with retrieving raw ranking data. Status code: " +
                          result.StatusCode + ", Error: '" + result.Body + "'");
                if (onComplete != null) onComplete(false);
            }
        }

        /// <summary>
        /// Method to handle on-level rankings data retrieved.
        /// </summary>
        private void HandleOnLevelRankingsRetrieved(BackendResult result, System.Action<bool> onComplete)
        {
            // Check that request was successfull.
            if (result.Success)
            {
                //Build Passport Request Here
                string GID_REQ = testMode ? passportURL + "/testcubes/users?ids=111,222,333" : passportURL + "/" + ServicesConfig.inst.GameName + "/users";

                // Decode the retrieved string data into a RankDataBoard.
                RankDataBoard rankBoard = this.lUtil.DecodeRankDataBoard(result.Body);

                // Perform the request.
                if (testMode == true)
                {
                    // In test mode the request goes to the fixed test query chosen above, with no
                    // body, and the passport handler replaces its response with stub data.
                    backendHandler.MakeBackendRequest(GID_REQ, (passportResult) => { HandleOnPassportDataRetrieved(passportResult, rankBoard, onComplete); },
                        null,
                        IWWW2_HttpMethod.AUTO);

                }
                else
                {
                    // Fecth the list of player id's for which social data will be retrieved.
                    IJsonSerializable data = this.lUtil.BuildListOfIDs(rankBoard);

                    // Force a GET Request through an override
                    Hashtable headerFields = new Hashtable();
                    // Same GET override as in HandlOnRankDataRetrieved, sent only in live mode
                    // together with the ID list.
                    headerFields.Add("X-HTTP-Method-Override", "GET");

                    // Perform the request.
                    backendHandler.MakeBackendRequest(GID_REQ, (passportResult) => { HandleOnPassportDataRetrieved(passportResult, rankBoard, onComplete); },
                        data,
                        IWWW2_HttpMethod.AUTO,
                        headerFields);
                }
            }
            else
            {
                // Nothing is decoded or cached on failure; the board held before the refresh stays
                // in place.
                UnityEngine.Debug.Log("LeadeboardsManager.HandleOnLevelRankingsRetrieved | Something went wrong with retrieving raw ranking data. Status code: " +
                          result.StatusCode + ", Error: '" + result.Body + "'");
                if (onComplete != null) onComplete(false);
            }
        }

        /// <summary>
        /// Method to handle on-all rankings data retrieved.
        /// </summary>
        private void HandleOnAllRankingsRetrieved(BackendResult result, System.Action<bool> onComplete)
        {
            // Check that request was successfull.
            if (result.Success)
            {
                //Build Passport Request Here
                string GID_REQ = testMode ? passportURL + "/testcubes/users?ids=111,222,333" : passportURL + "/" + ServicesConfig.inst.GameName + "/users";

                // Decode the retrieved string data into a list of RankDataBoard.
                List<RankDataBoard> rankBoardList = this.lUtil.DecodeRankDataBoardList(result.Body);

                // Perform the request.
                if (testMode == true)
                {
                    // Test-mode branch for all boards, built exactly like the level-board branch.
                    backendHandler.MakeBackendRequest(GID_REQ, (passportResult) => { HandleOnPassportDataRetrieved(passportResult, rankBoardList, onComplete); },
                        null,
                        IWWW2_HttpMethod.AUTO);

                }
                else
                {
                    // Fecth the list of player id's for which social data will be retrieved.
                    IJsonSerializable data = this.lUtil.BuildListOfIDs(rankBoardList);

                    // Force a GET Request through an override
                    Hashtable headerFields = new Hashtable();
                    // The override header lets the ID list of every board travel as a body while
                    // the service treats the call as a GET.
                    headerFields.Add("X-HTTP-Method-Override", "GET");

                    // Perform the request.
                    UnityEngine.Debug.Log("LeaderboardsManager.HandleOnAllRankingsRetrieved | Retrieving user data: '" + data.ToJson() + "'");
                    // The ID list covers every board in the response, so a single passport request
                    // serves all levels.
                    backendHandler.MakeBackendRequest(GID_REQ, (passportResult) => { HandleOnPassportDataRetrieved(passportResult, rankBoardList, onComplete); },
                        data,
                        IWWW2_HttpMethod.AUTO,
                        headerFields);
                }
            }
            else
            {
                UnityEngine.Debug.Log("LeadeboardsManager.HandleOnAllRankingsRetrieved | Something went wrong with retrieving raw ranking data. Status code: " +
                          result.StatusCode + ", Error: '" + result.Body + "'");
                // Reports the failure of the first step; the passport request is never made.
                if (onComplete != null) onComplete(false);
            }
        }

        /// <summary>
        /// Method to handle passport data retrieved for all leaderboards.
        /// </summary>
        private void HandleOnPassportDataRetrieved(BackendResult result, List<RankDataBoard> rankDataBoard, System.Action<bool> onComplete)
        {
            // Only a successful passport response updates the controller; on failure the rankings
            // held before stay in place, and the callback receives result.Success either way.
            if (result.Success)
            {
                // Decode the users data.
                UnityEngine.Debug.Log("LeadeboardsManager.HandleOnPassportDataRetrieved | Reconciling rank data with social IDs...");
                // In test mode the response body is ignored and the sample list stands in for
                // decoded user data.
                List<RawSocialData> userDataList = testMode == true ? this.GetStubData() : this.lUtil.DecodeUserDataList(result.Body);
                
                // Pass both rankings and user data to the controller.
                this.controller.UpdateAllRankings(rankDataBoard, userDataList);

                // Save the new data.
                this.Cache();
                // Cache runs after the update, so the device file follows the latest successful
                // refresh unless it produced no boards; Initialized was already true after
                // Initialize, so setting it does not show that online data has arrived.
                this.Initialized = true;
            }
            else
            {
                UnityEngine.Debug.Log("LeadeboardsManager.HandleOnPassportDataRetrieved | Something went wrong with retrieving passport data. Status code: " +
                          result.StatusCode + ", Error: '" + result.Body + "'");
            }

            // Invoke the results.
            if (onComplete != null) onComplete(result.Success);
        }

        /// <summary>
        /// Method to handle passport data retrieved for the level leaderboard.
        /// </summary>
        private void HandleOnPassportDataRetrieved(BackendResult result, RankDataBoard rankDataBoard, System.Action<bool> onComplete)
        {
            // Finishes RefreshLevelRanking: the single board is joined with user data and replaces
            // or adds that level in the controller.
            if (result.Success)
            {
                // Decode the users data.
                UnityEngine.Debug.Log("LeadeboardsManager.HandleOnPassportDataRetrieved | Reconciling rank data with social IDs...");
                // The board is sorted with LastRankingTypeUsed, which only RefreshRankings sets;
                // before any full refresh it holds the enum's default value.
                List<RawSocialData> userDataList = testMode == true ? this.GetStubData() : this.lUtil.DecodeUserDataList(result.Body);

                // Pass both rankings and user data to the controller.
                this.controller.UpdateLevelRankings(rankDataBoard, userDataList, this.LastRankingTypeUsed);

                // Save the new data.
                this.Cache();
                this.Initialized = true;
            }
            else
            {
                // On failure the controller is untouched, so the level keeps its previous board,
                // if any.
                UnityEngine.Debug.Log("LeadeboardsManager.HandleOnPassportDataRetrieved | Something went wrong with retrieving passport data. Status code: " +
                          result.StatusCode + ", Error: '" + result.Body + "'");
            }

            // Invoke the results.
            if (onComplete != null) onComplete(result.Success);
        }

        /// <summary>
        /// Method to handle passport data retrieved for the specified rank data.
        /// </summary>
        private void HandleOnPassportDataRetrieved(BackendResult result, int levelID, RankData rankData, System.Action<bool> onComplete)
        {
            // Finishes RefreshParticipantRanking by replacing that participant's entry on the
            // given level.
            if (result.Success)
            {
                // Decode the users data.
                UnityEngine.Debug.Log("LeadeboardsManager.HandleOnPassportDataRetrieved | Reconciling rank data with social ID...");
                // LeaderboardsController applies this single entry with Dense ranking, whatever
                // LastRankingTypeUsed holds.
                List<RawSocialData> userDataList = testMode == true ? this.GetStubData() : this.lUtil.DecodeUserDataList(result.Body);

                // Pass both rankings and user data to the controller.
                this.controller.UpdateParticipantRanking(levelID, rankData, userDataList);

                // Save the new data.
                this.Cache();
                // Cached and marked even when the level or participant was missing, since the
                // controller reports those cases only in the log and returns nothing.
                this.Initialized = true;
            }
            else
            {
                UnityEngine.Debug.Log("LeadeboardsManager.HandleOnPassportDataRetrieved | Something went wrong with retrieving passport data. Status code: " +
                          result.StatusCode + ", Error: '" + result.Body + "'");
            }

            // Invoke the results.
            if (onComplete != null) onComplete(result.Success);
        }

        /// <summary>
        /// Method to cache the leaderboards data.
        /// </summary>
        void Cache()
        {
            // Every successful update in this class ends here; the controller decides whether
            // anything is written.
            controller.Cache();
        }

        /// <summary>
        /// Method to load data from cache.
        /// </summary>
        void LoadFromCachedData()
        {
            // Runs synchronously during Initialize, before any request is sent.
            controller.LoadFromCache();
        }

        /// <summary>
        /// Twenty fixed records used in place of decoded passport data whenever test mode is on;
        /// the controller keys user data by its id field, so only rank entries whose IDs appear
        /// here can be joined with a record.
        /// </summary>
        List<RawSocialData> GetStubData()
        {
            //Load Stub Data and simulate the rest.
            return new List<RawSocialData>() { new RawSocialData("user1a", "fbUser1a", "Lara Quinto"),
                new RawSocialData("user1", "fbUser1", "Kasumi Todo"),
                new RawSocialData("user2a", "fbUser2a", "Rikku"),
                new RawSocialData("user2", "fbUser2", "Penelope Pitstop"),
                new RawSocialData("user3a", "fbUser3a", "Mira Solano"),
                new RawSocialData("user3", "fbUser3", "Tessa Duran"),
                new RawSocialData("user4a", "fbUser4a", "Mai Shiranui"),
                new RawSocialData("user4", "fbUser4", "Yuna"),
                new RawSocialData("user5a", "fbUser5a", "Tifa Lockhart"),
                new RawSocialData("user5", "fbUser5", "Nina Valdez"),
                new RawSocialData("user6a", "fbUser6a", "Carla Ibarra"),
                new RawSocialData("user6", "fbUser6", "Random Chinita"),
                new RawSocialData("user7a", "fbUser7a", "Maria Mercedez"),
                new RawSocialData("user7", "fbUser7", "Rina Soler"),
                new RawSocialData("user8a", "fbUser8a", "Bea Lontoc"),
                new RawSocialData("user8", "fbUser8", "Another Chinita"),
                new RawSocialData("user9a", "fbUser9a", "Super Girl"),
                new RawSocialData("user9", "fbUser9", "Agent Carter"),
                new RawSocialData("user10a", "fbUser10a", "Lady Sif"),
                new RawSocialData("user10", "fbUser10", "Padme Amidala")
            };
        }
    }
}
