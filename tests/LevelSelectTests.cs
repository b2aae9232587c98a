// The level select in the main menu: its lists, custom levels, the portal, medal data, buckets,
// Game Center, the iOS alerts and the bucket-making tool.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelSelectTests
{
	/// <summary>
	/// Every test reads the level select through its singleton, so it reflects whichever scene the
	/// last Game.Start or Host.LoadScene opened.
	/// </summary>
	static LevelSelect Select { get { return LevelSelect.Singleton; } }

	/// <summary>
	/// A null platform is passed to Game.Start unchanged; the iOS tests pass "iPad" or "iPhone"
	/// instead.
	/// </summary>
	static void OpenLevelSelect(string platform = null)
	{
		Game.Start("MainMenu", platform);
		Game.Click("PlayButton");
	}

	static void ClickRow(string text)
	{
		// IndexOf gives the row's place in rowTexts, or -1 when the text is absent, which puts the
		// pointer at Screen.height - 105, above the first row.
		int row = Select.rowTexts.IndexOf(text);
		// Rows are 30 pixels apart, with the first 135 pixels below the top edge because mouse y
		// counts up from the bottom; row 2 is clicked at Screen.height - 195.
		Host.MoveMouse(100, Screen.height - 135 - 30 * row);
		Game.Click("LevelList");
	}

	[Fact]
	public void TheButtonsSwitchBetweenTheLists()
	{
		OpenLevelSelect();
		Assert.True(Select.IsGameBuckets);
		// A fresh save lists Easy Street with its two levels indented and scored 0/3, then the two
		// buckets whose point costs are not yet met.
		Assert.Equal(new[] { "Easy Street", "   Tutorial  0/3", "   Take It Easy  0/3", "Rough Roads (locked: 3 points)", "The End..? (locked: 6 points)" }, Select.rowTexts);
		Game.Click("MyLevelsButton");
		Assert.True(Select.IsMyBuckets);
		Assert.Empty(Select.rowTexts);
		Game.Click("SavedLevelsButton");
		Assert.True(Select.IsSavedBuckets);
		Game.Click("LevelPortalButton");
		Assert.True(Select.IsNewestLevels && Select.IsLevelPortal);
		Assert.Equal(LevelPortal.Newest(), Select.rowTexts);
		Game.Click("SearchLevelsButton");
		// Cancelling has to close the search box, so the next click on the button shows it again.
		Game.Gui("Cancel");
		Host.Frame();
		Assert.DoesNotContain("[box] Search levels", Host.drawn);
		Game.Click("SearchLevelsButton");
		Assert.Contains("[box] Search levels", Host.drawn);
		// "LOOP" finds "Loop-the-Loop", so the search ignores case, and the first hit becomes the
		// selected level.
		Host.Type("LOOP");
		Game.Gui("Search");
		Assert.True(Select.IsSearchLevels);
		Assert.Equal(new[] { "Loop-the-Loop" }, Select.rowTexts);
		Assert.Equal("Loop-the-Loop", Game.Text("LevelName"));
		Game.Click("GameLevelsButton");
		// Going back to the game levels selects the first game level again.
		Assert.Equal("Tutorial", Game.Text("LevelName"));
	}

	[Fact]
	public void ANewLevelOpensInTheEditorAndIsDeletedOnlyOnYes()
	{
		OpenLevelSelect();
		Game.Click("NewLevelButton", 2);
		Assert.Equal("LevelEditorScene", Application.loadedLevelName);
		Assert.Equal("My Level 1", GameController.levelObj.Name);

		// played from My Levels: a score, and no points
		Game.Click("playButton", 2);
		Game.FinishAtTheFlag();
		Host.Seconds(8);
		// A finished run stores its score under "_level" plus the level name even for a level from
		// My Levels, while playerPoints stays at 0.
		Assert.NotEqual("", PlayerPrefs.GetString("_levelMy Level 1"));
		Assert.Equal(0, PlayerPrefs.GetInt(PrefKeys.playerPoints));
		Game.Click("BackButton", 2);
		Game.Click("PlayButton");
		Assert.Equal(new[] { "My Level 1" }, Select.rowTexts);
		Game.Click("deleteLevelButton");
		// No keeps the level; only Yes removes its row and its custLevelPrefix pref.
		Game.Gui("No");
		Assert.Single(Select.rowTexts);
		Game.Click("deleteLevelButton");
		Game.Gui("Yes");
		Assert.Empty(Select.rowTexts);
		Assert.False(PlayerPrefs.HasKey(PrefKeys.custLevelPrefix + "1"));
	}

	[Fact]
	public void APortalLevelIsRatedThenDownloadedSavedAndPlayed()
	{
		OpenLevelSelect();
		Game.Click("rate4Button");
		// Rating a built-in level such as Tutorial stores nothing; only the portal level below
		// gets a playerRatingPrefix entry.
		Assert.False(PlayerPrefs.HasKey(PrefKeys.playerRatingPrefix + "Tutorial"));
		Game.Click("LevelPortalButton");
		ClickRow("Loop-the-Loop");
		Assert.Equal("Loop-the-Loop", Game.Text("LevelName"));
		Game.Click("rate4Button");
		Assert.Equal(4, PlayerPrefs.GetInt(PrefKeys.playerRatingPrefix + "Loop-the-Loop"));
		Game.Click("TopRatedLevelsButton");
		Assert.True(Select.IsTopRatedLevels);
		// After the rating of 4, Loop-the-Loop heads the top-rated list.
		Assert.Equal("Loop-the-Loop", Select.rowTexts[0]);

		Game.Click("playButton", 2);
		Assert.Equal("GameLevel", Application.loadedLevelName);
		// The downloaded level loads with three ground tiles, and playing it adds it to Saved
		// Levels, as the check after returning shows.
		Assert.Equal(3, GameController.level.groundTiles.Count);
		Game.Click("BackButton", 2);
		Game.Click("PlayButton");
		Game.Click("SavedLevelsButton");
		Assert.Equal(new[] { "Loop-the-Loop" }, Select.rowTexts);
		Game.Click("deleteLevelButton");
		Game.Gui("Yes");
		Assert.Empty(Select.rowTexts);
		// Deleting the last saved level leaves savedLevels as an empty string rather than removing
		// the key.
		Assert.Equal("", PlayerPrefs.GetString(PrefKeys.savedLevels));
	}

	[Fact]
	public void MedalButtonsShowEachMedalsTimeAndEditOpensTheLevelInTheEditor()
	{
		Game.Fresh();
		// The score string's first field is a time in milliseconds and its last a medal count, as
		// LevelScore reads it in RulesTests; 2 medals means bronze is won.
		PlayerPrefs.SetString("_levelTutorial", "30000%4%2");
		Host.LoadScene("MainMenu");
		Host.Frame();
		Game.Click("PlayButton");
		// With no medal button pressed the text shows the bronze time, 60000 ms formatted as
		// 1:00.00, marked won.
		Assert.Equal("Bronze: 1:00.00 (won)", Game.Text("MedalData"));
		Game.Click("medal2Button");
		// Gold's 25000 ms shows as 0:25.00, without the won mark.
		Assert.Equal("Gold: 0:25.00", Game.Text("MedalData"));
		Game.Click("selectNothingButton");
		Assert.Equal("Bronze: 1:00.00 (won)", Game.Text("MedalData"));
		// The first call with index 1 returns true and the repeat false, so the result depends on
		// what the previous call left shown.
		Assert.True(Select.ShowMedalData(1));
		Assert.False(Select.ShowMedalData(1));

		Game.Click("editButton", 2);
		Assert.Equal("LevelEditorScene", Application.loadedLevelName);
		Assert.Equal("Tutorial", GameController.levelObj.Name);
	}

	[Fact]
	public void BucketsOpenByPointsOrTheUnlockPurchaseButNeverTheEnd()
	{
		Game.Fresh();
		// Three points meet Rough Roads' cost, so its level Bumpy Hills is listed and The End..?
		// at 6 points is the next locked bucket.
		PlayerPrefs.SetInt(PrefKeys.playerPoints, 3);
		Host.LoadScene("MainMenu");
		Assert.Contains("   Bumpy Hills  0/3", Select.rowTexts);
		Assert.Equal("Rough Roads", Select.GetLastUnlockedBucket().name);
		Assert.Equal("The End..?", Select.GetNextLockedBucket().name);

		Game.Fresh();
		// The unlock purchase lists Rough Roads' levels without the points, but The End..? stays
		// locked and the last bucket unlocked by points is still Easy Street.
		PlayerPrefs.SetInt(PrefKeys.dlcLevelsUnlockedPurchased, 1);
		Host.LoadScene("MainMenu");
		Assert.Contains("   Bumpy Hills  0/3", Select.rowTexts);
		Assert.Contains("The End..? (locked: 6 points)", Select.rowTexts);
		Assert.Equal("Easy Street", Select.GetLastUnlockedBucket().name);
		// This purchase does not bring in Level Pack 1, which has its own product in StoreTests.
		Assert.DoesNotContain("Level Pack 1", Select.rowTexts);
	}

	[Fact]
	public void LeaderboardsAndAchievementsSignInFirstOnIos()
	{
		OpenLevelSelect();
		Game.Click("leaderboardsButton");
		// Off iOS the leaderboards button leaves the player unauthenticated.
		Assert.False(GameCenterBinding.isPlayerAuthenticated());

		OpenLevelSelect("iPad");
		string log = Game.Log(() => {
			Game.Click("leaderboardsButton");
			Game.Click("achievementsButton");
		});
		// InRange fails if the sign-in line is missing, since IndexOf then gives -1, and also if
		// it comes after the leaderboard line, so sign-in must happen first.
		Assert.InRange(log.IndexOf("Game Center: local player signed in"), 0, log.IndexOf("Game Center: leaderboard tutorialHD shown for Week"));
		Assert.Contains("Game Center: achievements shown", log);
		// Both requests must have cleared the progress dialog by the end.
		Assert.False(GUIDialogs.Singleton.ShowProgressDialog);
	}

	[Fact]
	public void IosAlertsAnswerAsTheirTypeSays()
	{
		OpenLevelSelect("iPhone");
		PlayerPrefs.SetInt(PrefKeys.playerPoints, 5);
		PlayerPrefs.SetString("_levelTutorial", "30000%4%2");
		iPhoneUtilities alerts = iPhoneUtilities.Singleton;
		alerts.ShowAlertOfType((int)iPhoneUtilities.AlertType.InAppAdAsked);
		alerts.ShowAlertOfType((int)iPhoneUtilities.AlertType.GameCenter);
		// The Game Center alert asked while the ad alert is up does not take its place; alertType
		// keeps the first one.
		Assert.Equal((int)iPhoneUtilities.AlertType.InAppAdAsked, alerts.alertType);
		alerts.SendMessage("DidDismissWithButtonIndex", "0");
		// Button 0 on this alert sets numTimesUntilShowRating to int.MaxValue and frees the alert
		// slot.
		Assert.Equal(int.MaxValue, PlayerPrefs.GetInt(PrefKeys.numTimesUntilShowRating));
		Assert.False(alerts.alertBeingShown);

		Game.Click("BackButton");
		Game.Click("ResetButton");
		// On iOS the reset button asks through a native alert of type ReportWarningAsked, not the
		// GUI dialog used in ResetAsksFirstOffIos.
		Assert.Equal((int)iPhoneUtilities.AlertType.ReportWarningAsked, alerts.alertType);
		alerts.SendMessage("DidDismissWithButtonIndex", "1");
		// Button 1 confirms, deleting both the points and the level scores.
		Assert.False(PlayerPrefs.HasKey(PrefKeys.playerPoints));
		Assert.False(PlayerPrefs.HasKey("_levelTutorial"));
	}

	[Fact]
	public void ResetAsksFirstOffIos()
	{
		Game.Start("MainMenu");
		PlayerPrefs.SetInt(PrefKeys.playerPoints, 5);
		Game.Click("ResetButton");
		Game.Gui("No");
		// No keeps the 5 points; Yes deletes the key outright.
		Assert.Equal(5, PlayerPrefs.GetInt(PrefKeys.playerPoints));
		Game.Click("ResetButton");
		Game.Gui("Yes");
		Assert.False(PlayerPrefs.HasKey(PrefKeys.playerPoints));
	}

	[Fact]
	public void MakeBucketWritesThePortalLevelsAndTheirBucket()
	{
		Game.Start("MainMenu");
		// Each run writes into a new folder under the temp path, named with a Guid, that holds
		// only Buckets.xml and an empty Level XMLs folder.
		string data = Path.Combine(Path.GetTempPath(), "data-" + Guid.NewGuid());
		Directory.CreateDirectory(Path.Combine(data, "Resources", "Level XMLs"));
		File.Copy(Path.Combine(Game.Root, "src", "Resources", "Buckets.xml"), Path.Combine(data, "Resources", "Buckets.xml"));
		// Pointing Application.dataPath at that folder makes the tool read and write there instead
		// of the game's own Resources.
		Application.dataPath = data;
		Game.Find("MainMenu").AddComponent<MakeBucketFromServerLevels>();
		// 380 seconds of game time give the component's work room to finish before the files are
		// read.
		Host.Seconds(380);
		string levels = Path.Combine(data, "Resources", "Level XMLs");
		Assert.Equal(LevelPortal.Download("Bombs!"), File.ReadAllText(Path.Combine(levels, "Bombs!.xml")));
		// A level whose download yields nothing is still written, as an empty file.
		Assert.Equal("", File.ReadAllText(Path.Combine(levels, "Bad Trip.xml")));
		string bucket = File.ReadAllText(Path.Combine(data, "Resources", "BucketsServer.xml"));
		// Names are XML-escaped in the bucket, so & is written as &amp;.
		Assert.Contains("<level name=\"baby&amp;rocket\" />", bucket);
		// Splitting on "<level " gives one more piece than there are level elements, so
		// subtracting one counts them.
		Assert.Equal(91, bucket.Split("<level ").Length - 1);
	}
}
