/*
 * Connects to Google Play Games and shows, submits and unlocks against it through the
 * GooglePlayConnection and GooglePlayManager singletons. Start reads a saved flag and connects on
 * its own only if an earlier session reached SUCCESS; the connection events arrive in
 * OnConnectionResult, which saves that flag. The show methods either open the UI at once or start
 * a connect and leave a pending flag, which OnAuthenticationSucceeded honours after a successful
 * connection. Score and achievement calls do nothing unless the connection state is
 * STATE_CONNECTED.
 */
using UnityEngine;

public class GoogleGameServiceController : MonoBehaviour {
	
	private static GoogleGameServiceController m_Instance = null; 
    /// <summary>
    /// Saved flag in PlayerPrefs: 1 after any successful connection, otherwise 0 by default; this
    /// class only ever writes 1.
    /// </summary>
    private int    m_isPlayerHasGooglePlayConnection;


    
	
	/// <summary>
	/// Pending requests set when a show call found no connection; they are cleared once served or
	/// when authentication fails.
	/// </summary>
	private bool _isShowNeedAchievements;
	private bool _isShowNeedLeaderboard;
	
	// static name
    public static string leaderboardFreeId = "YOUR_FREE_LEADERBOARD_ID";
    public static string leaderboardId = "YOUR_LEADERBOARD_ID";
    public static string leaderboardFreeName = "leaderboard_best_players";
    public static string leaderboardName = "leaderboard_best_players";
	
	
    
	/// <summary>
	/// Finds the scene instance on first use and caches it; returns null if no such component
	/// exists.
	/// </summary>
	public static GoogleGameServiceController Instance {
		get {
			
			if(m_Instance == null)
				m_Instance = FindObjectOfType(typeof(GoogleGameServiceController)) as GoogleGameServiceController;
			
			return m_Instance;
		}
	}
	
	
    void Start() {
		
		
        // Before the listeners are added, the saved flag is read, so a player who has never
        // connected is not prompted at launch.
        m_isPlayerHasGooglePlayConnection = PlayerPrefs.GetInt( "GP_PlayerHasGooglePlayConnection" , 0 );
        
       
	
		// The listeners must be registered before connect() so the result event is not missed;
		// OnDestroy removes the same pair.
		SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_connected", OnPlayerConnected );
        SA_Singleton<GooglePlayConnection>.instance.addEventListener("connection_result_received", OnConnectionResult);
	
		if( m_isPlayerHasGooglePlayConnection == 1) 
		{
			SA_Singleton<GooglePlayConnection>.instance.connect();		
		}
		
		
       
	}
	
    void OnConnectionResult(CEvent e)
    {
        GooglePlayConnectionResult result = e.data as GooglePlayConnectionResult;

        SA_StatusBar.text = "ConnectionResul:  " +result.code.ToString();


        // Only SUCCESS is acted on; every other code is just shown on the status bar and logged.
        switch(result.code) {
            case GP_ConnectionResultCode.SUCCESS :
            {
                 
                 m_isPlayerHasGooglePlayConnection = 1;
                 // Saved immediately, so the next launch auto-connects in Start even if the app is
                 // killed.
                 PlayerPrefs.SetInt( "GP_PlayerHasGooglePlayConnection" , m_isPlayerHasGooglePlayConnection) ;
                 PlayerPrefs.Save();
    
                 OnAuthenticationSucceeded();
				 break;
            }
        }
        Debug.Log("OnConnectionResult: " + result.code.ToString());
    }

	private void OnPlayerConnected()
	{
		Connect();
	}
    private void OnConnectionResultReceived()
    {
    }
	
	
    private void Connect()
    {
    }
   
	
	void OnDestroy() {
		if(SA_Singleton<GooglePlayConnection>.instance != null) {
			SA_Singleton<GooglePlayConnection>.instance.removeEventListener( "player_connected", OnPlayerConnected );
			SA_Singleton<GooglePlayConnection>.instance.removeEventListener( "connection_result_received", OnConnectionResult );
		}
	}

    void OnAuthenticationFailed()
    {        
        Debug.Log("GoogleGameServiceController OnAuthenticationFailed: ");
		
		 _isShowNeedLeaderboard = false;
		 _isShowNeedAchievements = false;
        
    }

    void OnAuthenticationSucceeded()
    {
        Debug.Log("GoogleGameServiceController OnAuthenticationSucceeded: ");
		
		// Each pending flag is cleared before its show call, because that call would set it again
		// if the connection dropped.
		if(_isShowNeedAchievements) {
			_isShowNeedAchievements = false;
			ShowAchievements();
		}
		
		if(_isShowNeedLeaderboard) {
			_isShowNeedLeaderboard = false ;
			ShowLeaderboard();
		}
    
    }
	


    public  void ShowAchievements()

    {
		
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			SA_Singleton<GooglePlayManager>.instance.showAchievementsUI();
		} else {
            SA_Singleton<GooglePlayConnection>.instance.connect();
			_isShowNeedAchievements = true ;
		}

        
    }

    public void ShowLeaderboard()
    {
		
		
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
            // The free and full builds submit to and show different leaderboards, chosen by the
            // LevelSystem flag.
            if(LevelSystem.getInstance().m_isFreeVersion)
            {
                SA_Singleton<GooglePlayManager>.instance.showLeaderBoard(leaderboardFreeName);
            }
            else
            {
                SA_Singleton<GooglePlayManager>.instance.showLeaderBoard(leaderboardName);
            }
		} else {
            SA_Singleton<GooglePlayConnection>.instance.connect();
            _isShowNeedLeaderboard = true ;
		}
    }

    public  void SubmitScore(long score)
    {
        if (IsSignedIn())
		{
            if(LevelSystem.getInstance().m_isFreeVersion)
            {
                // Convert.ToInt32 throws OverflowException for scores outside the int range, e.g.
                // 3000000000.
                SA_Singleton<GooglePlayManager>.instance.submitScore(leaderboardFreeName, System.Convert.ToInt32(score));
		        
            }
            else
            {
                SA_Singleton<GooglePlayManager>.instance.submitScore(leaderboardName, System.Convert.ToInt32(score));
            }

        }
    }
	
	public void UnlockAchievement(string id) {
		// When not connected the achievement report is dropped, not queued.
		if (IsSignedIn()) {
            SA_Singleton<GooglePlayManager>.instance.reportAchievement(id);
        }
	}

    public bool IsSignedIn()
    {
        return GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
    }
   
}
