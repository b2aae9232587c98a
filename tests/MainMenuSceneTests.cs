// The main menu scene's scripts: first-load prefs, options, the fade plane, the legal timers, the
// endless ground and the GUI scaler.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuSceneTests
{
	[Fact]
	public void FirstLoadSetsTheFirstLaunchPrefsAndMarksAnOlderOwner()
	{
		Game.Start("MainMenu");
		// First load sets both flags to 1, starts the rating countdown at 20 and records no prior
		// owner.
		Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.firstLoadHappened));
		Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.ownershipCheckOccurred));
		Assert.Equal(20, PlayerPrefs.GetInt(PrefKeys.numTimesUntilShowRating));
		Assert.Equal(0, PlayerPrefs.GetInt(PrefKeys.priorOwner));

		// a launch after a version that made no ownership check
		Game.Fresh();
		// First load marked done without ownershipCheckOccurred makes the scene record a prior
		// owner and skip setting the rating countdown.
		PlayerPrefs.SetInt(PrefKeys.firstLoadHappened, 1);
		Host.LoadScene("MainMenu");
		Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.priorOwner));
		Assert.False(PlayerPrefs.HasKey(PrefKeys.numTimesUntilShowRating));
	}

	[Fact]
	public void OptionsReadTheirPrefOnceAndKeepWhatIsSet()
	{
		Game.Fresh();
		Assert.True(Options.MusicEnabled);
		PlayerPrefs.SetInt(PrefKeys.musicEnabled, 0);
		// MusicEnabled keeps the value it read first, so a pref changed afterwards goes unseen;
		// the setter, however, writes through to the pref.
		Assert.True(Options.MusicEnabled);
		Options.MusicEnabled = false;
		Assert.Equal(0, PlayerPrefs.GetInt(PrefKeys.musicEnabled, 1));
		Host.LoadScene("GameLevel");
		// The stored false carries into the next scene, where the music source stays silent.
		Assert.False(Game.Find<AudioSource>("Music").isPlaying);

		Options.GameCenterAvailable = false;
		Options.GameCenterEnabled = true;
		// GameCenterEnabled stays false while GameCenterAvailable is false, whatever is assigned
		// to it.
		Assert.False(Options.GameCenterEnabled);
	}

	[Fact]
	public void FadePlaneFadesToItsTargetAndOutlivesTheSceneAlone()
	{
		Game.Start("MainMenu");
		FadePlane plane = FadePlane.Singleton;
		plane.TargetAlpha = 0.7f;
		Host.Frames(60);
		// After 60 frames the fade is half way, 0.35 of 0.7, and the guiTexture's alpha follows
		// Alpha.
		Assert.Equal(0.35f, plane.Alpha, 3);
		Assert.Equal(0.35f, plane.guiTexture.color.a, 3);

		Host.LoadScene("GameLevel");
		// A scene load keeps the one FadePlane, with no second copy made by the new scene, and
		// resets its alpha to 0.
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(FadePlane)));
		Assert.True(FadePlane.Singleton == plane);
		Assert.Equal(0f, plane.Alpha);
	}

	[Fact]
	public void LegalTimersCountDownAndAnimateTheirDots()
	{
		Game.Start("MainMenu");
		Assert.Matches(@"^\d+ Years, \d+ Months, \d+ Days, \n\d+ Hours, \d+ Minutes, \d+ Seconds$", Game.Text("LegalTimer"));
		Host.Frames(31);
		// The dots cycle two, three, one, advancing once every 31 frames.
		Assert.Equal("Immigrating..", Game.Text("LegalTimerDots"));
		Host.Frames(31);
		Assert.Equal("Immigrating...", Game.Text("LegalTimerDots"));
		Host.Frames(31);
		Assert.Equal("Immigrating.", Game.Text("LegalTimerDots"));

		int years, months, days;
		// The later date is passed first; the expected split is 1 year, 1 month and 26 days.
		Game.Find<LegalTimer>("LegalTimer").TimeSpanToDate(new DateTime(2030, 6, 16), new DateTime(2029, 4, 20), out years, out months, out days);
		Assert.Equal(new[] { 1, 1, 26 }, new[] { years, months, days });
	}

	[Fact]
	public void GroundIsLaidJoinedPastTheCameraEdgeWithRocksAsItMoves()
	{
		Game.Start("MainMenu");
		Camera cam = Camera.main;
		MeshFilter[] tiles = UnityEngine.Object.FindObjectsOfType(typeof(MeshFilter)).Cast<MeshFilter>()
			.Where(m => m.name == "Tile(Clone)").OrderBy(m => m.transform.position.z).ToArray();
		// Vertex 4 marks a tile's right end along z, measured from the tile's position.
		float rightEdge = cam.ViewportToWorldPoint(new Vector3(1, 0, cam.transform.position.x)).z;
		Vector3[] last = tiles.Last().sharedMesh.vertices;
		// The last tile must end at least 5 units past the camera's right edge.
		Assert.True(tiles.Last().transform.position.z + last[4].z - 5 >= rightEdge);
		for (int i = 1; i < tiles.Length; i++)
		{
			Vector3[] before = tiles[i - 1].sharedMesh.vertices;
			// Each tile starts where the one before ends, and its vertex 1 sits at that end's
			// height, so the ground has no gaps or steps.
			Assert.Equal(tiles[i - 1].transform.position.z + before[4].z, tiles[i].transform.position.z, 3);
			Assert.Equal(before[4].y, tiles[i].sharedMesh.vertices[1].y);
		}

		// After the camera moves far along z, one frame is enough for rocks to be placed.
		cam.transform.position = new Vector3(40, 5, 1000);
		Host.Frame();
		Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(Renderer)), r => r.name == "Rock(Clone)");
	}

	[Fact]
	public void GuiTexturesScaleToTheScreenInactiveOnesToo()
	{
		Game.Fresh();
		Screen.width = 2048;
		Screen.height = 1536;
		Host.LoadScene("MainMenu");
		// The splash is taken from the scaler's list of items it activates.
		GameObject splash = GameObject.Find("GUIScaler").GetComponent<ScaleAllGUIElements>().itemsToActivate[0];
		Host.Seconds(1);
		// On a 2048 by 1536 screen the logo gets a 1024-wide inset centered on x, half the
		// screen's width.
		Assert.Equal(new Rect(-512, 400, 1024, 256), Game.Find<GUITexture>("Logo").pixelInset);
		Assert.Equal(new Rect(-1024, -768, 2048, 1536), splash.guiTexture.pixelInset);
		// The splash is scaled to fill the whole screen around the center even though it is still
		// inactive.
		Assert.False(splash.active);
	}
}
