// The game level and the level editor: start, pause, restart, leaving, the flag, death, the
// editor's modes, and the immigrants.
using System.Linq;
using UnityEngine;
using Xunit;

public class GameLevelTests
{
	/// <summary>
	/// Sends each immigrant, one at a time, 100 units below the origin, far under the death height
	/// of -20 asserted for the first level, and runs framesApart frames before the next one, so the
	/// argument sets how close together the deaths fall.
	/// </summary>
	static void KillAll(int framesApart)
	{
		foreach (Immigrant immigrant in ImmigrantManager.Singleton.AllImmigrants)
		{
			immigrant.transform.position = new Vector3(0, -100, 0);
			Host.Frames(framesApart);
		}
	}

	[Fact]
	public void StartLoadsTheLevelDressedForItsType()
	{
		Game.Start("GameLevel");
		Assert.Equal("Take It Easy", GameController.levelObj.Name);
		Assert.Equal(-20f, GameController.singleton.deathHeight);
		// Each ground tile's child "front" is matched against the desert material, and DirtDeco
		// gets one child per ground tile.
		Assert.Equal("desertGround", GameController.level.groundTiles[0].transform.Find("front").renderer.sharedMaterial.name);
		Assert.Equal(GameController.level.groundTiles.Count, Game.Find("DirtDeco").transform.childCount);
		AudioSource music = Game.Find<AudioSource>("Music");
		Assert.StartsWith("desertMusic", music.clip.name);
		Assert.True(music.isPlaying);
		Assert.False(LevelList.instance.Draw);

		// Fresh clears the engine without loading a scene, and setting levelObj before LoadScene
		// makes GameLevel build "Last Stop" instead of the "Take It Easy" that the first half
		// loads by default.
		Game.Fresh();
		GameController.levelObj = LevelLoader.LoadLevelFromResources("Last Stop");
		Host.LoadScene("GameLevel");
		Assert.StartsWith("forestMusic", Game.Find<AudioSource>("Music").clip.name);
		Assert.Equal("forestGround", GameController.level.groundTiles[0].transform.Find("front").renderer.sharedMaterial.name);
		Assert.Equal(new Vector3(0, 8, 120), Game.Find("Flag").transform.position);
	}

	[Fact]
	public void EscapeAndTheButtonsPauseAndResume()
	{
		Game.Start("GameLevel");
		Game.Key(KeyCode.Escape);
		// Escape stops time, shows PauseMenu and dims the screen to 0.35; a second Escape undoes
		// all of it.
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(GameObject.Find("PauseMenu"));
		Assert.False(GameController.singleton.gameEventsEnabled);
		Assert.Equal(0.35f, FadePlane.Singleton.TargetAlpha);
		Game.Key(KeyCode.Escape);
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("PauseMenu"));

