// Stand-in for the Game Center plug-in (a sign-in service, not rebuilt): Game Center is available,
// the local player signs in when asked, each reported achievement is confirmed, and scores and
// shown boards are logged. Like the native side it answers a frame later.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Imitates the Game Center plug-in's calls and events off the device, with GameCenterManager
/// running the delayed answers.
/// </summary>
public enum GameCenterLeaderboardTimeScope { Today, Week, AllTime }

public class GameCenterManager : MonoBehaviour
{
	public static event Action playerAuthenticated;
	/// <summary>
	/// This is never raised here, unlike the plug-in, which raises it on a failed sign-in, so
	/// FailedAuthentications stays zero.
	/// </summary>
	public static event Action<string> playerFailedToAuthenticate;
	public static event Action reportAchievementFinished;
	public static event Action<string> reportAchievementFailed;

	static GameCenterManager instance;

	internal static void Later(Action answer)
	{
		if (instance == null)
		{
			instance = new GameObject("GameCenterManager").AddComponent<GameCenterManager>();
			DontDestroyOnLoad(instance.gameObject);
		}
		instance.StartCoroutine(AfterAFrame(answer));
	}

	static IEnumerator AfterAFrame(Action answer)
	{
		yield return null;
		answer();
	}

	internal static void PlayerAuthenticated() { if (playerAuthenticated != null) playerAuthenticated(); }
	internal static void ReportAchievementFinished() { if (reportAchievementFinished != null) reportAchievementFinished(); }
}

public class GameCenterBinding
{
	static bool authenticated;

	public static bool isGameCenterAvailable() { return true; }
	public static bool isPlayerAuthenticated() { return authenticated; }

	public static void authenticateLocalPlayer()
	{
		GameCenterManager.Later(delegate {
			authenticated = true;
			Debug.Log("Game Center: local player signed in");
			GameCenterManager.PlayerAuthenticated();
		});
	}

	public static void reportAchievement(string achievementId, float percentComplete)
	{
		Debug.Log("Game Center: achievement " + achievementId + " at " + percentComplete + "%");
		GameCenterManager.Later(GameCenterManager.ReportAchievementFinished);
	}

	public static void reportScore(long score, string leaderboardId)
	{
		Debug.Log("Game Center: score " + score + " reported to " + leaderboardId);
	}

	public static void showAchievements()
	{
		Debug.Log("Game Center: achievements shown");
	}

	public static void showLeaderboardWithTimeScopeAndCategory(GameCenterLeaderboardTimeScope timeScope, string leaderboardId)
	{
		Debug.Log("Game Center: leaderboard " + leaderboardId + " shown for " + timeScope);
	}
}
