/*
 * Account manager. Init takes the game credentials, and Login, Logout and Relogin follow. Outcomes
 * arrive as events, and LogTypeChanged carries the new LoginType. The ids, token and social name
 * describe the current account.
 */
using System;

namespace NorneRel.Account
{
	public interface IAccountManager
	{
		event Action<LoginType> LogTypeChanged;

		event Action InitComplete;

		event Action LoginComplete;

		event Action LoginFailed;

		event Action LogoutComplete;

		event Action LogoutFailed;

		LoginType LogStatus { get; }

		string AccountId { get; }

		string SocialId { get; }

		string AccessToken { get; }

		string UserItemId { get; }

		string SocialUserName { get; }

		void Init(string gameId, string gameToken, string gameVersion, bool isStraightToSocial = false);

		void Login();

		void Logout();

		void Relogin();
	}
}
