/*
 * Declares the leaderboard contracts. RankData carries an id, a rank and a score. The controller
 * holds the Leaderboard collection, applies rank data and user data to it, and can save it to a
 * cache and load it back. The manager is initialized with two URLs, a controller and a backend
 * handler, and reports success through a bool callback. It then refreshes rankings, pushes score
 * updates, and offers the same read access as the controller.
 */
using System.Collections.Generic;

namespace NorneRel.Social
{
    public struct RankData
    {
        public readonly string id;
        public readonly int rank;
        public readonly int score;
    }

    public interface ILeaderboardsController
    {
        List<Leaderboard> Collection { get; }

        void UpdateAllRankings(List<RankDataBoard> rankDataList, List<RawSocialData> userDataList);
        /// <summary>
        /// Unless the caller chooses otherwise, rankings use the Dense ranking type, as in the
        /// other ranking methods here.
        /// </summary>
        void UpdateLevelRankings(RankDataBoard rankDataBoard, List<RawSocialData> userDataList, Leaderboard.RankingType rankingType = Leaderboard.RankingType.Dense);
        void UpdateParticipantRanking(int levelID, RankData rankData, List<RawSocialData> userData);
        /// <summary>
        /// This overload takes a single score in place of a RankData and user data, and returns a
        /// bool where the RankData overload returns nothing.
        /// </summary>
        bool UpdateParticipantRanking(string ixraRexID, int levelID, int score, Leaderboard.RankingType rankingType = Leaderboard.RankingType.Dense);

        void Cache();
        void LoadFromCache();

        Dictionary<int, Leaderboard> GetCollectionAsTable();
        Leaderboard GetLeaderboard(int levelID);
        Participant GetParticipantInfo(string socialID, int levelID);
        Participant GetParticipantInfoByIxrarexID(string ixrarexID, int levelID);
    }

    public interface ILeaderboardsManager
    {
        bool Initialized { get; }
        Leaderboard.RankingType LastRankingTypeUsed { get; }

        void Initialize(string leaderboardsURL, string passportURL, ILeaderboardsController leaderboardsController, IBackendHandler backendHandler, System.Action<bool> onInitializeCallback);
        /// <summary>
        /// The offset, limit and length arguments set which part of the rankings is refreshed, and
        /// the callback may be left null.
        /// </summary>
        void RefreshRankings(int offset, int limit, int length, Leaderboard.RankingType rankingType = Leaderboard.RankingType.Dense, System.Action<bool> callback = null);
        void RefreshLevelRanking(int levelID, int length, System.Action<bool> callback = null);
        void RefreshParticipantRanking(string ixraRexID, int levelID, System.Action<bool> callback = null); 
        bool UpdateRanking(string ixraRexID, int levelID, int score, Leaderboard.RankingType rankingType = Leaderboard.RankingType.Dense);
        /// <summary>
        /// This overload takes no participant ID, unlike the overload above it.
        /// </summary>
        bool UpdateRanking(int levelID, int score, Leaderboard.RankingType rankingType = Leaderboard.RankingType.Dense);

        void Dispose();
        void SetTestMode(bool enable);

        // Access methods.
        List<Leaderboard> GetLeaderboardsAsList();
        Dictionary<int, Leaderboard> GetLeaderboardsAsTable();
        Leaderboard GetLeaderboardByLevel(int levelID);
        Participant GetParticipantInfo(string socialID, int levelID);
        Participant GetParticipantInfoByIxrarexID(string ixrarexID, int levelID);
    }
}
