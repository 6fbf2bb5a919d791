/*
 * Runs the social account popup. Initialize picks the panels from two login flags: a valid session
 * shows logout, logged in with an invalid session shows login with a restore label, and logged out
 * shows plain login. Login checks reachability, hides the buttons and shows a connecting
 * animation. On success it refreshes friend progress and the map and closes; on failure it
 * restores the buttons and shows a failure panel. Logout reloads the start loading scene, and
 * ReturningUIName picks the screen shown after closing.
 */
using UnityEngine;

public class MapCentralFB : DCUIComponent		   {

	[SerializeField]private GameObject panelLogin;
	[SerializeField]private GameObject panelLogout;
	
	[SerializeField]private GameObject				panelConnecting;
	[SerializeField]private Animation				animConnect;
	
	[SerializeField]private GameObject				panelLoginFailed;
	
	[SerializeField]private GameObject				panelNoConnection;
	
	[SerializeField]private Animation				animNoConnection;
	
	[SerializeField]private TweenCreatorBundle		tweenBundle;
	
	[SerializeField]private GameObject loginAndLogoutCloseButton;
	[SerializeField]private GameObject loginToRestoreSessionCloseButton;
	[SerializeField]private GameObject loginButton;
	
	[SerializeField]private GameObject labelForLogIn;
	[SerializeField]private GameObject labelForLogInToRestoreSession;
	
	[SerializeField]private UILabel accountNameLabel;
	
	/// <summary>
	/// Empty means MapHUD, and CloseWindow resets it to MapHUD after each close.
	/// </summary>
	private string returningUIName = string.Empty;
	
	public string ReturningUIName
	{
		get
		{
			return this.returningUIName;
		}
		set
		{
			this.returningUIName = value;
		}
	}
	
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	public override void Show ()
	{
		base.Show();
		
		this.Initialize();
		
		DCSoundManager.GetInstance().PlaySfx("MainPopUpIn", true, 0f);
		this.tweenBundle.GetSequence("SHOW").BeginSequence(null);
	}
	
	public void OnLoginClick()
	{
		// Only a login with a valid session counts as done; a session that is not valid goes
		// through login again.
		if(PPLSDK.IsLoggedIn && PPLSDK.IsLoggedInWithValidSession)
		{
			Debug.Log("Player is already logged in.");
			return;
		}
		
		if(!this.HasAvailableInternetConnection())
		{
			this.ShowNoConnection();
			return;
		}
		
		this.HideNoConnection();
		
		// The connecting panel and its animation are touched here only when the panel is assigned.
		if(this.panelConnecting != null)
		{
			this.panelConnecting.SetActive(true);
			this.animConnect.Play();
		}
		
		this.loginAndLogoutCloseButton.SetActive(false);
		this.loginToRestoreSessionCloseButton.SetActive(false);
		this.labelForLogInToRestoreSession.SetActive(false);
		this.loginButton.SetActive(false);
		this.labelForLogIn.SetActive(false);
		
		this.labelForLogInToRestoreSession.SetActive(false);
		
		PPLSDK.Login(delegate(bool success)
		{
			if(this.panelConnecting != null)
			{
				this.panelConnecting.SetActive(false);
				this.animConnect.Stop();
			}
			
			if(success)
			{
				AnalyticsManager.GetInstance().GetAnalytics().DCFBLogin();
				FriendProgressHandler.GetInstance().Initialize();				
				AdventureMapController.GetInstance().RefreshOnAccountChange();
				// Closing goes back to ReturningUIName, or to MapHUD when that is empty.
				CloseWindow();
			}
			else
			{
				Debug.LogError("Facebook log in has failed!");
				this.labelForLogIn.SetActive(true);
				
				this.panelConnecting.SetActive(false);
				this.panelLoginFailed.SetActive(true);
				this.loginAndLogoutCloseButton.SetActive(true);
				this.loginButton.SetActive(true);
			}
		});
	}
	
