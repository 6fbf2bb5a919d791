/*
 * Holds one named float statistic and the fixed display names for each statistic type.
 * OverallStatValue adds integer bounds for aggregated results. VPlayer finds the MPC, Move Count
 * and Score entries by comparing Name against these strings, so gathered statistics must use
 * exactly the same text.
 */
using System;
using System.Collections.Generic;

namespace VirtualPlayer
{
    public class CollectedStat
    {
        public enum StatisticTypes
        {
            ST_MoveCount,
            ST_CombinationCount,
            ST_CubesCollected,
            ST_ShuffleCount,
            ST_Score,
            ST_Objective,
            ST_MPC,

            /// <summary>
            /// Has no entry in c_StatisticNames, so looking it up there throws
            /// KeyNotFoundException.
            /// </summary>
            ST_Count        // Last element is the counter
        }

        public static readonly Dictionary<StatisticTypes, String> c_StatisticNames = new Dictionary<StatisticTypes, String>()
        {
            { StatisticTypes.ST_MoveCount,          "Move Count" },
            { StatisticTypes.ST_CombinationCount,   "Combination Count" },
            { StatisticTypes.ST_CubesCollected,     "Cubes Collected" },
            { StatisticTypes.ST_ShuffleCount,       "Shuffle Count" },
            { StatisticTypes.ST_Score,              "Score" },
            { StatisticTypes.ST_Objective,          "Objective: " },
            { StatisticTypes.ST_MPC,                "MPC" }
        };

        public String   Name    = "NoName";
        public float    Value   = -1;

        /// <summary>
        /// The int value is stored in the float Value field.
        /// </summary>
        public CollectedStat(String name, int value)
        {
            Name  = name;
            Value = value;
        }

        public CollectedStat()
        {
        }
    }

    public class OverallStatValue : CollectedStat
    {
        public int Maximum;
        public int Minimum;
    }
}
