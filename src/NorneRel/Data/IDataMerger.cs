/*
 * Merges local and remote copies of a value into one result.
 */
namespace NorneRel.Data
{
	public interface IDataMerger<T>
	{
		T Merge(T localData, T remoteData);
	}
}
