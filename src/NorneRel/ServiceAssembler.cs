/*
 * Fills a fresh service registry with what the game reads from it: the data center, the mono
 * utility that runs coroutines and timers, the social helper, the leaderboards manager and the
 * sequence manager holding the named init sequences ("DataCenterInit", "AccountManagerInit",
 * "PassportInit" and "LeaderboardsInit").
 */
using System.Collections.Generic;
using NorneRel.Data;
using NorneRel.Social;
using NorneRel.Utilities.Mono;

namespace NorneRel
{
	public class ServiceAssembler
	{
		private string gameId;
		private string gameToken;
		private string gameVersion;
		private IServiceRegistry serviceRegistry;

		public ServiceAssembler(string gameId, string gameToken, string gameVersion, string hostName, IServiceRegistry serviceRegistry)
		{
			this.gameId = gameId;
			this.gameToken = gameToken;
			this.gameVersion = gameVersion;
			this.serviceRegistry = serviceRegistry;
		}

		public void Configure()
		{
			serviceRegistry.RegisterService(typeof(MonoUtility), new MonoUtility(false), true);
			serviceRegistry.RegisterService(typeof(IDataCenter), new DataCenter(), true);
			serviceRegistry.RegisterService(typeof(ISocialHelper), new FacebookHelper(), true);
			serviceRegistry.RegisterService(typeof(ILeaderboardsManager), new LeaderboardsManager(), true);

			ISequenceManager sequenceManager = new InitSequenceManager();
			sequenceManager.AddInitSequence("DataCenterInit", new List<ISequenceHandler>()
			{
				new DataCenterInitSequence(gameId, gameToken, gameVersion, serviceRegistry)
			});
			sequenceManager.AddInitSequence("AccountManagerInit", new List<ISequenceHandler>()
			{
				new AccountManagerInitSequence(gameId, gameToken, gameVersion)
			});
			sequenceManager.AddInitSequence("PassportInit", new List<ISequenceHandler>()
			{
				new PassportInitSequence(gameId, gameToken, gameVersion)
			});
			sequenceManager.AddInitSequence("LeaderboardsInit", new List<ISequenceHandler>()
			{
				new LeaderboardsInitSequence(ServicesConfig.inst.GetURL(ServicesConfigData.Server.Tiptop),
				                             ServicesConfig.inst.GetURL(ServicesConfigData.Server.Passport),
				                             serviceRegistry)
			});
			serviceRegistry.RegisterService(typeof(ISequenceManager), sequenceManager, true);
		}
	}
}
