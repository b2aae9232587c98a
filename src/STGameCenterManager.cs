/*
 * Wraps Game Center calls for showing leaderboards and achievements and for reporting scores and
 * achievements, as one instance kept across scene loads. Each request first checks
 * isWaitingForPlayerAuthentication and drops itself if an authentication is pending. If the player
 * is signed in, the request calls GameCenterBinding at once. Otherwise it stores what it needs in
 * fields, subscribes a success and a failure handler to GameCenterManager, starts authentication
 * and sets the waiting flag. Each handler clears the flag and detaches both of its handlers before
 * acting; achievement reports are counted through finished events, and Update raises
 * AchievementsReported once the whole batch has been counted.
 */
using UnityEngine;

public class STGameCenterManager : MonoBehaviour
{
	// inspector variables
	public int score;
	/// <summary>
	/// Shared by the leaderboard and score flows: stored before authentication starts, read by
	/// their success handlers, and cleared by the leaderboard failure handler.
	/// </summary>
	public string leaderboardID;
	public string[] achievementsToReport;

	// Singleton declaration
	public static STGameCenterManager singleton = null;
	/// <summary>
	/// True from ReportAchievements until ResetAchievementReporting; Update checks the count only
	/// while it is set.
	/// </summary>
	private bool reportingAchievements = false;
	private int achievementReportsObtained = 0;
	public delegate void AchievementsReportedHandler(bool success);
	/// <summary>
	/// Raised only from Update and only with true; a failed authentication or a failed report
	/// resets the batch without raising it.
	/// </summary>
	public event AchievementsReportedHandler AchievementsReported;		

	/// <summary>
	/// While true, every request method returns early, so a second request during a pending sign-in
	/// is dropped rather than queued.
	/// </summary>
	public bool isWaitingForPlayerAuthentication;
		
	/// <summary>
	/// Returns the stored instance, else one found in the scene, else a new GameObject carrying
	/// this component; the result is kept in singleton.
	/// </summary>
	public static STGameCenterManager Singleton
	{
		get
		{
			if (singleton == null)
			{
				singleton = FindObjectOfType(typeof (STGameCenterManager)) as STGameCenterManager; 
				
				if (singleton == null)
				{
					singleton = new GameObject("STGameCenterManager").AddComponent<STGameCenterManager>();
				}
			}
			return singleton;
		}
	}
	
	/// <summary>
	/// The first instance to wake claims singleton and survives scene loads; a later duplicate
	/// destroys only its component and leaves its GameObject. The middle branch covers an instance
	/// that the Singleton getter found before its own Awake ran.
	/// </summary>
	void Awake () 
	{
		if ( singleton == null ) 
		{
			singleton = this;
			DontDestroyOnLoad( gameObject );
		}
		else
		{
			if (singleton == this)
			{
				DontDestroyOnLoad( gameObject );
			}
			else
			{
				Destroy(this);
				return;
			}
		}
	}
	
	void Update()
	{
		// reportingAchievements is tested first, so the list, set to null by the reset, is never
		// read after a batch ends. Example: with three IDs, the third finished report makes the
		// count 3, and the event fires on the next Update.
		if (reportingAchievements && (achievementReportsObtained == achievementsToReport.Length))
		{
			if (AchievementsReported != null)
			{
				AchievementsReported(true);
			}
			
			ResetAchievementReporting();
		}
	}
	
	#region Example: Showing a leaderboard
	// player wants to view a leaderboard, check
	public void ShowLeaderboard( string _leaderboardID )
	{
		if (isWaitingForPlayerAuthentication)
		{
			return;
		}
		
        // if the player is already authenticated, show the leaderboard!
        if( GameCenterBinding.isPlayerAuthenticated() )
            GameCenterBinding.showLeaderboardWithTimeScopeAndCategory( GameCenterLeaderboardTimeScope.Week, _leaderboardID );
        else
        {
            // store local copy of leaderboardID
            SetLeaderboardToShow( _leaderboardID );
            
            // hook into the authentication event so we know when our player is authenticated
            GameCenterManager.playerAuthenticated += ShowLeaderboardUponAuthentication;
			// Both handlers are attached so that whichever outcome arrives can detach the pair.
			GameCenterManager.playerFailedToAuthenticate += ShowLeaderboardUponAuthenticationFailed;
            GUIDialogs.Singleton.EnableProgressDialog("Authenticating...");
            
			// authenticate
			GameCenterBinding.authenticateLocalPlayer();
			
			isWaitingForPlayerAuthentication = true;
        }
    }
	
	// callback for ShowLeaderboard event
	public void ShowLeaderboardUponAuthentication()
	{
		GUIDialogs.Singleton.ShowProgressDialog = false;
		isWaitingForPlayerAuthentication = false;
        GameCenterManager.playerAuthenticated -= ShowLeaderboardUponAuthentication;
        GameCenterManager.playerFailedToAuthenticate -= ShowLeaderboardUponAuthenticationFailed;
        // Uses the ID stored by SetLeaderboardToShow, since the authentication event passes no
        // arguments.
        GameCenterBinding.showLeaderboardWithTimeScopeAndCategory( GameCenterLeaderboardTimeScope.Week, leaderboardID );
    }
	
