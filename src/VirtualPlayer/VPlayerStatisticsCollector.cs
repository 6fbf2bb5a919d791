/*
 * Holds a per-frame statistics list and a collection of such lists, readable only through
 * StatisticCollection; this class never assigns either field.
 */
using System.Collections.Generic;

namespace VirtualPlayer
{
    public class VPlayerStatisticsCollector
    {
        protected List<CollectedStat> m_FrameStatistic;

        protected List<List<CollectedStat>> m_FramesStatisticCollection;

        public List<List<CollectedStat>> StatisticCollection
        {
            get { return m_FramesStatisticCollection; }
            private set { }
        }
    }
}
