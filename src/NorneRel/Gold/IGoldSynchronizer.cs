/*
 * Contract for synchronizing gold data; results arrive through OnGoldUpdate as IGoldData.
 */
using System;

namespace NorneRel.Gold
{
	public interface IGoldSynchronizer
	{
		event Action<IGoldData> OnGoldUpdate;

		void Synchronize(IGoldData goldData);
	}
}
