/*
 * Holds the leaderboards for every level in memory, builds them by joining ranking entries with
 * social user data through LeaderboardsUtil, and saves or restores them through ILocalStorage. A
 * full refresh replaces the whole list. A level refresh replaces or adds one board. A participant
 * update edits one entry and re-sorts that board. The list is kept ordered by level ID with nulls
 * removed, and the dataUpdated flag tells GetCollectionAsTable when its level-indexed dictionary
 * must be rebuilt, while every participant query and update finds its board through
 * GetLeaderboard.
 */
using System.Linq;
using System.Collections.Generic;
using NorneRel.Data;

namespace NorneRel.Social
{
    /// <summary>
    /// Class to handle all leaderboards operations.
    /// </summary>
    public class LeaderboardsController : ILeaderboardsController
    {
        #region VARIABLES

        // Local cache file name.
        private const string rankingsCacheFileName = "rankings_cache";

        // Variables to manage local data and updates.
        private bool dataUpdated = false;

        // Variables to retrieve and update social ID's and their corresponding friend statuses.
        private IFriendStore friendStore;
        /// <summary>
        /// Read and written only by Cache and LoadFromCache, always under the rankings cache file
        /// name above.
        /// </summary>
        private ILocalStorage localStorage;

        // Variable to store the leaderboards collection by level as a table.
        private Dictionary<int, Leaderboard> collectionByLevel;

        // Variable to store the leaderboards collection as a list.
        public List<Leaderboard> Collection { get; private set; }

        /// <summary>
        /// Shared helper that turns user data into an ID-keyed dictionary, merges it with rank
        /// entries into Participant values, and converts leaderboards to and from their
        /// serializable models.
        /// </summary>
        private LeaderboardsUtil lUtil;

        #endregion

        #region CONTROLLER

        /// <summary>
        /// Constructor.
        /// </summary>
        public LeaderboardsController(IFriendStore friendStore, ILocalStorage localStorage)
        {
            this.friendStore = friendStore;
            this.localStorage = localStorage;
            // A null storage is only logged, not rejected, so construction always completes and
            // the helper below is still created.
            if (localStorage == null) UnityEngine.Debug.LogError("LeaderboardsController | localStorage cannot be null!");

            // Create an instance of a LeaderboardUtil.
            lUtil = new LeaderboardsUtil();
        }

        /// <summary>
        /// Method to update all rankings for all levels at once.
        /// </summary>
        public void UpdateAllRankings(List<RankDataBoard> rankBoardList, List<RawSocialData> userDataList)
        {
            List<Leaderboard> newCollection = new List<Leaderboard>();

            // Each board in the response becomes one Leaderboard; the final order comes from
            // SortCollection, so the order of the input list does not matter.
            for(int bd=0; bd<rankBoardList.Count; ++bd)
            {
                RankDataBoard rankBoard = rankBoardList[bd];

                // Convert user data to dictionary for easier comparison against rank data.
                Dictionary<string, RawSocialData> userDataDictionary = lUtil.ConvertToDictionary<RawSocialData>("id", userDataList);

                // Combine the rank data and user data by ID.
                Participant[] participants = lUtil.ReconcileRankAndUserData(rankBoard.rankings.ToArray(), userDataDictionary, friendStore);
        
                // Unlike UpdateLevelRankings, these new boards are not sorted with a ranking type
                // here; their participants keep the order ReconcileRankAndUserData returns.
                newCollection.Add(new Leaderboard(rankBoard.level_id, participants));
            }

            // The whole previous collection is discarded, so levels missing from this response are
            // gone until a later refresh or cache load brings them back.
            this.Collection = newCollection;
            // Sorting by level ID keeps lookups and the table view in level order; setting
            // dataUpdated last makes the next GetCollectionAsTable call rebuild its dictionary
            // from this new list.
            this.SortCollection();
            this.RemoveNulls();
            this.dataUpdated = true;
        }

