/*
 * Contract for a queue of pending analytics events. It can build payloads, cache and load events,
 * trim the queue, and clear the last batch.
 */
namespace FenroLin
{
	public interface IAnalyticsRepository
	{

		// Data
		void AddNewEvent (AnalyticEvent e);

		void RemoveEvent (string eventID);

		// Operations

		string GeneratePayload ();

		void Load<T> () where T:AnalyticEvent;

		void Cache (bool force = false);

		void ClearLastBatch ();

		bool Trim ();

		bool HasPendingEvents ();
	}
}
