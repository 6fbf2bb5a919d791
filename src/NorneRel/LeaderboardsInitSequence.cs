/*
 * Initialises the leaderboards manager for a logged-in player with a controller built over the
 * friend store passed as the first sequence argument. When the player is online with a social
 * login but the friend list is still empty, a coroutine checks the list every frame for up to 15
 * seconds before going on. Every outcome, including the early failures, ends the sequence through
 * the leaderboard callback.
 */
using System;
using System.Collections;
using NorneRel.Account;
using NorneRel.Social;
using NorneRel.Data;
using NorneRel.Utilities.Mono;
using UnityEngine;

namespace NorneRel
{
	public class LeaderboardsInitSequence : SequenceHandler
	{
		IServiceRegistry serviceRegistry;
		string leaderboardsURL;
		string passportURL;
		/// <summary>
		/// Seconds summed from frame deltas while waiting for friends; reset at the start of each
		/// wait.
		/// </summary>
		float runningWaitTime;
		//Have this as a field in-case we need to pass this value from outside the sequencehandler
		float waitingTime = 30f;


		public LeaderboardsInitSequence (string leaderboardsURL, string passportURL, IServiceRegistry serviceRegistry)
		{
			this.leaderboardsURL = leaderboardsURL;
			this.passportURL = passportURL;
			this.serviceRegistry = serviceRegistry;
			SequenceID = "LeaderboardsInit";
		}

		public override void HandleSequence (SequenceInfo info)
		{
			base.HandleSequence (info);

			IAccountManager accountManager = serviceRegistry.GetService<IAccountManager> ();

			// A missing account manager ends the sequence as failed without reading the sequence
			// arguments.
			if (accountManager == null) {
				Debug.LogError ("LeaderboardsInitSequence | accountManager cannot be null!");
				HandleOnLeaderboardsInitialize (false);
				return;
			}

			if (!string.IsNullOrEmpty (accountManager.AccessToken)) {
				// The as cast turns a missing store or any other type into null.
				IFriendStore friendStore = info.Args [0] as IFriendStore;

				if(Application.internetReachability != NetworkReachability.NotReachable &&
				   accountManager.LogStatus == LoginType.OnlineSocial)
				{
					// An online social login without a friend store counts as a failure.
					if(friendStore == null)
					{
						Debug.LogError("LeaderboardsInitSequence | friendStore cannot be null while cyroto backendhandler is not! This could mean player is online, but FriendStore did not init.");
						HandleOnLeaderboardsInitialize(false);
					}
					else if(friendStore.GetFriendList().Count > 0)
					{
						HandleOnFriendStoreInitialized(friendStore, accountManager);
					}
					else
					{
						MonoUtility mono = serviceRegistry.GetService<MonoUtility>();
						// The list may still be loading, so it is checked on the mono engine
						// instead of blocking this call.
						mono.RunCoroutine(WaitForFriendStore(friendStore, accountManager), 0);
					}
				}
				else
				{
					// Offline or non-social logins go on with no backend, and the store may be
					// null.
					HandleOnFriendStoreInitialized(friendStore, accountManager, false);
				}
			} 
			else {
				Debug.LogWarning ("LeaderboardsInitSequence | Leaderboards not initialized. AccessToken seems to be empty. Did login proceed successfully?");
				HandleOnLeaderboardsInitialize (false);
			}
		}

		IEnumerator WaitForFriendStore(IFriendStore friendStore, IAccountManager accountManager)
		{
			// The field's starting value is replaced here, so a wait times out after about 15
			// seconds, e.g. about 450 frames at 30 frames per second.
			waitingTime = 15;
			runningWaitTime = 0;

			Debug.Log("LeaderboardsInitSequence.WaitForFriendStore | Waiting for friend store to populate..");

			while(friendStore.GetFriendList().Count <= 0 && runningWaitTime < waitingTime)
			{
				runningWaitTime += Time.deltaTime;
				yield return null;
			}

			if(friendStore.GetFriendList().Count > 0)
			{
				Debug.Log("LeaderboardsInitSequence.WaitForFriendStore | Friend store populated..");
				HandleOnFriendStoreInitialized(friendStore, accountManager, true);
			}
			else if(runningWaitTime >= waitingTime)
			{
				Debug.LogWarning("LeaderboardsInitSequence.WaitForFriendStore | Friend store timed out. No friend loaded!");
				HandleOnFriendStoreInitialized(friendStore, accountManager, true);
			}
		}

		void HandleOnFriendStoreInitialized(IFriendStore friendStore, IAccountManager accountManager, bool isOnline = true)
		{
			IBackendHandler backend = null;
			// The backend takes its game ID, token and version from the static Services rather
			// than the registry.
			ILeaderboardsController leaderboardsController = new LeaderboardsController(friendStore, new DataStorage(accountManager.AccountId));
			ILeaderboardsManager leaderboardsManager = serviceRegistry.GetService<ILeaderboardsManager>();

			if (isOnline) {
				backend = new BackendHandler();
				backend.Init(Services.GetService<MonoUtility>().MonoEngine,
							 Services.GameID,
							 Services.GameToken,
							 Services.GameVersion,
							 accountManager.AccountId,
							 accountManager.UserItemId,
							 accountManager.AccessToken,
							 20f);
			}

			// The manager reports its result to HandleOnLeaderboardsInitialize, which ends the
			// sequence with that flag.
			leaderboardsManager.Initialize (leaderboardsURL, passportURL, leaderboardsController, backend, HandleOnLeaderboardsInitialize);
		}

		void HandleOnLeaderboardsInitialize(bool success)
		{
			Debug.Log ("Leaderboards initialized. Success? " + success);
			// Every path of this sequence, success or failure, finishes here.
			EndSequence (success);
		}
	}
}