        /// <summary>
        /// Method to update ranking leaderboard at the specified level.
        /// </summary>
        public void UpdateLevelRankings(RankDataBoard rankDataBoard, List<RawSocialData> userDataList, Leaderboard.RankingType rankingType = Leaderboard.RankingType.Dense)
        {
            // Convert user data to dictionary for easier comparison against rank data.
            Dictionary<string, RawSocialData> userDataDictionary = lUtil.ConvertToDictionary<RawSocialData>("id", userDataList);

            // Combine the rank data and user data by ID.
            Participant[] participants = lUtil.ReconcileRankAndUserData(rankDataBoard.rankings.ToArray(), userDataDictionary, friendStore);

            // Create a new leaderboard object.
            Leaderboard newLeaderboard = new Leaderboard(rankDataBoard.level_id, participants);
            // This is the only path that sorts a new board with the caller's ranking type; a fresh
            // board for level 3 then replaces the existing level-3 entry at the same list
            // position.
            newLeaderboard.Sort(rankingType);
            
            // Find match in leaderboards collection by level and perform an update.
            if(Collection == null)
            {
                // A level refresh before any full refresh or cache load starts from an empty
                // collection, so the level is then added through AddLevelLeaderboard below.
                Collection = new List<Leaderboard>();
            }

            for (int i = 0; i < Collection.Count; i++)
            {
                if (Collection[i].LevelID == newLeaderboard.LevelID)
                {
                    Collection[i] = newLeaderboard;
                    this.dataUpdated = true;
                    return;
                }
            }


            UnityEngine.Debug.LogWarning("LeaderboardsController.UpdateLevelRankings | Could not find level " + newLeaderboard.LevelID + " in leaderboards data. " +
                                      "Adding new level leaderboard");
            // Adding re-sorts the collection, so the new level lands in level order rather than at
            // the end of the list.
            AddLevelLeaderboard(newLeaderboard);
        }

        /// <summary>
        /// Method to update the participant ranking leaderboard with the given ID. <paramref name="levelID"/> is required to reference the appropriate leaderboard to modify.
        /// </summary>
        public void UpdateParticipantRanking(int levelID, RankData rankData, List<RawSocialData> userDataList)
        {
            // Convert user data to dictionary for easier comparison against rank data.
            Dictionary<string, RawSocialData> userDataDictionary = lUtil.ConvertToDictionary<RawSocialData>("id", userDataList);

            // Combine the rank data and user data by ID.
            Participant participant = lUtil.ReconcileRankAndUserData(rankData, userDataDictionary, friendStore);

            // Find match in leaderboards collection by level and perform an update.
            for (int i = 0; i < Collection.Count; i++)
            {
                // This scan only confirms that the level exists; UpdateParticipantAtLevel looks
                // the board up again and always re-sorts with Dense ranking.
                if (Collection[i].LevelID == levelID)
                {
                    UpdateParticipantAtLevel(levelID, participant, Leaderboard.RankingType.Dense);
                    // The flag is set even when the participant was not on the board, because that
                    // overload reports a missing participant only as a warning.
                    dataUpdated = true;
                    return;
                }
            }

            // A missing level is only logged; unlike UpdateLevelRankings, no board is created for
            // it.
            UnityEngine.Debug.LogWarning("LeaderboardsController.UpdateParticipantRanking | Could not find level " + levelID + " in leaderboards data. " +
                                      "Consider refreshing level leaderboard data.");
        }

