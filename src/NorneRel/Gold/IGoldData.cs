/*
 * A minimal read-write holder of a gold amount, passed to IGoldSynchronizer.Synchronize.
 */
namespace NorneRel.Gold
{
	public interface IGoldData
	{
		int Gold {get; set;}
	}
}
