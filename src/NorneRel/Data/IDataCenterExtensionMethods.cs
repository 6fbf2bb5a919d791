/*
 * Fluent setup returned by Initialize: chain the sync controller and the mono engine, then call
 * ProcessInit.
 */
using NorneRel.Utilities.Mono;
namespace NorneRel.Data
{
	public interface IDataCenterExtensionMethods
	{
		IDataCenterExtensionMethods WithSyncController(ISyncController value);

		IDataCenterExtensionMethods WithMonoEngine(MonoUtility value);

		void ProcessInit(bool runOnlineInitProcesses = false);
	}
}
