/*
 * Plays a level automatically through a VPlayerBridge. In each Update where it is playing and the
 * bridge allows a move, it asks the bridge for every possible move and lets its MoveFilters adjust
 * them by chance. It then plays a random move among those with the highest importance.
 * OnLevelCleared and OnNoMoreMoves are registered with the bridge as end-of-level callbacks: they
 * count attempts, update the win rate, may store that run's statistics, and stop after m_Attempts.
 * SetBridge must happen before Play or Update uses m_Bridge, and the stored runs can be aggregated
 * and written to JSON.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using VirtualPlayer;

namespace VirtualPlayer
{
    public class VPlayer : MonoBehaviour
    {
        /// <summary>
        /// Pushed into Time.timeScale by UpdateTimeScale at Start and from the on-screen button.
        /// </summary>
        [SerializeField]
        private float timeScale = 1.0f;

        /// <summary>
        /// Text buffer for the GUI field; UpdateTimeScale refills it so the field shows the applied
        /// value.
        /// </summary>
        private String timeScaleString;

        [ContextMenu("Update Time Scale")]
        public void UpdateTimeScale()
        {
            Time.timeScale  = timeScale;
            timeScaleString = timeScale.ToString();
        }

        void OnGUI()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Time Scale: ");
            // Input is capped at 10 characters.
            timeScaleString = GUILayout.TextField(timeScaleString, 10);
            GUILayout.EndHorizontal();

            if (GUILayout.Button("Apply Time Scale"))
            {
                // Any parse failure, whether bad format or a null string, falls back to 1.0, and
                // finally applies whichever value was chosen.
                try
                {
                    float value = float.Parse(timeScaleString);
                    timeScale = value;
                }
                catch (Exception)
                {
                    float value = 1.0f;
                    timeScale = value;
                }
                finally
                {
                    UpdateTimeScale();
                }
            }
        }

        // Game bridge is used to provide game engine specific callbacks
        protected VPlayerBridge m_Bridge;

        // Player state
        protected bool          m_bPlaying;

        // Controlls for the player
        [Range(1, 100)]
        public int              m_Attempts = 10;
        /// <summary>
        /// Decides whether a won run's statistics are stored; losses use m_CollectForLoses.
        /// </summary>
        public bool             m_CollectForWins = true;
        public bool             m_CollectForLoses = true;

        // Holds all found move for a level
        protected List<PossibleMove>    m_CurrentMoves;

        // Filters
        protected List<MoveFilter>      m_Filters;

        // Collected statistics
        [Information] public int            m_UsedAttempts;

        [Information] public int            m_WinCount;
        /// <summary>
        /// A ratio from 0 to 1, not a percentage: 3 wins in 4 attempts gives 0.75.
        /// </summary>
        [Information] public float          m_WinRate;

        // Global container for the statistics of all attempts
        protected List<List<CollectedStat>> m_FramesStatisticCollection;

        /// <summary>
        /// Returns the live list rather than a copy, and the empty setter makes assignments do
        /// nothing.
        /// </summary>
        public List<List<CollectedStat>> StatisticCollection
        {
            get { return m_FramesStatisticCollection; }
            private set { }
        }

        /// <summary>
        /// Hands the same bridge to every VPlayer found in the scene.
        /// </summary>
        public static void SetupBridge(VPlayerBridge bridge)
        {
            VPlayer[] players = GameObject.FindObjectsOfType<VPlayer>();

            if (players != null)
            {
                foreach (VPlayer player in players)
                {
                    player.SetBridge(bridge);
                }
            }
        }

        protected void SetBridge(VPlayerBridge bridge)
        {
            m_Bridge = bridge;
            // Registers this player's end-of-level handlers, so results reach OnLevelCleared and
            // OnNoMoreMoves.
            m_Bridge.SetupEndLevelActions(OnLevelCleared, OnNoMoreMoves);
        }

        void Start()
        {
            // Applies the inspector time scale before Initialize builds the move list, the
            // statistics list and the filters.
            UpdateTimeScale();
            Initialize();
        }

        private void ResetStatistics()
        {
            m_UsedAttempts  = 0;
            m_WinCount      = 0;
            m_WinRate       = 0.0f;

            // Clears in place, so a list obtained earlier through StatisticCollection is emptied
            // as well.
            if (m_FramesStatisticCollection != null)
            {
                m_FramesStatisticCollection.Clear();
            }
        }

        /// <summary>
        /// Must run before Play, MakeMove or ResetStatistics, since they use the lists created
        /// here.
        /// </summary>
        protected bool Initialize()
        {
            m_CurrentMoves                  = new List<PossibleMove>();
            m_FramesStatisticCollection     = new List<List<CollectedStat>>();

            InitFilters();

            return true;
        }

        /// <summary>
        /// m_Filters is null until InitFilters has run.
        /// </summary>
        public void AddFilter(MoveFilter Filter)
        {
            m_Filters.Add(Filter);
        }

        public void ClearFilters()
        {
            m_Filters.Clear();
        }

        public List<MoveFilter> GetFilters()
        {
            return m_Filters;
        }

        /// <summary>
        /// Rebuilds the filter list from the MoveFilter components on this GameObject and drops any
        /// filter added by AddFilter; VPlayerDirector.Stop relies on this to restore the defaults.
        /// </summary>
        public bool InitFilters()
        {
            List<MoveFilter> currentFilters = new List<MoveFilter>();
            GetComponents<MoveFilter>(currentFilters);

            m_Filters = new List<MoveFilter>();

            foreach (MoveFilter f in currentFilters)
            {
                AddFilter(f);
            }

            return true;
        }

        /// <summary>
        /// Writes Main.Games.Game_i for each stored run, Main.Games.OveralStats for the aggregates,
        /// and Main.Settings for filters and options. Returns false when no run was stored.
        /// </summary>
        public bool ExportStatisticsToJSON(String FileName)
        {
            if (m_FramesStatisticCollection != null && m_FramesStatisticCollection.Count > 0)
            {
                JSONObject RootObject       = new JSONObject();
                JSONObject MainDataObject   = new JSONObject();
                RootObject.SetField("Main", MainDataObject);

                JSONObject GamesDataObject  = new JSONObject();

                var GameRunsEnum = m_FramesStatisticCollection.Select((value, i) => new { i, value }); 
                foreach (var GameStat in GameRunsEnum)
                {
                    JSONObject RunObject = new JSONObject();

                    // A run counts as won when its MPC stat equals 100; First throws if the run
                    // has no MPC entry.
                    RunObject.SetField("Win", GameStat.value.First(x => x.Name.Equals(CollectedStat.c_StatisticNames[CollectedStat.StatisticTypes.ST_MPC])).Value == 100);

                    foreach (CollectedStat stat in GameStat.value)
                    {
                        RunObject.SetField(stat.Name, stat.Value);
                    }

                    // The index counts stored runs only, so when wins or losses are not collected,
                    // Game_2 need not be the third attempt.
                    GamesDataObject.SetField("Game_" + GameStat.i.ToString(), RunObject);
                }

                JSONObject OveralStats = new JSONObject();
                List<OverallStatValue> statsList = CalculateOverallStatistics();

                // Here Win holds the overall win rate (0 to 1), not a boolean.
                OveralStats.SetField("Win", m_WinRate);
                foreach (OverallStatValue stat in statsList)
                {
                    OveralStats.SetField(stat.Name, stat.Value);
                }

                GamesDataObject.SetField("OveralStats", OveralStats);

                MainDataObject.SetField("Games", GamesDataObject);

                // iterate through enums with index
                JSONObject SettingsObject   = new JSONObject();
                JSONObject FiltersObject    = new JSONObject();
                // Filters are numbered by list position, giving Filter0, Filter1 and so on.
                var FiltersEnum             = m_Filters.Select((value, i) => new { i, value });

                foreach (var Filter in FiltersEnum)
                {
                    JSONObject FilterObject = new JSONObject();

                    FilterObject.SetField("Name", Filter.value.Name);
                    FilterObject.SetField("Chance", Filter.value.Chance);

                    FiltersObject.SetField("Filter" + Filter.i.ToString(), FilterObject);
                }

                SettingsObject.SetField("Filters", FiltersObject);
                SettingsObject.SetField("Attempts", m_Attempts);
                SettingsObject.SetField("CollectForWins", m_CollectForWins);
                SettingsObject.SetField("CollectForLoses", m_CollectForLoses);
                SettingsObject.SetField("LevelName", m_Bridge.GetLevelName());

                MainDataObject.SetField("Settings", SettingsObject);

                // Overwrites any existing file; a bad path throws rather than returning false.
                StreamWriter file = File.CreateText(FileName);
                if (file != null)
                {
                    string fileData = RootObject.print(true);
                    file.Write(fileData);
                    file.Close();
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Each call appends one fresh list, filled by the bridge, so one entry in the collection
        /// equals one stored run.
        /// </summary>
        protected void UpdateStatistics(GameStats EndGameStats)
        {
            List<CollectedStat> currentStat = new List<CollectedStat>();

            m_WinRate  = (float)m_WinCount / (float)m_UsedAttempts;
            m_Bridge.FillGatheredStatistics(currentStat);

            m_FramesStatisticCollection.Add(currentStat);
        }

        /// <summary>
        /// Counts the attempt and the win before the rate is computed: 2 wins in 2 attempts
        /// followed by a clear gives 3/3 = 1.0.
        /// </summary>
        private void OnLevelCleared(GameStats EndGameStats)
        {
            if (IsPlaying())
            {
                m_UsedAttempts++;
                m_WinCount++;
                m_WinRate  = (float)m_WinCount / (float)m_UsedAttempts;

                if (m_CollectForWins)
                {
                    UpdateStatistics(EndGameStats);
                }

                // Using >= stops exactly at m_Attempts, and after that IsPlaying is false, so
                // later callbacks are ignored; VPlayerDirector sees the stop in its Update.
                if (m_UsedAttempts >= m_Attempts)
                {
                    Stop();
                }
            }
        }

        /// <summary>
        /// A loss adds only to attempts: 3 wins in 4 attempts followed by a loss gives 3/5 = 0.6.
        /// </summary>
        private void OnNoMoreMoves(GameStats EndGameStats)
        {           
            if (IsPlaying())
            {
                m_UsedAttempts++;
                m_WinRate  = (float)m_WinCount / (float)m_UsedAttempts;

                if (m_CollectForLoses)
                {
                    UpdateStatistics(EndGameStats);
                }

                if (m_UsedAttempts >= m_Attempts)
                {
                    Stop();
                }
            }
        }

        /// <summary>
        /// The bridge calls this once per move it finds, and each move is wrapped as a CubesMove
        /// with importance 0.
        /// </summary>
        private void OnNewMoveFound(IGameBoard.Move Move)
        {
            CubesMove newPossibleMove = new CubesMove();
            newPossibleMove.Move = Move;

            m_CurrentMoves.Add(newPossibleMove);
        }

        /// <summary>
        /// Resets the counters and stored runs, restarts the level through the bridge, and only
        /// then enables play.
        /// </summary>
        public void Play()
        {
            m_UsedAttempts = 0;
            ResetStatistics();
            m_Bridge.Restart();
            m_bPlaying     = true;
        }

        /// <summary>
        /// Loads the named level before the restart that Play performs.
        /// </summary>
        public void Play(String levelName)
        {
            m_Bridge.LoadLevel(levelName);
            Play();
        }

        public void Stop()
        {
            m_bPlaying  = false;
        }

        public bool IsPlaying()
        {
            return m_bPlaying;
        }

        /// <summary>
        /// True once play has stopped and at least one run was stored.
        /// </summary>
        public bool StatisticsReady()
        {
            return !IsPlaying() && m_FramesStatisticCollection.Count != 0;
        }

        void Update()
        {
            // At most one move is made per frame.
            if (m_bPlaying && m_Bridge.CanMakeMove())
            {
                MakeMove();
            }
        }

        /// <summary>
        /// The moves are rebuilt from scratch for each move and cleared afterwards, so no move
        /// carries its importance into the next frame. With no moves, the warning repeats every
        /// frame the bridge allows a move.
        /// </summary>
        protected void MakeMove()
        {
            FindAllMoves();

            if (m_CurrentMoves.Count > 0)
            {
                PossibleMove chosenMove = MakeDecision();
                if (chosenMove != null)
                {
                    chosenMove.MakeMove(m_Bridge);
                }

                ClearMoveData();
            }
            else
            {
                Debug.LogWarning("Warning: Virtual player can not detect any possible move!");
            }
        }

        /// <summary>
        /// Each filter rolls 0 to 100 and runs when the roll is less than or equal to Chance:
        /// Chance 100 always runs and Chance 30 runs about 30% of the time. Filters run in list
        /// order, so each sees the changes made by earlier ones.
        /// </summary>
        protected bool FilterMoveList()
        {
            bool bResult = true;

            if (m_Filters != null )
            {
                foreach (MoveFilter filter in m_Filters)
                {
                    float FilterChoice = UnityEngine.Random.Range(0.0f, 100.0f);
                    if (FilterChoice <= filter.Chance)
                    {
                        filter.Exec(m_CurrentMoves, m_Bridge);
                    }
                }
            }

            return bResult;
        }

        protected PossibleMove MakeDecision()
        {
            FilterMoveList();

            // Relies on the list being non-empty, which MakeMove checks. With importances 0, 2 and
            // 2 the maximum is 2, and one of the two moves at level 2 is picked uniformly, because
            // the integer Random.Range excludes its upper bound.
            int iMaxImportanceLevel             = m_CurrentMoves.Max(x => x.iImportanceLevel);
            List<PossibleMove> preferredMoves   = m_CurrentMoves.FindAll(x => x.iImportanceLevel >= iMaxImportanceLevel);

            return preferredMoves[UnityEngine.Random.Range(0, preferredMoves.Count)];
        }

        protected int FindAllMoves()
        {
            // Always returns -1, whatever the bridge finds.
            m_Bridge.FindAllPossibleMoves(OnNewMoveFound);
            return -1;
        }

        protected void ClearMoveData()
        {
            m_CurrentMoves.Clear();
        }

        /// <summary>
        /// Groups every stat of every stored run by Name and gives each group an average, a maximum
        /// and a minimum. It then adds Minimum, Median and Maximum entries for moves and score,
        /// where Median is the midpoint of the bounds: a minimum of 12 and a maximum of 20 give 16.
        /// </summary>
        public List<OverallStatValue> CalculateOverallStatistics()
        {
            List<OverallStatValue> statsList = new List<OverallStatValue>();
            var testGroup = (from x in StatisticCollection from p in x group p by p.Name into grp
                                select new OverallStatValue
                                {
                                    Name    = grp.Key,
                                    Value   = grp.Average(y => y.Value),
                                    Maximum = (int)grp.Max(max => max.Value),
                                    Minimum = (int)grp.Min(min => min.Value)
                                }
                            ).ToList();
            statsList = testGroup.ToList();

            if (statsList.Count > 0)
            {
                // First throws if no group carries the Move Count name; the same holds for Score
                // below.
                OverallStatValue moveStat = testGroup.First(x => x.Name == CollectedStat.c_StatisticNames[CollectedStat.StatisticTypes.ST_MoveCount]);
                if (moveStat != null)
                {
                    float fMedian = (moveStat.Maximum + moveStat.Minimum) * 0.5f;
                    // Derived entries set Maximum and Minimum to -1; only Name and Value are
                    // exported.
                    statsList.Add(new OverallStatValue { Name = "Minimum Moves", Value = moveStat.Minimum,  Maximum = -1, Minimum = -1 });
                    statsList.Add(new OverallStatValue { Name = "Median Moves",  Value = fMedian,           Maximum = -1, Minimum = -1 });
                    statsList.Add(new OverallStatValue { Name = "Maximum Moves", Value = moveStat.Maximum,  Maximum = -1, Minimum = -1 });
                }

                moveStat = testGroup.First(x => x.Name == CollectedStat.c_StatisticNames[CollectedStat.StatisticTypes.ST_Score]);
                if (moveStat != null)
                {
                    float fMedian = (moveStat.Maximum + moveStat.Minimum) * 0.5f;
                    statsList.Add(new OverallStatValue { Name = "Minimum Score", Value = moveStat.Minimum, Maximum = -1, Minimum = -1 });
                    statsList.Add(new OverallStatValue { Name = "Median Score", Value = fMedian, Maximum = -1, Minimum = -1 });
                    statsList.Add(new OverallStatValue { Name = "Maximum Score", Value = moveStat.Maximum, Maximum = -1, Minimum = -1 });
                }
            }

            return statsList;
        }
    }
}