	public void ShowLeaderboardUponAuthenticationFailed(string error)
	{
		Debug.Log("Authentication failed while trying to show leaderboard: " + leaderboardID + "\nerror: " + error);
		
		GUIDialogs.Singleton.ShowProgressDialog = false;
		
		// Below three failures, as counted by PrimaryController, an in-game warning is shown; from
		// the third on, an alert goes through iPhoneUtilities instead.
		if(PrimaryController.Singleton.FailedAuthentications<3)
        	GUIDialogs.Singleton.EnableModalDialog("Warning", "Could not authenticate to Game Center. Please try again soon.");
        else
			iPhoneUtilities.Singleton.ShowAlertOfType((int)iPhoneUtilities.AlertType.GameCenterSignInError);
		
		isWaitingForPlayerAuthentication = false;
		GameCenterManager.playerAuthenticated -= ShowLeaderboardUponAuthentication;
        GameCenterManager.playerFailedToAuthenticate -= ShowLeaderboardUponAuthenticationFailed;
		// Cleared so the stored ID does not carry over to the next request.
		leaderboardID = string.Empty;
	}
	#endregion
	#region Example: Showing the achievements
	// check for achievements
	public void ShowAchievements()
	{
		if (isWaitingForPlayerAuthentication)
		{
			return;
		}
		
		// if the player is already authenticated, show achievements
		if (GameCenterBinding.isPlayerAuthenticated())
		{
			GameCenterBinding.showAchievements();
		}
		else
		{
			// hook into the authentication event so we know when our player is authenticated
			GameCenterManager.playerAuthenticated += ShowAchievementsUponAuthentication;
			GameCenterManager.playerFailedToAuthenticate += ShowAchievementsUponAuthenticationFailed;
			GUIDialogs.Singleton.EnableProgressDialog("Authenticating...");
			
			// authenticate
			GameCenterBinding.authenticateLocalPlayer();
			
			isWaitingForPlayerAuthentication = true;
		}
	}

	// callback for ShowAchievements event
	public void ShowAchievementsUponAuthentication()
	{
		GUIDialogs.Singleton.ShowProgressDialog = false;
		isWaitingForPlayerAuthentication = false;
		GameCenterManager.playerAuthenticated -= ShowAchievementsUponAuthentication;
        GameCenterManager.playerFailedToAuthenticate -= ShowAchievementsUponAuthenticationFailed;
		GameCenterBinding.showAchievements();
	}
	
	public void ShowAchievementsUponAuthenticationFailed(string error)
	{
		Debug.Log("Authentication failed while trying to show achievements: " + error);
		
		GUIDialogs.Singleton.ShowProgressDialog = false;
		
		if(PrimaryController.Singleton.FailedAuthentications<3)
        	GUIDialogs.Singleton.EnableModalDialog("Warning", "Could not authenticate to Game Center. Please try again soon.");
		else
			iPhoneUtilities.Singleton.ShowAlertOfType((int)iPhoneUtilities.AlertType.GameCenterSignInError);
			
		isWaitingForPlayerAuthentication = false;
		GameCenterManager.playerAuthenticated -= ShowAchievementsUponAuthentication;
        GameCenterManager.playerFailedToAuthenticate -= ShowAchievementsUponAuthenticationFailed;
	}
	#endregion
	#region Example: Reporting achievement progress
	// reports 100% progress for an achievement
	public void ReportAchievements( string[] _achievementID )
	{
		// Stored before the waiting check, so even a call that returns early replaces the list and
		// turns reporting on.
		achievementsToReport = _achievementID;
		reportingAchievements = true;
		
		if (isWaitingForPlayerAuthentication)
		{
			return;
		}
		
        // if the player is already authenticated, report the achievements
        if( GameCenterBinding.isPlayerAuthenticated() )
		{
			ReportAchievementsUponAuthentication();
		}
        else
        {
            // hook into the authentication event so we know when our player is authenticated
            GameCenterManager.playerAuthenticated += ReportAchievementsUponAuthentication;
			GameCenterManager.playerFailedToAuthenticate += ReportAchievementsUponAuthenticationFailed;
           
			// authenticate
			GameCenterBinding.authenticateLocalPlayer();
			
			isWaitingForPlayerAuthentication = true;
        }
    }
	#endregion
	
