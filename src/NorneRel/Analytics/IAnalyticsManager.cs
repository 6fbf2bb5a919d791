/*
 * Contract that lets an analytics manager take IAnalyticsBridge instances to forward events
 * through.
 */
namespace NorneRel.Analytics
{
    /// <summary>
    /// Represent an AnalyticsManager interface
    /// </summary>
    public interface IAnalyticsManager
    {
        void AddAnalyticsBridge(IAnalyticsBridge analyticsBridge);
    }
}
