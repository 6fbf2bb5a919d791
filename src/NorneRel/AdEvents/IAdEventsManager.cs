/*
 * Contract for a manager that registers ad-event trackers through AddTracker.
 */
namespace NorneRel.AdEvents
{
    public interface IAdEventsManager
    {
        void AddTracker (IAdEventsTracker tracker);
    }
}