	public void ReportAchievementsUponAuthentication()
	{
		// Called directly when the player is already signed in, or as the success handler; in the
		// first case the removals below do nothing, since removing an unattached delegate has no
		// effect.
		isWaitingForPlayerAuthentication = false;
		
        GameCenterManager.playerAuthenticated -= ReportAchievementsUponAuthentication;
        GameCenterManager.playerFailedToAuthenticate -= ReportAchievementsUponAuthenticationFailed;
		
		// Attached once per batch and removed in ResetAchievementReporting; a batch sent before the
		// last one was counted replaces it. Each finished report raises the count that Update
		// compares to the list length.
		achievementReportsObtained = 0;
		GameCenterManager.reportAchievementFinished -= HandleReportAchievementFinished;
        GameCenterManager.reportAchievementFailed -= HandleReportAchievementFailed;
		GameCenterManager.reportAchievementFinished += HandleReportAchievementFinished;
        GameCenterManager.reportAchievementFailed += HandleReportAchievementFailed;
		
		for (int i = 0; i < achievementsToReport.Length; i++)
		{
			GameCenterBinding.reportAchievement( achievementsToReport[i], 100.0f );
		}
    }
	
	/// <summary>
	/// Ends the batch without raising AchievementsReported.
	/// </summary>
	public void ReportAchievementsUponAuthenticationFailed(string error)
	{
		isWaitingForPlayerAuthentication = false;
		
		Debug.Log("Reporting achievements failed.\nerror: " + error);
		
		ResetAchievementReporting();				
	}
	
	public void HandleReportAchievementFinished()
	{
		// Counts any finished report, not a particular ID, so the total only tells how many
		// reports have come back.
		achievementReportsObtained++;
	}
	
	/// <summary>
	/// One failure abandons the whole batch: the reset detaches the handlers, so results still
	/// arriving for it are not counted.
	/// </summary>
	public void HandleReportAchievementFailed(string error)
	{
		Debug.Log("Handle Report Achievement Failed: " + error);
		ResetAchievementReporting();
	}
	
	/// <summary>
	/// Detaches every achievement handler, including the authentication pair, so it can be called
	/// from any stage; removing a handler that is not attached does nothing.
	/// </summary>
	private void ResetAchievementReporting()
	{
		reportingAchievements = false;
		achievementReportsObtained = 0;
		
		achievementsToReport = null;
		
	    GameCenterManager.playerAuthenticated -= ReportAchievementsUponAuthentication;
        GameCenterManager.playerFailedToAuthenticate -= ReportAchievementsUponAuthenticationFailed;
		
		GameCenterManager.reportAchievementFinished -= HandleReportAchievementFinished;
        GameCenterManager.reportAchievementFailed -= HandleReportAchievementFailed;		
	}
	
	public void SetLeaderboardToShow( string _leaderboardID )
	{
		leaderboardID = _leaderboardID;
	}
	
	#region Example: Reporting Scores
	// report a score, first checking to determine if the player is logged in
	public void ReportScore( int _score, string _leaderboardID )
	{
		if (isWaitingForPlayerAuthentication)
		{
			return;
		}
		
        // are we authenticated? if so, just report the score and leave
        if( GameCenterBinding.isPlayerAuthenticated() )
        {
			// check to make sure the leaderboard ID isn't empty
	        if (_leaderboardID == string.Empty)
	        {
	        	Debug.Log("Leaderboard ID is empty. Can't report score.");
	        }
	        else
	        {
	            // store scores localy
	            SetScoreToReport( _score, _leaderboardID );
	            
	            // report the score
	            GameCenterBinding.reportScore( score, leaderboardID );
	        }
		}
        else
        {
            // store scores localy
            SetScoreToReport( _score, _leaderboardID );
            
            // hook into the authentication event so we know when our player is authenticated
            GameCenterManager.playerAuthenticated += ReportScoreUponAuthentication;
			GameCenterManager.playerFailedToAuthenticate += ReportScoreUponAuthenticationFailed;
           
			// authenticate
			GameCenterBinding.authenticateLocalPlayer();

			isWaitingForPlayerAuthentication = true;
        }
    }
	
	public void SetScoreToReport( int _score, string _leaderboardID )
	{
		score = _score;
		leaderboardID = _leaderboardID;
	}
	
	// callback for ReportScore event
	public void ReportScoreUponAuthentication()
	{
		isWaitingForPlayerAuthentication = false;
		
        GameCenterManager.playerAuthenticated -= ReportScoreUponAuthentication;
        GameCenterManager.playerFailedToAuthenticate -= ReportScoreUponAuthenticationFailed;
		
		// is the leaderboard empty?
        if( leaderboardID == string.Empty )
        {
         	Debug.Log("Leaderboard ID is empty. Can't report score upon authentication.");
        }
		else
		{
            // report the score
            GameCenterBinding.reportScore( score, leaderboardID );
        }
    }
	
	public void ReportScoreUponAuthenticationFailed(string error)
	{
		isWaitingForPlayerAuthentication = false;
		
		GameCenterManager.playerAuthenticated -= ReportScoreUponAuthentication;
        GameCenterManager.playerFailedToAuthenticate -= ReportScoreUponAuthenticationFailed;
		
		// The score and ID stay in their fields, and nothing retries the report.
		Debug.Log("Authentication failed while trying to report score: " + score + " to leaderboard: " + leaderboardID);
	}
	#endregion
}