	public void LogOut()
	{
		if(!PPLSDK.IsLoggedIn)
		{
			Debug.Log("Player is already logged out.");
			return;
		}
		
		PPLSDK.Logout();
		AnalyticsManager.GetInstance().GetAnalytics().DCFBLogout();
		
		// The map is refreshed before the start loading scene replaces the current scene.
		AdventureMapController.GetInstance().RefreshOnAccountChange();
		
		string scene = "StartLoadingScreen";
		Application.LoadLevel(scene);
	}
	
	public void CloseWindow()
	{
		if(this.returningUIName == string.Empty)
		{
			this.returningUIName = "MapHUD";
		}
		DCSoundManager.GetInstance().PlaySfx("MainPopUpOut", true, 0f);
		this.tweenBundle.GetSequence("HIDE").BeginSequence(delegate
		{
			DCUIManager.Instance.Show(this.returningUIName);
			// Reset after showing, so a later open without a caller returns to MapHUD.
			this.returningUIName = "MapHUD";
		});
	}
	
	public void LogOutAndClose()
	{
		// Same as LogOut. The scene reload replaces this popup, so no closing tween is played.
		this.LogOut();
	}

	private void Initialize()
	{
		this.panelConnecting.SetActive(false);		
		this.accountNameLabel.gameObject.SetActive(false);
		
		// Logged out with a valid session matches no branch, so the panels keep their previous
		// state.
		if(PPLSDK.IsLoggedIn && PPLSDK.IsLoggedInWithValidSession)
		{
			this.panelLogin.SetActive(false);
			this.panelLogout.SetActive(true);
			
			this.loginAndLogoutCloseButton.SetActive(true);
			
			this.loginToRestoreSessionCloseButton.SetActive(false);
			this.labelForLogInToRestoreSession.SetActive(false);
		}
		else if(PPLSDK.IsLoggedIn && !(PPLSDK.IsLoggedInWithValidSession))
		{
			this.panelLogin.SetActive(true);
			this.panelLogout.SetActive(false);
			
			this.labelForLogInToRestoreSession.SetActive(true);
			this.labelForLogIn.SetActive(false);
			
			this.loginAndLogoutCloseButton.SetActive(false);
			
			this.loginToRestoreSessionCloseButton.SetActive(true);
		}
		else if(!PPLSDK.IsLoggedIn && !(PPLSDK.IsLoggedInWithValidSession))
		{
			this.panelLogin.SetActive(true);
			this.panelLogout.SetActive(false);
			
			this.labelForLogInToRestoreSession.SetActive(false);
			this.labelForLogIn.SetActive(true);
			
			this.loginAndLogoutCloseButton.SetActive(true);
			
			this.loginToRestoreSessionCloseButton.SetActive(false);
			this.labelForLogInToRestoreSession.SetActive(false);

		}

		// Every state ends with the no-connection and failure panels hidden and the login button
		// on.
		this.HideNoConnection();
		
		this.panelLoginFailed.SetActive(false);
		this.loginButton.SetActive(true);
	}
	
	private bool HasAvailableInternetConnection()
	{
		bool hasAvailableConnection= false;
		// LAN and carrier data count as connected; any other reachability value, such as
		// NotReachable, does not.
		switch(Application.internetReachability) //Available connection via 3G, Wifi, etc.
		{
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				hasAvailableConnection = true;
				break;
				
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				hasAvailableConnection = true;
				break;
				
			default:
				hasAvailableConnection = false;
				break;
		}
		
		return hasAvailableConnection;
	}
	
	private void ShowNoConnection()
	{
		this.panelNoConnection.SetActive(true);
		// Shown by OnLoginClick when no network is reachable, and hidden on the next attempt or
		// the next showing.
		this.animNoConnection.Play();
	}
	
	private void HideNoConnection()
	{
		this.animNoConnection.Stop();
		this.panelNoConnection.SetActive(false);
	}
}
