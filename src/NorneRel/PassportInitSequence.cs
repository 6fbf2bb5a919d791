/*
 * Initialises the account service as a sequence step. It builds a backend handler and a
 * PassportManager, and forwards the manager's init, login, login-failure and logout events to
 * caller-supplied handlers. It then registers the manager as IAccountManager and starts its Init.
 * The sequence is ended as successful immediately after Init is called, without waiting for
 * InitComplete.
 */
using UnityEngine;
using System;
using NorneRel.Account;
using NorneRel.Request;
using NorneRel.Gold;
using NorneRel.Utilities.Mono;

namespace NorneRel
{
    public class PassportInitSequence : SequenceHandler
    {
        private IAccountManager accountManager;
        private string gameID;
		private string gameToken;
		private string gameVersion;
		private string environment;
		private string previousAccountID;

		public PassportInitSequence(string gameID, string gameToken, string gameVersion)
		{
			this.gameID = gameID;
			this.gameToken = gameToken;
			this.gameVersion = gameVersion;
            this.SequenceID = "PassportInit";
		}
        public override void HandleSequence(SequenceInfo info)
        {
            base.HandleSequence(info);
            
            // info.Args must hold five delegates in this order: init, login complete, login
            // failed, logout complete, unauthorized request. A wrong type throws
            // InvalidCastException, while null handlers are tolerated.
            Action handleAccountManagerOnAccountInit = (Action)info.Args[0];
            Action<LoginType> handleAccountManagerOnLoginComplete = (Action<LoginType>)info.Args[1];
            Action<LoginType> handleAccountManagerOnLoginFailed = (Action<LoginType>)info.Args[2];
            Action<LoginType> handleAccountManagerOnLogoutComplete = (Action<LoginType>)info.Args[3];
            Action handleOnUnauthorizedRequest = (Action)info.Args[4];
            
            MonoBehaviour mono = Services.GetService<MonoUtility>().MonoEngine;
            ISocialHelper socialHelper = Services.GetService<ISocialHelper>();
            BackendHandler backendHandler = new BackendHandler();
            backendHandler.OnUnauthorizedRequest += handleOnUnauthorizedRequest;
            // Account data is kept in a LocalStorage named "Shared". The MonoBehaviour and social
            // helper come from MonoUtility and ISocialHelper services registered earlier.
            accountManager = new PassportManager(mono, socialHelper, new LocalStorage("Shared"),
                                                 backendHandler, null);
            
            accountManager.InitComplete += delegate {
                if (handleAccountManagerOnAccountInit != null)
                    handleAccountManagerOnAccountInit();
            };
            accountManager.LoginComplete += delegate {
                if (handleAccountManagerOnLoginComplete != null)
					handleAccountManagerOnLoginComplete(accountManager.LogStatus);
            };
            accountManager.LoginFailed += delegate {
                if (handleAccountManagerOnLoginFailed != null)
					handleAccountManagerOnLoginFailed(accountManager.LogStatus);
            };
            accountManager.LogoutComplete += delegate {
				if (handleAccountManagerOnLogoutComplete != null)
					handleAccountManagerOnLogoutComplete(accountManager.LogStatus);
            };

            // Registration precedes Init, so code reacting to the manager's events can already
            // fetch IAccountManager from Services.
            Services.RegisterService(typeof(IAccountManager), accountManager, false);

			accountManager.Init(gameID, gameToken, gameVersion, UnityEngine.Application.isWebPlayer);
            
            EndSequence(true);
        }
    }
}