        /// <summary>
        /// Method to update the participant ranking leaderboard for the specified IxraRex ID.
        /// </summary>
        /// <returns><c>true</c>, if participant ranking was updated, <c>false</c> otherwise.</returns>
        public bool UpdateParticipantRanking(string ixraRexID, int levelID, int score, Leaderboard.RankingType rankingType = Leaderboard.RankingType.Dense)
        {
            // Returns true only when both the level and the participant were found, and only then
            // marks the table for a rebuild.
            if (UpdateParticipantAtLevel(ixraRexID, levelID, score, rankingType))
            {
                dataUpdated = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method to convert the leaderboards collection as a table for quick and easy retrieval of data.
        /// </summary>
        /// <returns>The collection as a table.</returns>
        public Dictionary<int, Leaderboard> GetCollectionAsTable()
        {
            // The dictionary is rebuilt lazily, once per change: the first call after an update
            // rebuilds it and clears the flag, and later calls return the same instance until the
            // next update. Before any update it returns the table built last, which is null if
            // none was built.
            if (dataUpdated)
            {
                dataUpdated = false;
                collectionByLevel = BuildLeaderboardCollectionByLevel(Collection);
            }

            return collectionByLevel;
        }

        /// <summary>
        /// Method to retrieve the leaderboard for the specified level.
        /// </summary>
        public Leaderboard GetLeaderboard(int levelID)
        {
            // Null entries are skipped so a gap in the list cannot throw here; with duplicate
            // level IDs the first one in list order wins.
            Leaderboard leaderboard = Collection.FirstOrDefault(item => item != null && item.LevelID == levelID);
            return leaderboard;
        }

        /// <summary>
        /// Method to retrieve a participant's ranking information at a specified level.
        /// </summary>
        public Participant GetParticipantInfo(string socialID, int levelID)
        {
            Leaderboard leaderboard = GetLeaderboard(levelID);
            // A missing board yields the default Participant, whose empty socialID then falls into
            // the not-found branch below.
            Participant participant = leaderboard == null ? default(Participant) : leaderboard.GetParticipantInfo(socialID);

            // An empty socialID is the only not-found test, so a participant that was found but
            // has no social ID is also reported as missing.
            if (string.IsNullOrEmpty(participant.socialID))
            {
                UnityEngine.Debug.LogWarning("LeaderboardsController.GetParticipantInfo | Participant with social ID: '" + socialID + "' does not seem to exist.");
                return default(Participant);
            }

            return participant;
        }

        /// <summary>
        /// Method to retrieve a participant's ranking information by their IxraRex ID.
        /// </summary>
        public Participant GetParticipantInfoByIxrarexID(string ixrarexID, int levelID)
        {
            Leaderboard leaderboard = GetLeaderboard(levelID);
            Participant participant = leaderboard == null ? default(Participant) : leaderboard.GetParticipantInfoByIxrarexID(ixrarexID);

            // Same rule as GetParticipantInfo but keyed on ixraRexID, so participants without one
            // are reported as missing.
            if (string.IsNullOrEmpty(participant.ixraRexID))
            {
                UnityEngine.Debug.LogWarning("LeaderboardsController.GetParticipantInfoByIxrarexID | Participant with IxraRex ID: \'" + ixrarexID + "\' does not seem to exist.");
                return default(Participant);
            }

            return participant;
        }

        /// <summary>
        /// Method to save the current ranking collections.
        /// </summary>
        public void Cache()
        {
            // An unset or empty collection writes nothing, so an earlier cache file survives a
            // refresh that produced no boards.
            if (Collection != null && Collection.Count > 0)
            {
                // Leaderboards are first converted to their serializable data models, then the
                // list is serialized with the shared DataSerializer.
                List<CustomSerializationDataModel.LeaderboardDataModel> serializableList = lUtil.ConvertToSerializableLeaderboardsList(Collection);

                // Serialize the RankDataBoard list.
                string rankDataBoardAsSerializedString = DataSerializer.GetSerializer().Serialize(serializableList);

                // Save the serialized string to the user data file.
                if (localStorage.SaveUserData( rankDataBoardAsSerializedString, rankingsCacheFileName)) {
                    UnityEngine.Debug.Log("LeaderboardsController.Cache | rankings successfully cached");
                } else {
                    // A failed save is only logged; the in-memory collection is unaffected either
                    // way.
                    UnityEngine.Debug.Log("LeaderboardsController.Cache | something went wrong saving leaderboards data");
                }
            }
        }

        /// <summary>
        /// Method to load the rankings from cache and build the leaderboards collection.
        /// </summary>
        public void LoadFromCache()
        {
            // Fetch the serizalized rank data board object.
            string rankDataBoardString = localStorage.LoadData(rankingsCacheFileName);

            // A missing or empty cache file leaves Collection as it was, which can still be null.
            if (string.IsNullOrEmpty(rankDataBoardString)) {
                UnityEngine.Debug.LogWarning("LeaderboardsController.LoadFromCache | couldn't retrieve anything from rankings_cache");
                return;
            }

            // Deserialize list.
            CustomSerializationDataModel.LeaderboardDataModel[] leaderboardsAsList = DataSerializer.GetSerializer().Deserialize<CustomSerializationDataModel.LeaderboardDataModel[]>(rankDataBoardString);
            // Collection is replaced by whatever the conversion returns, even null or empty,
            // before it is checked.
            Collection = lUtil.ConvertToLeaderboardsList(leaderboardsAsList);
            
            // dataUpdated is set only when boards were loaded, so the next GetCollectionAsTable
            // call rebuilds its table from the cached boards.
            if(Collection != null && Collection.Count > 0)
            {
                this.SortCollection();
                this.RemoveNulls();
                this.dataUpdated = true;
            }
        }

        /// <summary>
        /// Method to sort the current leaderboards collection by level ID.
        /// </summary>
        void SortCollection()
        {
            // OrderBy is stable, so boards that share a level ID keep their relative order; a new
            // list object replaces Collection.
            this.Collection = this.Collection.OrderBy(leaderboard => leaderboard.LevelID).ToList();
        }

        /// <summary>
        /// Method to remove null entries from the current leaderboards collection.
        /// </summary>
        void RemoveNulls()
        {
            // Walking backwards keeps the remaining indexes valid while RemoveAt shifts later
            // items down.
            for (int i = this.Collection.Count - 1; i >= 0; i--)
            {
                if(this.Collection[i] == null)
                {
                    this.Collection.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Method to convert the leaderboard collection into a table.
        /// </summary>
        Dictionary<int, Leaderboard> BuildLeaderboardCollectionByLevel(List<Leaderboard> collection)
        {
            // Create the table object.
            Dictionary<int, Leaderboard> newTable = new Dictionary<int, Leaderboard>();

            // Iterate through the collection and add to the new table object.
            for (int i = 0; i < collection.Count; i++)
            {
                Leaderboard leaderboard = collection[i];
                // Dictionary.Add throws on a repeated key, so two boards with the same level ID
                // make the rebuild fail; null entries would fail at LevelID, and RemoveNulls
                // normally keeps them out of the collection.
                newTable.Add(leaderboard.LevelID, leaderboard);
            }

            return newTable;
        }

        /// <summary>
        /// Method to add a leader board to the leaderboard collection.
        /// </summary>
        void AddLevelLeaderboard(Leaderboard leaderboard)
        {
            // Does not check for an existing board of the same level; its only caller adds after
            // its own search found none.
            Collection.Add(leaderboard);
            this.SortCollection();
            this.RemoveNulls();

            this.dataUpdated = true;
        }

        /// <summary>
        /// Method that searches for the corresponding level leaderboard and replaces the participant with the same ID.
        /// The participant should have a new rank.
        /// </summary>
        void UpdateParticipantAtLevel(int levelID, Participant participant, Leaderboard.RankingType rankingType = Leaderboard.RankingType.Dense)
        {
            // Fetch the leaderboard for the given level ID.
            Leaderboard leaderboard = GetLeaderboard(levelID);

            // Logged as an error because the calling UpdateParticipantRanking has already
            // confirmed that the level exists.
            if (leaderboard == null)
            {
                UnityEngine.Debug.LogError("LeaderboardsController.UpdateParticipantAtLevel | Couldn't find leaderboard for level '" + levelID + "'");
                return;
            }

            // Search for the participant in the leaderboard and modify its data.
            List<Participant> rankings = leaderboard.Rankings;
            for (int i = 0; i < rankings.Count; i++)
            {
                // Matching is by ixraRexID; the whole reconciled Participant, including the rank
                // the server sent, replaces the old entry before the board is re-sorted.
                if (rankings[i].ixraRexID == participant.ixraRexID)
                {
                    leaderboard.Rankings[i] = participant;
                    leaderboard.Sort(rankingType);
                    return;
                }
            }

            // A participant not on the board is not added, only logged.
            UnityEngine.Debug.LogWarning("LeaderboardsController.UpdateParticipantAtLevel | Could not find participant with id '" + participant.ixraRexID + "' (" + participant.name + ") in level " + leaderboard.LevelID);
        }

        /// <summary>
        /// Method that searches for the corresponding level leaderboard and updates the score and rank of the participant with the given id.
        /// The participant should have a new rank.
        /// </summary>
        bool UpdateParticipantAtLevel(string ixraRexID, int levelID, int score, Leaderboard.RankingType rankingType = Leaderboard.RankingType.Dense)
        {
            // Fetch the leaderboard for the given level ID.
            Leaderboard leaderboard = GetLeaderboard(levelID);

            if (leaderboard == null)
            {
                UnityEngine.Debug.LogWarning("LeaderboardsController.UpdateParticipantAtLevel | Couldn't find leaderboard for level '" + levelID + "'");
                return false;
            }

            // Search for the participant in the leaderboard and modify its data.
            List<Participant> rankings = leaderboard.Rankings;
            for (int i = 0; i < rankings.Count; i++)
            {
                Participant participant = rankings[i];
                if (participant.ixraRexID == ixraRexID)
                {
                    // Only the score changes: ixraRexID, socialID, name, previous rank and friend
                    // flag are copied from the old entry. For example, rank 4 with score 1200
                    // becomes rank 4 with the new score, and Sort with rankingType then reorders
                    // the board.
                    Participant updatedParticipant = new Participant(ixraRexID, participant.socialID, participant.name, participant.rank, score, participant.isFriend);

                    leaderboard.Rankings[i] = updatedParticipant;
                    leaderboard.Sort(rankingType);
                    return true;
                }
            }

            // Returning false keeps the caller from marking the data as updated.
            UnityEngine.Debug.LogWarning("LeaderboardsController.UpdateParticipantAtLevel | Could not find participant with id '" + ixraRexID + "' in level " + levelID);
            return false;
        }

        #endregion
    }
}
