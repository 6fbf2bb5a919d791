/*
 * Registers a backend handler, which is created and initialised only when the account has an
 * access token and is otherwise registered as null. It then initialises the data center with a
 * sync controller over the account's local storage and that backend. The sequence ends once the
 * data center reports that it has finished.
 */
using NorneRel.Data;
using NorneRel.Utilities.Mono;
using NorneRel.Account;

namespace NorneRel
{
	public class DataCenterInitSequence : SequenceHandler
	{
		IDataCenter dataCenter;
		IServiceRegistry serviceRegistry;

		string gameID;
		string gameToken;
		string gameVersion;

		public DataCenterInitSequence (string gameID, string gameToken, string gameVersion, IServiceRegistry serviceRegistry)
		{
			this.gameID = gameID;
			this.gameToken = gameToken;
			this.gameVersion = gameVersion;
			this.serviceRegistry = serviceRegistry;
			SequenceID = "DataCenterInit";
		}


		public override void HandleSequence(SequenceInfo info)
		{
			base.HandleSequence(info);

			dataCenter = serviceRegistry.GetService<IDataCenter>();
			MonoUtility monoUtility = serviceRegistry.GetService<MonoUtility>();
			IAccountManager accountManager = serviceRegistry.GetService<IAccountManager>();
			IBackendHandler backend = null;

			// A null or empty access token means no login: the sync controller gets a null
			// backend, and ProcessInit receives false.
			if(!string.IsNullOrEmpty(accountManager.AccessToken))
			{
				backend = new BackendHandler();
			}
			serviceRegistry.RegisterService(typeof(IBackendHandler), backend, true);

			if(backend != null)
			{
				backend.Init(monoUtility.MonoEngine, gameID, gameToken, gameVersion, accountManager.AccountId, accountManager.UserItemId, accountManager.AccessToken, 20f);
			}

			// Subscribe before the chained calls below, so that a completion raised while they run
			// still reaches the handler.
			dataCenter.OnInitComplete += HandleOnInitComplete;

			dataCenter.Initialize()
				.WithSyncController(new SyncController(new DataStorage(accountManager.AccountId), backend))
				.WithMonoEngine(monoUtility)
				.ProcessInit(backend != null);
		}

		void HandleOnInitComplete(bool obj)
		{
			// Unsubscribing and clearing the reference keeps this handler to one call per run; the
			// event's flag is ignored, and the sequence always ends as successful.
			dataCenter.OnInitComplete -= HandleOnInitComplete;
			dataCenter = null;
			EndSequence(true);
		}
	}
}
