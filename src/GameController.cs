/*
 * Runs one play session of a level scene and is the scene-wide singleton that other scripts reach
 * through GameController.singleton. Awake builds the Level from the static levelObj, loading a
 * default when none was set. It then applies the theme, computes the death height, spawns
 * underground deco and picks music by level type. Play moves through pause and resume, death, and
 * EndGame, which saves scores to PlayerPrefs. In a game level it then chains coroutines that slow
 * time, report Game Center scores and achievements, and slide in the level-select screens. In the
 * level editor, each edit-mode change toggles game events, music and this component's Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MenuController
{
	/// <summary>
	/// Static so the level chosen before the scene loads is still set here; Awake loads a default
	/// only while it is null.
	/// </summary>
	public static LevelObject levelObj;
	public static Level level;
	
	public Rigidbody carRb;
	
	public AudioClip victorySound;
	public AudioSource carAudio;
	public AudioClip drumAnticipation;
	public AudioClip babyCatchSound;
	
	public AudioSource musicAudio;
	public AudioClip[] desertMusicClips;
	public AudioClip[] undergroundMusicClips;
	public AudioClip[] forestMusicClips;
	
	public LevelTimer levelTimer;
	public TruckCamera gameCamScript; 
	
	/// <summary>
	/// Lowest ground bottom minus deathHeightOffset; in this class it is set only by
	/// RecalculateDeathHeight.
	/// </summary>
	[HideInInspector]
	public float deathHeight;
	float deathHeightOffset = 10.0f;
	/// <summary>
	/// Read by triggers such as Flag before they react; ToggleGameEventsAndPausing always sets it
	/// together with pauseAllowed.
	/// </summary>
	[HideInInspector]
	public bool gameEventsEnabled = true;
	GameGUIController gameGUICtrl;
	bool gamePaused = false;
	[HideInInspector]
	public bool pauseAllowed = true;
	bool restartAllowed = true;
	
	public Animation bottomHUDAnimation;
	public Animation topHUDAnimation;
	
	public AudioClip menuMusicClip;
	
	public AudioClip clickClip;
	
	string leaderboardName = string.Empty;
	
	public DirtDecoSpawner uDecoSpawner;
	
	public LevelThemeManager levelThemeManager;
	
	public static GameController singleton;
	
	/// <summary>
	/// Score saved before this run, later compared with the score after the run so the trophy case
	/// can hide medals already held.
	/// </summary>
	LevelScore startingLevelScore;
	
	public delegate void GameEndHandler();
	public event GameEndHandler GameEndEvent;
	
	public float LowestGroundPieceBottomHeight
	{
		get{
			// Starts at 0, so the result is never above 0 even when all ground sits higher. Game
			// levels use the renderer bottom of each child whose tag contains front; other scenes
			// use that child's y minus 30.
			float minHeight = 0f;
			if( level != null ){
				foreach(GameObject groundTile in level.groundTiles ){
					List<GameObject> shapes = Utilities.GetChildrenWithTagContains(groundTile.transform, "front");
					foreach( GameObject shape in shapes ){
						float height = (Utilities.IsGameLevel) ? 
							shape.renderer.bounds.min.y :
								shape.transform.position.y - 30.0f;
						if( height < minHeight ){
							minHeight = height;
						}
					}
				}
			}
			return minHeight;
		}
	}
	
	void Awake() {
		// A second instance only logs a warning; the newest one becomes the singleton.
		if( singleton != null ) {
			Debug.LogWarning("There are more than one GameController instances in the scene. Fix this by removing all but one.");
		}
		singleton = this;
		
		iPhoneKeyboard.hideInput = true;
		
		gameGUICtrl = guiCtrl as GameGUIController;
		
		// Time.timeScale carries over between scenes, so time is resumed here in case the previous
		// scene left it paused or slowed.
		TimeScaler.Resume();
		
		GUIController.sharedInstance.GenericInputEnabled = true;
		if ( levelObj == null ) {
			if (Utilities.IsGameLevel) {
				Debug.LogWarning("Loading default TAKE IT EASY scene!");
				levelObj = LevelLoader.LoadLevelFromResources( "Take It Easy" ); 
			} else {
				Debug.LogWarning("Loading default LevelEditor scene!");
				levelObj = LevelLoader.LoadLevelFromResources( "DesertSource" );
				PrimaryController.Singleton.selectedLevel = levelObj;
			}
		}
		
		// Must run before RecalculateDeathHeight, which walks level.groundTiles.
		CreateLevelFromLevelObject();
		
		levelThemeManager.ApplyLevelTheme();
		
		RecalculateDeathHeight();
		
		SpawnUnderGroundDeco(true);
		
		//set the right music based on level type
		if (levelObj.LevelType == LevelObject.LevelTypes.desert) {
			// Integer Random.Range excludes its maximum, so any clip from index 0 to Length-1 can
			// be picked; other level types keep the clip set in the Inspector.
			musicAudio.clip = desertMusicClips[Random.Range(0,desertMusicClips.Length)];
		} else if (levelObj.LevelType == LevelObject.LevelTypes.underground) {
			musicAudio.clip = undergroundMusicClips[Random.Range(0,undergroundMusicClips.Length)];
		} else if (levelObj.LevelType == LevelObject.LevelTypes.forest) {
			musicAudio.clip = forestMusicClips[Random.Range(0,forestMusicClips.Length)];
		}
		
		if( Options.MusicEnabled ) {
			musicAudio.Play();
		}
		
		//store starting score
		string pref = PlayerPrefs.GetString( "_level" + levelObj.Name, string.Empty );
		startingLevelScore = new LevelScore( pref );
		
		if (Utilities.IsGameLevel) {
			Screen.showCursor = false;
		}
	}
	
	void Start() {
		if (Utilities.IsLevelEditor) {
			// OnDestroy removes this subscription.
			LevelEditor.singleton.LevelEditorModeChanged += HandleLevelEditorModeChanged;
		}
		
		BoxColliderCreator.singleton.GenerateColliders();
	}

	/// <summary>
	/// Adds to PlayerPoints prefs key.
	/// </summary>
	/// <param name='points'>
	/// Points.
	/// </param>
	public static void AddToPlayerPoints( int points ) {
		// Thresholds are checked on the new total; for example, 45 plus 10 gives 55, which passes
		// 50 but not 100. Achievements are requested on every call past a threshold, not only when
		// the threshold is first crossed, and the last-bucket check runs on every call whatever
		// the points.
		int currentPoints = PlayerPrefs.GetInt("playerPoints",0);
		PlayerPrefs.SetInt( "playerPoints", currentPoints + points );

		
		if (currentPoints + points >= 50) {
			//achievement earned
			Achievement.singleton.EarnAchievement(AchievementTypes.medals50Achievement, 1);
		}
		
		if (currentPoints + points >= 100) {
			//achievement earned
			Achievement.singleton.EarnAchievement(AchievementTypes.medals100Achievement, 1);
		}
		
		if( LevelSelect.Singleton.GetLastUnlockedBucket().name == "The End..?" ){
			//achievement earned
			Achievement.singleton.EarnAchievement(AchievementTypes.medalsAllAchievement, 1);
		}
	}

	public static Level CreateLevelFromLevelObject()
	{
		level = new Level(levelObj);
		return level;
	}

	void HandleLevelEditorModeChanged (bool editModeEntered)
	{
		// Entering edit mode turns off game events and deco, stops music, shows the cursor and
		// disables this component, so Update stops handling Escape, R and cursor hiding. Leaving
		// edit mode reverses this and recomputes the death height, because ground may have been
		// edited.
		ToggleGameEventsAndPausing( !editModeEntered );
		SpawnUnderGroundDeco(!editModeEntered);
		if( editModeEntered ) {
			TimeScaler.Resume();
			musicAudio.Stop();
		} else {
			guiCtrl.GenericInputEnabled = true;
			RecalculateDeathHeight();
			if( Options.MusicEnabled ) {
				musicAudio.Play();
			}
		}
		Screen.showCursor = editModeEntered;
		enabled = !editModeEntered;
	}
	
	void OnDestroy()
	{
		if( Utilities.IsLevelEditor && LevelEditor.singleton != null ) {
			LevelEditor.singleton.LevelEditorModeChanged -= HandleLevelEditorModeChanged;
		}
		
		if( STGameCenterManager.singleton != null ) {
			// Subscription made in SaveAchievements.
			STGameCenterManager.singleton.AchievementsReported -= HandleAchievementsReported;
		}
	}

	
	void GameOverlay(bool overlayActive)
	{
		// Only pauses; it never resumes when the overlay closes.
		if (overlayActive && !gamePaused && pauseAllowed) {
			PauseGame();
		}
	}
	
	public void SpawnUnderGroundDeco(bool spawn)
	{
		//spawn Deco
		if(!uDecoSpawner){
			Debug.Log("uDecoSpawner is null");
			return;
		}
		
		if(spawn)
			uDecoSpawner.PlaceItems();
		else
			uDecoSpawner.ClearItems();
	}
	
	//must be called whenever ground pieces are added or deleted!
	public void RecalculateDeathHeight()
	{
		// For example, lowest ground at -30 with the offset of 10 gives a death height of -40.
		deathHeight = LowestGroundPieceBottomHeight - deathHeightOffset;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// gamePaused is also accepted because PauseGame clears pauseAllowed, so without it
			// Escape could not resume.
			if (pauseAllowed || gamePaused) {
				if (Utilities.IsLevelEditor) {
					LevelEditor.singleton.ChangeLevelEditorMode(true);
				} else {
					if (gamePaused) {
						ResumeGame();
					} else {
						PauseGame();
					}
				}
			}
		}

		// R restarts only in game levels, and only until LevelSelectAnimation clears
		// restartAllowed at the end of a level.
		if (Input.GetKeyUp(KeyCode.R) && restartAllowed) {
			if (Utilities.IsGameLevel) {
				RestartLevel();
			}
		}
		
		if (Utilities.platform == Platform.Standalone) {
			// On desktop the cursor shows after any mouse move over 0.1 pixels and hides after 1.5
			// s of stillness. Time.deltaTime is scaled, so the delay lengthens when time is
			// slowed.
			if( gameEventsEnabled ) {
				float mouseDistance = Vector2.Distance( Input.mousePosition, lastMousePosition );
				if( mouseDistance > 0.1f ) {
					Screen.showCursor = true;
					timeStationary = 0f;
				} else {
					timeStationary += Time.deltaTime;
					if( timeStationary > 1.5f ) {
						Screen.showCursor = false;
						timeStationary = 0f;
					}
				}
			}
		}
		
		// Updated every frame, even when the check above is skipped, so the first frame after
		// resuming does not count old movement.
		lastMousePosition = Input.mousePosition;
	}
	
	
	Vector2 lastMousePosition;
	float timeStationary;
	
	//called by gui button actions
	public override void DoButtonAction(string action) {
		// Any string that matches no branch does nothing.
		if (action == "resume") {
			ResumeGame();
		} else if (action == "restart") {
			RestartLevel();
		} else if (action == "backtomenu") {
			if (DLCMenu.singleton.menuOpen) {
				DLCMenu.singleton.StartCoroutine(DLCMenu.singleton.OpenDLCMenu(false));
			} else {
				BackToMenu();
			}
		} else if (action == "dlcBuy") {
			DLCMenu.singleton.BuyButton();
		} else if (action == "backtolevelselect") {
			BackToLevelSelect();
		} else if (action == "pause") {
			if ( Utilities.IsLevelEditor ) {
				LevelEditor.singleton.ChangeLevelEditorMode(true);
			} else if ( pauseAllowed ) {
				PauseGame();
			}
		} else if (action == "play") {
			LevelSelect.Singleton.LoadLevel("GameLevel");
		} else if (action == "dlcMenu") {
			DLCMenu.singleton.StartCoroutine(DLCMenu.singleton.OpenDLCMenu(true));
		} else if (action == "dlcRestore") {
			DLCMenu.singleton.RestorePurchases();
		} else if ( action == "dlcItemToggle") {
			DLCMenu.singleton.ItemToggle();
		}else if (action == "edit") {
			LevelSelect.Singleton.LoadLevel("LevelEditorScene");
		} else if (action.Contains("medal:")) {
			// For medal:3, IndexOf gives 5, so parsing starts at 6 and reads 3. Contains means any
			// action holding medal: lands here, and text that is not a number makes int.Parse
			// throw.
			int location = action.IndexOf(':') + 1;
			int medalSelected = int.Parse( action.Substring( location ) );
			bool soundPlayed = LevelSelect.Singleton.ShowMedalData(medalSelected);
			if (soundPlayed) {
				AudioManager.Singleton.Play( clickClip );
			}
		} else if (action.StartsWith("rate")) {
			// For rate4, Substring(4, 1) gives 4. Actions that are exactly restart are caught
			// earlier by the equality check.
			int rate_stars = int.Parse(action.Substring(4, action.Length-4));
			LevelSelect.Singleton.RateLevel(rate_stars);
		} else if (action == "selectNothing") {
			LevelSelect.Singleton.ShowNextMedalData();
		} else if (action == "leaderboards") {
			if ( Utilities.IsiOS ) {
				Options.GameCenterEnabled = true;
				leaderboardName = LevelSelect.Singleton.SelectedLevelLeaderboardName;
				// Suffixes are added in order, so base X with Snuggle on iPad becomes XSNHD.
				if (Options.SnuggleEnabled) {
					leaderboardName += "SN";
				}
				if (Utilities.platform == Platform.iPad) {
					leaderboardName += "HD";
				}
				STGameCenterManager.Singleton.ShowLeaderboard(leaderboardName);
			}
		} else if (action == "achievements") {
			if ( Utilities.IsiOS ) {
				Options.GameCenterEnabled = true;
				STGameCenterManager.Singleton.ShowAchievements();
			}
		}
		else if (action == "GameLevels") {
			if ( !LevelSelect.Singleton.IsGameBuckets ) {
				LevelSelect.Singleton.StartCoroutine(LevelSelect.Singleton.ShowGameLevels());
			}
		} else if (action == "MyLevels") {
			if ( !LevelSelect.Singleton.IsMyBuckets ) {
				LevelSelect.Singleton.StartCoroutine(LevelSelect.Singleton.ShowMyLevels(true));
			}
		} else if (action == "LevelPortal") {
			if ( !LevelSelect.Singleton.IsLevelPortal ) {
				LevelSelect.Singleton.StartCoroutine(LevelSelect.Singleton.ShowLevelPortal());
			}
		} else if (action == "NewestLevels") {
			LevelSelect.Singleton.StartCoroutine(LevelSelect.Singleton.ShowNewestLevels(!LevelSelect.Singleton.IsNewestLevels));
		} else if (action == "TopRatedLevels") {
			LevelSelect.Singleton.StartCoroutine(LevelSelect.Singleton.ShowTopRatedLevels(!LevelSelect.Singleton.IsTopRatedLevels));
		} else if (action == "SavedLevels") {
			if ( !LevelSelect.Singleton.IsSavedBuckets ) {
				LevelSelect.Singleton.StartCoroutine(LevelSelect.Singleton.ShowSavedLevels(true));
			}
		} else if (action == "SearchLevels") {
			LevelSelect.Singleton.StartCoroutine(LevelSelect.Singleton.ShowSearchLevels(!LevelSelect.Singleton.IsSearchLevels));
		} else if (action == "NewLevel") {
			//Following code will have the effect of starting a new level.
			LevelSelect.Singleton.CreateNewLevel();
		} else if (action == "LevelListInput") {
			LevelSelect.Singleton.LevelListInput();
		} else if (action == "deleteLevel") {
			//Display dialogue that asks for confirmation.
			LevelSelect.Singleton.DeleteLevel();
		}
	}

	void ResumeGame() {
		TimeScaler.Resume();
		gameGUICtrl.ShowPauseMenu(false);
		// Undoes the 0.7 dim that PauseGame applies behind the menu.
		FadePlane.Singleton.TargetAlpha = 0.0f;
		ToggleGameEventsAndPausing( true );
		Screen.showCursor = false;
		gamePaused = false;
	}
	
	void PauseGame() {
		gamePaused = true;
		ToggleGameEventsAndPausing( false );
		gameGUICtrl.ShowPauseMenu(true);
		FadePlane.Singleton.TargetAlpha = 0.7f;
		Screen.showCursor = true;
		TimeScaler.Pause();
	}
	
	void RestartLevel() {
		TimeScaler.Resume();
		int levelNumber = Application.loadedLevel;
		// Reloads the current scene by index after resuming, because timeScale would otherwise
		// stay paused in the reloaded scene.
		Application.LoadLevel(levelNumber); // hack for the pausing
	}
	
	void BackToMenu() {
		TimeScaler.Resume();
		Application.LoadLevel("MainMenu");
	}
	
	void BackToLevelSelect() {
		TimeScaler.Resume();
		PlayerPrefs.SetInt("jumpToLevelSelect", 1);
		Application.LoadLevel("MainMenu");
	}
	
	public void ShowDeathMenu() {
		// Game levels slow time to 0.1 rather than stopping it. The editor instead returns to edit
		// mode, whose handler resets time and music.
		ToggleGameEventsAndPausing( false );
		if (Utilities.IsGameLevel) {
			gameGUICtrl.ShowDeathMenu(true);
			FadePlane.Singleton.TargetAlpha = 0.7f;
			Time.timeScale = 0.1f;
			Screen.showCursor = true;
		} else if (Utilities.IsLevelEditor) {
			LevelEditor.singleton.ChangeLevelEditorMode(true);
		}
	}
	
	public void ToggleGameEventsAndPausing(bool _enabled) {
		gameEventsEnabled = _enabled;
		pauseAllowed = _enabled;
	}
	
	public IEnumerator FadeToMenuMusic() {
		float lastTime = Time.realtimeSinceStartup;
		// Counts real time because timeScale may be near 0 after EndGame. At 0.1 volume per real
		// second, fading from 1 takes about 10 s. The 5 s WaitForSeconds below counts scaled time,
		// so it only elapses once time runs again.
		while( musicAudio.volume >= 0.01f ) {
			musicAudio.volume -= ( Time.realtimeSinceStartup - lastTime ) * 0.1f;
			lastTime = Time.realtimeSinceStartup;
			yield return null;
		}
		musicAudio.volume = 0.0f;
		
		musicAudio.clip = menuMusicClip;
		yield return new WaitForSeconds(5.0f);
		
		musicAudio.Play();

		lastTime = Time.realtimeSinceStartup;
		while( musicAudio.volume <= 1.0f ) {
			musicAudio.volume += ( Time.realtimeSinceStartup - lastTime ) * 0.1f;
			lastTime = Time.realtimeSinceStartup;
			yield return null;
		}
		musicAudio.volume = 1.0f;
	}
	
	public void EndGame() {
		// Listeners run before game events are turned off. A game level then fades music, saves
		// stats and runs the level-select animation. The editor only runs SlowTime, which ends by
		// returning to edit mode.
		if( GameEndEvent != null ) {
			GameEndEvent();
		}
		ToggleGameEventsAndPausing(false);
		
		AudioManager.Singleton.Play(victorySound);
		levelTimer.StopTimer(false);
		if (Utilities.IsGameLevel) {
			if ( Options.MusicEnabled ) {
				StartCoroutine( FadeToMenuMusic() );
			}
			
			//Save stats now...   Besttimes, etc.
			SaveStats();
			
			guiCtrl.LevelSelectInputEnabled = false;
			
			StartCoroutine( LevelSelectAnimation() );
		} else {
			guiCtrl.GenericInputEnabled = false;
			StartCoroutine( SlowTime() );
		}
	}
	
	IEnumerator SlowTimeAndStopCamera()
	{
		// Waits for SlowTime to reach near zero before detaching the camera. leaderboardName stays
		// empty unless SaveStats set it, and bestTime also comes from SaveStats.
		yield return StartCoroutine( SlowTime() );
		gameCamScript.target = null;
			
		if( Utilities.IsiOS ) {
			if ( leaderboardName != string.Empty && Options.GameCenterEnabled ) {
				if ( Options.SnuggleEnabled ) {
					leaderboardName += "SN";
				}
				if ( Utilities.platform == Platform.iPad ) {
					leaderboardName += "HD";
				}
				STGameCenterManager.Singleton.ReportScore( bestTime, leaderboardName );
			}
			
			if ( Options.GameCenterEnabled ) {
				SaveAchievements();
			}
		} else {
			if ( Utilities.platform == Platform.Standalone ) {
				SaveAchievements();
			}
		}
		
		// Pauses briefly in real time, then lets time run again after SlowTime zeroed it.
		yield return StartCoroutine( Utilities.WaitForRealtime(0.2f) );
		TimeScaler.Resume();
	}
	
	int bestTime;
	
	IEnumerator LevelSelectAnimation()
	{
		// Fake-realtime timeline: top HUD at 0, top banner at 0.5 s, center area at 3.3 s, trophy
		// case and bottom banner at 4.05 s. After 2 more seconds, at 6.05 s, the truck and
		// immigrants are destroyed and the main camera is disabled.
		restartAllowed = false;
		StartCoroutine( SlowTimeAndStopCamera() );
		
		StartCoroutine( LowerVolume() );
		topHUDAnimation.Play();
		StartCoroutine( DelayedAnimateBottomHUD() );
		yield return StartCoroutine( Utilities.WaitForFakeRealtime(0.5f) );
		LevelSelect.Singleton.SlideIn("TopBanner", 1.0f);
		
		yield return StartCoroutine( Utilities.WaitForFakeRealtime(2.8f) );
		StartCoroutine(LevelSelect.Singleton.BlackBars());
		LevelSelect.Singleton.SlideIn("CenterArea", 1.0f);
		yield return StartCoroutine( Utilities.WaitForFakeRealtime(0.75f) );
		
		// Read after SaveStats has written this run's merged score, so the trophy case gets both
		// the before and after scores.
		string pref = PlayerPrefs.GetString( "_level" + LevelSelect.Singleton.SelectedLevelName, string.Empty );
		LevelScore endingScore = new LevelScore( pref );
		LevelSelect_TrophyCase.singleton.HideAchievedMedals(startingLevelScore, endingScore);
		
		LevelSelect.Singleton.SlideIn("TrophyCase", 1.0f);
		
		LevelSelect.Singleton.SlideIn("BottomBanner", 1.0f);
		StartCoroutine(LevelSelect.Singleton.MoveScroller());
		Screen.showCursor = true;
		
		yield return StartCoroutine( Utilities.WaitForFakeRealtime(2.0f) );
		
		//Destory immigrants and the truck.
		Destroy( carRb.gameObject );
		Destroy( ImmigrantManager.Singleton.gameObject );
		Camera.main.enabled = false;
		
		//Turn on hud camera culling for fadePlane layer.
		Camera hudCamera = GameObject.Find("/HUD/HUDCamera").GetComponent<Camera>();
		// ORs in one bit for the fade-plane layer, leaving the other layers in the mask unchanged.
		hudCamera.cullingMask |= 1 << Layers.fadePlaneLayer;
		
		yield return LevelSelect.Singleton.StartCoroutine(LevelSelect.Singleton.AnimateNewBestScores());
	}
	
	IEnumerator DelayedAnimateBottomHUD()
	{
		yield return new WaitForSeconds(1.5f);
		bottomHUDAnimation.Play();
	}
	
	void SaveStats()
	{
		// Builds this run's score, merges in better values from the stored best, awards merits for
		// any improvement in game buckets only, and writes the merged score back. bestTime and
		// leaderboardName are kept for the Game Center report in SlowTimeAndStopCamera.
		LevelScore endingScore = new LevelScore( levelObj,
				                 levelTimer.CurrentTimeInMilliseconds,
                                 ImmigrantManager.Singleton.CaughtImmigrantCount );
        LevelScore score = new LevelScore( endingScore );
        
        string pref = PlayerPrefs.GetString( "_level" + levelObj.Name, string.Empty );
        LevelScore bestPreviousScore = new LevelScore( pref );
        
        score.AmendWithBetterScores( bestPreviousScore );
		
		//award merit point
		if( LevelSelect.Singleton.IsGameBuckets ) {
			// Merits come from comparing the old stored best with the merged score, so a run with
			// no improvement should add nothing.
			int meritIncrease = LevelScore.CalculateNewMerits( bestPreviousScore, score );
			AddToPlayerPoints( meritIncrease );
		}
		
		PlayerPrefs.SetString( "_level" + levelObj.Name, score.ToPrefString() );
	
		if (levelObj.Name == "Tutorial") {
			PlayerPrefs.SetInt("tutorialCompleted", 1);
		}
		
        levelObj.RefreshLastMedalAchieved();
        LevelSelect.Singleton.RefreshLastMedalAchieved();
		
		bestTime = score.bestTime;
		
		if ( Utilities.IsiOS ) {
			leaderboardName = levelObj.LeaderboardName;
		} else {
			if ( Utilities.platform == Platform.Standalone ) {
				leaderboardName = levelObj.Name;
			}
		}
	}
	
	void SaveAchievements()
	{
		// Pending IDs are kept as one string separated by %. Empty pieces, for example from a%%b
		// or a trailing %, are removed walking backwards, so RemoveAt never shifts an index that
		// has not been visited yet.
		string[] gcAchievementIDs = PlayerPrefs.GetString("gcAchievementDelayID").Split('%');
		List<string> stringList = new List<string>(gcAchievementIDs);
		
		for (int n = stringList.Count-1; n > -1; n--) {
			if( stringList[n] == string.Empty ) {
				stringList.RemoveAt(n);
			}
		}
		
		gcAchievementIDs = stringList.ToArray();
		
		if( gcAchievementIDs.Length > 0 ) {
			// IDs get the same SN then HD suffixes as leaderboard names.
			if ( Utilities.IsiOS ) {
				if ( Options.SnuggleEnabled ) {
					for (int i=0;i<gcAchievementIDs.Length;i++){
						gcAchievementIDs[i] += "SN";
					}
				}
				if ( Utilities.platform == Platform.iPad ) {
					for (int i=0;i<gcAchievementIDs.Length;i++){
						gcAchievementIDs[i] += "HD";
					}
				}
				STGameCenterManager.Singleton.ReportAchievements( gcAchievementIDs );
				
				// HandleAchievementsReported clears the pending keys only on success, so a failed
				// report leaves them queued for the next finished level. On desktop they are
				// cleared at once.
				STGameCenterManager.Singleton.AchievementsReported += HandleAchievementsReported;
			} else {
				if ( Utilities.platform == Platform.Standalone ) {
					PlayerPrefs.SetString("gcAchievementDelayID",string.Empty);
					PlayerPrefs.SetString("gcAchievementDelayVal",string.Empty);
				}
			}
		}
	}
	
	void HandleAchievementsReported (bool successful)
	{
		Debug.Log("HandleAchievementsReported - successful: " + successful.ToString());
		if( successful ) {
			PlayerPrefs.SetString("gcAchievementDelayID",string.Empty);
			PlayerPrefs.SetString("gcAchievementDelayVal",string.Empty);
		}
	}
	
	IEnumerator LowerVolume() {
		float lastTime = Time.realtimeSinceStartup;
		// Lowers the car and music volumes by 1 per real second, stopping when the car volume
		// reaches 0; from full volume that takes about one second.
		while(carAudio.volume > 0.0f) {
			float delta = (Time.realtimeSinceStartup - lastTime);
			lastTime = Time.realtimeSinceStartup;
			carAudio.volume -= delta;
			musicAudio.volume -= delta;
			yield return null;
		}
	}
	
	public IEnumerator RaiseVolume( AudioSource src, float speedMod ) {
		float lastTime = Time.realtimeSinceStartup;
		// Stops once the volume reaches 0.95; for example, speedMod 0.5 raises it from 0 in about
		// 1.9 real seconds.
		while(src.volume < 0.95f) {
			float delta = (Time.realtimeSinceStartup - lastTime);
			lastTime = Time.realtimeSinceStartup;
			src.volume += delta*speedMod;
			yield return null;
		}
	}
	
	IEnumerator SlowTime() {
		while(Time.timeScale > 0.01f) {
			// default / (1 / timeScale) equals default times timeScale, so physics steps shrink
			// with time; at timeScale 0.5 they halve. timeScale then drops by 2 times deltaTime,
			// which is itself scaled, so the decay slows as time slows.
			Time.fixedDeltaTime = Mathf.Approximately(0f, Time.timeScale) ? 0f : TimeScaler.defaultFixedTimeScale / (1f / Time.timeScale);
			Time.timeScale -= 2.0f * Time.deltaTime;
			
			yield return null;
		}
		// The editor restores time and enters edit mode one frame later. Game levels stop time
		// fully until SlowTimeAndStopCamera resumes it.
		if ( Utilities.IsLevelEditor ) {
			TimeScaler.Resume();
			yield return null;
			LevelEditor.singleton.ChangeLevelEditorMode( true );
		} else {
			Time.timeScale = 0f;
			Time.fixedDeltaTime = 0f;
		}
	}
}
