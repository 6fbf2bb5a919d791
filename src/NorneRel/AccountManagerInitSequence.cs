/*
 * Startup step that builds the account manager from callbacks packed in the sequence arguments,
 * registers it as the IAccountManager service, and finishes when the manager reports that its init
 * is done. HandleSequence unpacks the network, account and device-metadata arguments. It wires a
 * BackendHandler's request start and stop events to the network callbacks and passes that handler
 * into the AccountManager. The login and logout callbacks are attached after Init is called.
 */
using System;
using System.Collections.Generic;
using NorneRel.Utilities.Mono;
using NorneRel.Account;

namespace NorneRel
{
    public class AccountManagerInitSequence : SequenceHandler
    {
		private string gameID;
		private string gameToken;
        private string gameVersion;
        
        public AccountManagerInitSequence(string gameID, string gameToken, string gameVersion)
        {
            this.gameID = gameID;
			this.gameToken = gameToken;
            this.gameVersion = gameVersion;
            SequenceID = "AccountManagerInit";
		}

		public override void HandleSequence(SequenceInfo info)
        {
            base.HandleSequence(info);

            // Args must hold, in order: [0] two network callbacks (request started, request
            // stopped), [1] three account callbacks (login complete, login failed, logout
            // complete), [2] device metadata; short lists throw ArgumentOutOfRangeException and
            // wrong types throw InvalidCastException.
            List<Action<string, string>> networkCallbackList = (List<Action<string, string>>)info.Args[0];
            RequestNotification requestStartedNotification = new RequestNotification(networkCallbackList[0]);
            RequestNotification requestStoppedNotification = new RequestNotification(networkCallbackList[1]);

            List<Action> accountCallbackList = (List<Action>)info.Args[1];
            Action loginCompleteCallback = accountCallbackList[0];
            Action loginFailedCallback = accountCallbackList[1];
            Action logoutCompleteCallback = accountCallbackList[2];

            // The as cast leaves this null when Args[2] is not a string array.
            string[] extraDeviceMetaData = info.Args[2] as string[];

			BackendHandler handler = new BackendHandler();
            handler.RequestStarted += requestStartedNotification;
            handler.RequestStopped += requestStoppedNotification;

            IAccountManager accountManager = new AccountManager(Services.GetService<MonoUtility>().MonoEngine, Services.GetService<ISocialHelper>(), new LocalStorage("Shared"), handler, extraDeviceMetaData);

            // Registered with overwrite on, so running the sequence again replaces any earlier
            // account manager.
            Services.RegisterService(typeof(IAccountManager), accountManager, true);
            // Subscribed before Init so that a completion raised during Init itself still ends the
            // sequence; this is the only place the step ends.
            accountManager.InitComplete += delegate()
            {
                EndSequence(true);
            };

            accountManager.Init(gameID, gameToken, gameVersion, UnityEngine.Application.isWebPlayer);
            accountManager.LoginComplete += loginCompleteCallback;
            accountManager.LoginFailed += loginFailedCallback;
            accountManager.LogoutComplete += logoutCompleteCallback;
        }
    }
}
