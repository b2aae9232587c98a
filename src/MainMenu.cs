/*
 * Picks the opening screen from a one-shot pref, then routes each button action string to the
 * level select, the DLC menu or the progress reset, and passes any other action to the base class,
 * which only logs it. Actions that carry a number, such as "medal:2" or "rate4", have it parsed
 * from the text after their prefix.
 */
using UnityEngine;

/// <summary>
/// The main menu scene's MenuController: its screens, and the level select's and DLC menu's buttons.
/// </summary>
public class MainMenu : MenuController
{
	public static MainMenu singleton;
	
	void Awake()
	{
		singleton = this;
	}
	
	void Start()
	{
		// The pref is read and cleared at once, so the jump to the level select happens only on
		// the first menu start after it is set.
		bool jumpToLevelSelect = PlayerPrefs.GetInt(PrefKeys.jumpToLevelSelect) == 1;
		PlayerPrefs.SetInt(PrefKeys.jumpToLevelSelect, 0);
		guiCtrl.GoToScreen(jumpToLevelSelect ? "levelselect" : "mainmenu");
	}
	
	/// <summary>
	/// Clears the player's progress: level scores, points, the tutorial and pending achievements.
	/// </summary>
	public void ResetGame()
	{
		// Buckets holds every bucket of Buckets.xml, owned or not, so scores of levels in packs
		// not bought are cleared too.
		foreach (Bucket bucket in LevelSelect.Singleton.Buckets) {
			foreach (LevelObject level in bucket.levels) {
				PlayerPrefs.DeleteKey(PrefKeys.levelPrefPrefix + level.Name);
			}
		}
		PlayerPrefs.DeleteKey(PrefKeys.playerPoints);
		PlayerPrefs.DeleteKey(PrefKeys.tutorialCompleted);
		PlayerPrefs.DeleteKey(PrefKeys.gcAchievementDelayID);
		PlayerPrefs.DeleteKey(PrefKeys.gcAchievementDelayVal);
		// Reloading rebuilds each LevelObject, whose ReadXml rereads the now-empty score prefs as
		// zero medals; it also refreshes the game list with zero points when that list is shown.
		LevelSelect.Singleton.ForceReloadBuckets();
		Debug.Log("Game progress reset");
	}
	
	public override void DoButtonAction(string action)
	{
		LevelSelect levelSelect = LevelSelect.Singleton;
		DLCMenu dlcMenu = DLCMenu.singleton;
		if (action == "levelselect") {
			guiCtrl.GoToScreen("levelselect");
		} else if (action == "backtomenu") {
			// Back closes the open DLC menu first, so a second press is needed to reach the main
			// menu.
			if (dlcMenu.menuOpen) {
				dlcMenu.StartCoroutine(dlcMenu.OpenDLCMenu(false));
			} else {
				guiCtrl.GoToScreen("mainmenu");
			}
		} else if (action == "resetGame") {
			if (Utilities.IsiOS) {
				iPhoneUtilities.Singleton.ShowAlertOfType((int)iPhoneUtilities.AlertType.ReportWarningAsked);
			} else {
				GUIDialogs.Singleton.EnableConfirmDialog("Reset all progress?", ResetGame);
			}
		} else if (action == "play") {
			levelSelect.LoadLevel("GameLevel");
		} else if (action == "edit") {
			levelSelect.LoadLevel("LevelEditorScene");
		} else if (action == "dlcMenu") {
			dlcMenu.StartCoroutine(dlcMenu.OpenDLCMenu(true));
		} else if (action == "dlcBuy") {
			dlcMenu.BuyButton();
		} else if (action == "dlcRestore") {
			dlcMenu.RestorePurchases();
		} else if (action == "dlcItemToggle") {
			dlcMenu.ItemToggle();
		} else if (action.StartsWith("medal:")) {
			// For "medal:2", dropping the six-character prefix leaves 2, the gold index.
			levelSelect.ShowMedalData(int.Parse(action.Substring(6)));
		} else if (action.StartsWith("rate")) {
			// Tested after every exact match above, so only leftover actions starting with "rate"
			// get here; "rate3" gives 3 stars.
			levelSelect.RateLevel(int.Parse(action.Substring(4)));
		} else if (action == "selectNothing") {
			levelSelect.ShowNextMedalData();
		} else if (action == "leaderboards" || action == "achievements") {
			if (Utilities.IsiOS) {
				Options.GameCenterEnabled = true;
				if (action == "achievements") {
					STGameCenterManager.Singleton.ShowAchievements();
				} else {
					// With Snuggle on and on iPad, a leaderboard named "X" becomes "XSNHD".
					STGameCenterManager.Singleton.ShowLeaderboard(levelSelect.SelectedLevelLeaderboardName
						+ (Options.SnuggleEnabled ? "SN" : string.Empty) + (Utilities.platform == Platform.iPad ? "HD" : string.Empty));
				}
			}
		} else if (action == "GameLevels") {
			levelSelect.StartCoroutine(levelSelect.ShowGameLevels());
		} else if (action == "MyLevels") {
			// Passes true only when switching from another list, so pressing the shown list's
			// button again keeps the selection.
			levelSelect.StartCoroutine(levelSelect.ShowMyLevels(!levelSelect.IsMyBuckets));
		} else if (action == "SavedLevels") {
			levelSelect.StartCoroutine(levelSelect.ShowSavedLevels(!levelSelect.IsSavedBuckets));
		} else if (action == "LevelPortal") {
			levelSelect.StartCoroutine(levelSelect.ShowLevelPortal());
		} else if (action == "NewestLevels") {
			levelSelect.StartCoroutine(levelSelect.ShowNewestLevels(!levelSelect.IsNewestLevels));
		} else if (action == "TopRatedLevels") {
			levelSelect.StartCoroutine(levelSelect.ShowTopRatedLevels(!levelSelect.IsTopRatedLevels));
		} else if (action == "SearchLevels") {
			levelSelect.StartCoroutine(levelSelect.ShowSearchLevels(!levelSelect.IsSearchLevels));
		} else if (action == "NewLevel") {
			levelSelect.CreateNewLevel();
		} else if (action == "LevelListInput") {
			levelSelect.LevelListInput();
		} else if (action == "deleteLevel") {
			levelSelect.DeleteLevel();
		} else {
			base.DoButtonAction(action);
		}
	}
}
