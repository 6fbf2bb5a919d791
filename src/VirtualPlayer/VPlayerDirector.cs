/*
 * Runs a list of levels one after another. Each PlayerRule sets the VPlayer's attempt count,
 * collection flags and filters, then plays its board. Update polls the player: once it stops, the
 * director exports that level's statistics to JSON and starts the next rule, and it stops after
 * the last rule. The player's filters at Play time become the defaults for rules with no filters,
 * and Stop rebuilds the player's filters from its components.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using VirtualPlayer;

namespace VirtualPlayer
{
    public class VPlayerDirector : MonoBehaviour
    {
        public VPlayer                  m_Player;
        [SerializeField]
        public List<PlayerRule>         m_PlayerRules;

        [Folder]
        public String                   m_SaveFolder    = ".";
        public String                   m_FilePrefix    = "statrun";

        private bool                    m_Playing       = false;
        private int                     m_CurrentIndex  = 0;

        private List<MoveFilter>        m_DefaultFilters;

        [Serializable]
        public class PlayerRule
        {
            public String               m_BoardName;

            [Range(1, 100)]
            public int                  m_Attempts;
            public bool                 m_CollectForWins;
            public bool                 m_CollectForLoses;
        
            /// <summary>
            /// An empty list makes SetupPlayer reuse the filters captured when Play was called.
            /// </summary>
            public List<FilterRules>    m_Filters;
        }

        [Serializable]
        public struct FilterRules
        {
            /// <summary>
            /// Matched against the class names of MoveFilter subclasses when filters are created.
            /// </summary>
            [Filter]
            public String               m_FilterType;
            public int                  m_PreferencePoints;
            [Range(0.0f, 100.0f)]
            public float                m_Chance;
        };

        public Boolean IsPlaying { get { return m_Playing; } }
        public int CurrentIndex { get { return m_CurrentIndex; } }
        public int IndexCount { get { return m_PlayerRules.Count; } }
        /// <summary>
        /// The fraction of all attempts over all rules that are done, from 0 to 1.
        /// </summary>
        public float CurrentProgresion { get { return CalculateProgression(); } }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // Fires once the player stops after its attempts, or if it is stopped in any other
            // way.
            if (IsPlaying && m_Player.IsPlaying() == false)
            {
                ExportPlayerStatistics();               // Export statistics for previous level
                AdvanceToNextLevel();                   // Move current index and run next player attempts
            }
        }

        public void Play()
        {
            if (m_PlayerRules.Count > 0)
            {
                m_CurrentIndex      = 0;
                // Copies the list so that ClearFilters on the player does not empty the saved
                // defaults.
                m_DefaultFilters    = new List<MoveFilter>(m_Player.GetFilters());

                RunPlayer(m_PlayerRules[m_CurrentIndex]);
                m_Playing               = true;
            }
            else
            {
                Stop();
            }
        }

        public void Stop()
        {
            if (m_Player.IsPlaying())
            {
                m_Player.Stop();
            }
            // Restores the component filters, dropping any filters created from rules.
            m_Player.InitFilters();
            m_Playing = false;
        }

        private void ExportPlayerStatistics()
        {
            PlayerRule rule = m_PlayerRules[m_CurrentIndex];
            // For example, folder ".", prefix "statrun", index 2 and board "Forest" give
            // "./statrun_2_Forest.json".
            String path = m_SaveFolder + "/" + m_FilePrefix + "_" + m_CurrentIndex.ToString() + "_" + rule.m_BoardName + ".json";
            m_Player.ExportStatisticsToJSON(path);
        }

        private void AdvanceToNextLevel()
        {
            m_CurrentIndex++;
            if (m_CurrentIndex < m_PlayerRules.Count)
            {
                RunPlayer(m_PlayerRules[m_CurrentIndex]);
            }
            else
            {
                // After the last rule CurrentIndex equals IndexCount, which marks the run as
                // finished.
                m_CurrentIndex = m_PlayerRules.Count;

                Stop();
            }
        }

        private void RunPlayer(PlayerRule rule)
        {
            SetupPlayer(rule);
            m_Player.Play(rule.m_BoardName);
        }

        private void SetupPlayer(PlayerRule rule)
        {
            m_Player.m_Attempts         = rule.m_Attempts;
            m_Player.m_CollectForLoses  = rule.m_CollectForLoses;
            m_Player.m_CollectForWins   = rule.m_CollectForWins;
            m_Player.ClearFilters();
            if (rule.m_Filters.Count > 0)
            {
                // Uses reflection to find every MoveFilter subclass in the assembly that declares
                // MoveFilter.
                List<Type> allFilters = Assembly.GetAssembly(typeof(MoveFilter)).GetTypes().Where(t => t.IsSubclassOf(typeof(MoveFilter))).ToList();

                foreach (FilterRules FilterData in rule.m_Filters)
                {
                    // First throws if no subclass has that name; creating the instance needs a
                    // parameterless constructor.
                    Type FilterType     = allFilters.First(f => f.Name == FilterData.m_FilterType);
                    MoveFilter instance = (MoveFilter)Activator.CreateInstance(FilterType);

                    instance.Chance                 = FilterData.m_Chance;
                    instance.m_PreferencePoints     = FilterData.m_PreferencePoints;

                    m_Player.AddFilter(instance);
                }
            }
            else
            {
                m_DefaultFilters.ForEach(delegate(MoveFilter f)
                           {
                               m_Player.AddFilter(f);
                           });
            }
        }

        private float CalculateProgression()
        {
            // With rules of 10, 20 and 30 attempts, index 1 and 5 attempts used, the result is (10
            // + 5) / 60 = 0.25. When finished, the index equals Count and the result is 1.0.
            int overallAttempts         = m_PlayerRules.Sum(r => r.m_Attempts);
            int donedAttempts = m_PlayerRules.Select((r, i) => new { rule = r, index = i })
                                             .Where(v => v.index < m_CurrentIndex)
                                             .Sum(r => r.rule.m_Attempts);

            if (m_Playing)
            {
                donedAttempts += m_Player.m_UsedAttempts;
            }

            return (float)donedAttempts / (float)overallAttempts;
        }
    }

}