		Game.Click("PauseButton");
		// The pause button sets the fixed time step to 0, and the resume button puts back
		// TimeScaler.defaultFixedTimeScale.
		Assert.Equal(0f, Time.fixedDeltaTime);
		Game.Click("resumeButton");
		Assert.Equal(TimeScaler.defaultFixedTimeScale, Time.fixedDeltaTime);
		Assert.True(GameController.singleton.gameEventsEnabled);
	}

	[Fact]
	public void RAndTheRestartButtonsReloadTheLevel()
	{
		Game.Start("GameLevel");
		GameController first = GameController.singleton;
		Game.Key(KeyCode.R);
		// Assert.Null would fail here because the C# reference still exists; the == overload on
		// Object treats a destroyed object as null, which is what shows the reload replaced the
		// controller.
		Assert.True(first == null);
		Assert.NotNull(GameController.singleton);

		GameController second = GameController.singleton;
		Game.Click("PauseButton");
		Game.Click("PauseMenu/restartButton");
		Assert.True(second == null);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LeavingGoesToTheMenuOrStraightToTheLevelSelect()
	{
		Game.Start("GameLevel");
		Game.Click("PauseButton");
		// The extra frame lets MainMenu load; which panel shows there depends on the button,
		// LevelSelect for this one and mainmenu for the other.
		Game.Click("backtolevelselectButton", 2);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("LevelSelect"));
		Assert.Null(GameObject.Find("mainmenu"));

		Game.Start("GameLevel");
		Game.Click("PauseButton");
		Game.Click("backtomenuButton", 2);
		Assert.NotNull(GameObject.Find("mainmenu"));
		Assert.Null(GameObject.Find("LevelSelect"));
	}

	[Fact]
	public void TheFlagEndsTheRunSavesItsScoreAndShowsTheOverlay()
	{
		Game.Fresh();
		// Stored points and a stored score for the tutorial are seeded before the scene loads, so
		// the asserts below see how the finish changes them: the points go from 49 to 51.
		PlayerPrefs.SetInt(PrefKeys.playerPoints, 49);
		PlayerPrefs.SetString("_levelTutorial", "50000%0%1");
		GameController.levelObj = LevelLoader.LoadLevelFromResources("Tutorial");
		Host.LoadScene("GameLevel");
		// Twenty seconds of play puts the best time, in milliseconds, at 20000 or a little above,
		// with the room up to 20100 left for the frames of the finish.
		Host.Seconds(20);
		Host.Touch(Game.Find("Baby1"), Game.Find("TruckBed"), true);
		Game.FinishAtTheFlag();

		LevelScore score = new LevelScore(PlayerPrefs.GetString("_levelTutorial"));
		Assert.InRange(score.bestTime, 20000, 20100);
		Assert.Equal(1, score.mostCaught);
		Assert.Equal(3, score.medals);
		Assert.Equal(51, PlayerPrefs.GetInt(PrefKeys.playerPoints));
		Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.tutorialCompleted));
		Assert.Equal("fuzzyCatchAchievement%medals50Achievement%medalsAllAchievement", PlayerPrefs.GetString(PrefKeys.gcAchievementDelayID));

		// The 8 seconds let the end sequence play out: two fireworks, the flag cloth at height 4
		// to three decimals, the delayed achievement prefs emptied, and the overlay and level list
		// shown with the truck and main camera gone.
		Host.Seconds(8);
		Assert.Equal(2, GameObject.FindObjectsOfType(typeof(Renderer)).Count(r => r.name == "Firework(Clone)"));
		Assert.Equal(4f, Game.Find("FlagCloth").transform.position.y, 3);
		Assert.Equal("", PlayerPrefs.GetString(PrefKeys.gcAchievementDelayID));
		Assert.Equal("", PlayerPrefs.GetString(PrefKeys.gcAchievementDelayVal));
		Assert.Contains("Medals 3/3", Game.Text("BestScores"));
		Assert.NotNull(GameObject.Find("TrophyCase/gold"));
		Assert.Null(GameObject.Find("TrophyCase/bronze"));
		Assert.Contains("   Tutorial  3/3", LevelSelect.Singleton.rowTexts);
		Assert.True(LevelList.instance.Draw);
		Assert.True(GUIController.sharedInstance.InputEnabled);
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("Truck"));
		Assert.Null(Camera.main);
	}

	[Fact]
	public void OnIosTheFlagReportsTheScoreAndAchievementsOnceSignedIn()
	{
		// "iPad" goes into the platform override pref, and ShowAchievements runs before the
		// finish, so by the end the delayed achievement ID pref is empty and the score has gone to
		// the leaderboard.
		Game.Start("GameLevel", "iPad");
		STGameCenterManager.Singleton.ShowAchievements();
		Host.Frames(2);
		Host.Touch(Game.Find("Baby1"), Game.Find("TruckBed"), true);
		Host.Seconds(10);
		Game.FinishAtTheFlag();
		Host.Seconds(8);
		Assert.Equal("takeItEasyHD", STGameCenterManager.singleton.leaderboardID);
		// The reported score must match the best time just stored for the level.
		Assert.Equal(new LevelScore(PlayerPrefs.GetString("_levelTake It Easy")).bestTime, STGameCenterManager.singleton.score);
		Assert.Equal("", PlayerPrefs.GetString(PrefKeys.gcAchievementDelayID));
	}

	[Fact]
	public void TheLevelEndOverlayWorksTheLevelSelectAndTheDlcMenu()
	{
		Game.Start("GameLevel", "iPad");
		Game.FinishAtTheFlag();
		Host.Seconds(8);
		// Rows sit 30 pixels apart, measured up from the bottom, starting 135 pixels below the
		// top: if the tutorial row is at index 2, the mouse y is Screen.height - 195.
		Host.MoveMouse(100, Screen.height - 135 - 30 * LevelSelect.Singleton.rowTexts.IndexOf("   Tutorial  0/3"));
		Game.Click("LevelList");
		Assert.Equal("Tutorial", Game.Text("LevelName"));
		Game.Click("medal1Button");
		Assert.Equal("Silver: 0:40.00", Game.Text("MedalData"));
		Assert.Contains("click", Game.Find<AudioSource>("AudioManager").oneShots);
		// Game.Log captures the console output of the click, so the assert checks the text printed
		// for the leaderboard.
		Assert.Contains("Game Center: leaderboard tutorialHD shown for Week", Game.Log(() => Game.Click("leaderboardsButton")));

		Game.Click("MyLevelsButton");
		Assert.True(LevelSelect.Singleton.IsMyBuckets);
		Game.Click("dlcMenuButton");
		Host.Seconds(2);
		Assert.True(DLCMenu.singleton.menuOpen);
		Game.Click("BackButton");
		Assert.False(DLCMenu.singleton.menuOpen);
		Game.Click("GameLevelsButton");
		Game.Click("playButton", 2);
		Assert.Equal("Tutorial", GameController.levelObj.Name);
	}

	[Fact]
	public void WhenEveryImmigrantDiesTheDeathMenuFollowsTheSlowMotion()
	{
		Game.Start("GameLevel");
		KillAll(1);
		// With one frame between deaths, the asserts check the 12 one-shot sounds, the massacre
		// achievement being queued, and the camera following Baby3.
		Assert.Equal(12, GameObject.Find("AudioManager").GetComponent<AudioSource>().oneShots.Count);
		Assert.Equal("massacreAchievement", PlayerPrefs.GetString(PrefKeys.gcAchievementDelayID));
		Assert.Equal("Baby3", Camera.main.GetComponent<TruckCamera>().target.name);
		Host.Seconds(5);
		Assert.NotNull(GameObject.Find("DeathMenu"));
		// After 5 seconds the death menu is up, and the game is still in slow motion at a time
		// scale of 0.1.
		Assert.Equal(0.1f, Time.timeScale);

		// deaths further apart than 0.2 s earn no massacre
		Game.Start("GameLevel");
		KillAll(15);
		Assert.Equal("", PlayerPrefs.GetString(PrefKeys.gcAchievementDelayID));
	}

	[Fact]
	public void TheEditorSwitchesBetweenEditingAndTestPlay()
	{
		Game.Start("LevelEditorScene");
		Assert.Equal("DesertSource", PrimaryController.Singleton.selectedLevel.Name);
		Assert.True(LevelEditor.singleton.editMode);
		Assert.False(GameController.singleton.enabled);
		Game.Key(KeyCode.Space);
		Assert.True(GameController.singleton.gameEventsEnabled);
		Game.Key(KeyCode.Escape);
		Assert.True(LevelEditor.singleton.editMode);

		Game.Key(KeyCode.Space);
		// Placing the truck at z 100 before the finish checks that leaving test play puts it back
		// at (0, 2, 0).
		Game.Find("Truck").transform.position = new Vector3(0, 3, 100);
		Host.Seconds(1);
		Game.FinishAtTheFlag();
		Host.Seconds(4);
		Assert.True(LevelEditor.singleton.editMode);
		Assert.True(GUIController.sharedInstance.InputEnabled);
		Assert.Equal(new Vector3(0, 2, 0), Game.Find("Truck").transform.position);

		Game.Key(KeyCode.Space);
		KillAll(1);
		Host.Seconds(5);
		Assert.True(LevelEditor.singleton.editMode);
		// A death in test play also returns to edit mode, with every immigrant alive again and the
		// level timer at 0.
		Assert.All(ImmigrantManager.Singleton.AllImmigrants, i => Assert.True(i.alive));
		Assert.Equal(0, Game.Find<LevelTimer>("TopHUD").CurrentTimeInMilliseconds);
	}

	[Fact]
	public void ImmigrantsAreCaughtInTheTruckBedAndBabiesEarnTheirAchievement()
	{
		Game.Start("GameLevel");
		GameObject bed = Game.Find("TruckBed");
		// A touch with the truck body counts for nothing; only the bed catches, and a touch that
		// ends (false) takes the catch away again.
		Host.Touch(Game.Find("Immigrant1"), Game.Find("Truck"), true);
		Assert.Equal(0, ImmigrantManager.Singleton.CaughtImmigrantCount);
		Host.Touch(Game.Find("Immigrant1"), bed, true);
		Assert.Equal(1, ImmigrantManager.Singleton.CaughtImmigrantCount);
		Host.Touch(Game.Find("Immigrant1"), bed, false);
		Assert.Equal(0, ImmigrantManager.Singleton.CaughtImmigrantCount);

		Host.Touch(Game.Find("Baby1"), bed, true);
		Host.Touch(Game.Find("Baby2"), bed, true);
		// The delayed achievement value holds "2" after two babies are caught.
		Assert.Equal("2", PlayerPrefs.GetString(PrefKeys.gcAchievementDelayVal));
		Assert.NotNull(GameObject.Find("BabyText"));
		Host.Seconds(3);
		Assert.Null(GameObject.Find("BabyText"));

		// Every immigrant is caught before the flag, and both queued achievements are checked,
		// with values "3%12" in the same order as their IDs.
		foreach (Immigrant immigrant in ImmigrantManager.Singleton.AllImmigrants) Host.Touch(immigrant.gameObject, bed, true);
		Game.FinishAtTheFlag();
		Assert.Equal("fuzzyCatchAchievement%fuzzyRun", PlayerPrefs.GetString(PrefKeys.gcAchievementDelayID));
		Assert.Equal("3%12", PlayerPrefs.GetString(PrefKeys.gcAchievementDelayVal));
	}

	/// <summary>
	/// Returns the lowest and highest u coordinate of the mesh's UVs, which is the horizontal slice
	/// of the texture the immigrant shows.
	/// </summary>
	static float[] USlice(Immigrant immigrant)
	{
		Vector2[] uv = immigrant.GetComponentInChildren<MeshFilter>().sharedMesh.uv;
		return new[] { uv.Min(p => p.x), uv.Max(p => p.x) };
	}

	[Fact]
	public void ImmigrantsWearDistinctLooksFromTheSheetOrPandas()
	{
		Game.Start("GameLevel");
		Immigrant[] adults = ImmigrantManager.Singleton.AllImmigrants.Where(i => !(i is Baby)).ToArray();
		// Nine adults with nine different slices, each 1/25 of the texture wide to four decimals;
		// a baby's mesh has no UVs at all.
		Assert.Equal(9, adults.Select(i => USlice(i)[0]).Distinct().Count());
		Assert.All(adults, i => Assert.Equal(1f / 25f, USlice(i)[1] - USlice(i)[0], 4));
		Assert.Empty(ImmigrantManager.Singleton.AllImmigrants.OfType<Baby>().First().GetComponentInChildren<MeshFilter>().sharedMesh.uv);

		Game.Fresh();
		// Turning on the first DLC character pref before the load changes the look: the slice
		// becomes 1/9 wide and the material is "panda".
		PlayerPrefs.SetInt(PrefKeys.enabledDlcCharacters1, 1);
		Host.LoadScene("GameLevel");
		Host.Frame();
		Immigrant one = ImmigrantManager.Singleton.AllImmigrants[0];
		Assert.Equal(1f / 9f, USlice(one)[1] - USlice(one)[0], 4);
		Assert.Equal("panda", one.transform.GetChild(0).renderer.sharedMaterial.name);
	}
}
