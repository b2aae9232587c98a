using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The level select: shows one list at a time (game buckets, my levels, saved levels, or the
/// portal's newest, top rated and search lists), selects, rates, loads, creates and deletes levels,
/// and plays the level-end overlay by sliding and filling its child panels.
/// </summary>
public class LevelSelect : MonoBehaviour
{
	enum Lists { GameBuckets, MyLevels, SavedLevels, NewestLevels, TopRatedLevels, SearchLevels }
	
	public TextMesh levelNameText;
	public TextMesh medalText;
	public TextMesh bestScoresText;
	public float slideDistance = 20f;
	public float scrollSpeed = 2f;
	public float scrollWidth = 40f;
	
	/// <summary>
	/// The texts of the shown list's rows; a bucket's heading has no level.
	/// </summary>
	public List<string> rowTexts = new List<string>();
	List<LevelObject> rowLevels = new List<LevelObject>();
	
	// kept across scenes: a level is played from the list it was chosen in
	static Lists shownList = Lists.GameBuckets;
	static List<string> searchResults = new List<string>();
	List<Bucket> allBuckets;
	List<Bucket> buckets;
	int shownMedal;
	Dictionary<string, Vector3> panelHomes = new Dictionary<string, Vector3>();
	
	static readonly string[] medalNames = { "Bronze", "Silver", "Gold" };
	static readonly string[] overlayPanels = { "TopBanner", "CenterArea", "TrophyCase", "BottomBanner", "BlackBars" };
	
	static LevelSelect singleton;
	
	public static LevelSelect Singleton
	{
		get {
			if (singleton == null) {
				singleton = FindObjectOfType(typeof(LevelSelect)) as LevelSelect;
			}
			return singleton;
		}
	}
	
	public bool IsGameBuckets { get { return shownList == Lists.GameBuckets; } }
	public bool IsMyBuckets { get { return shownList == Lists.MyLevels; } }
	public bool IsSavedBuckets { get { return shownList == Lists.SavedLevels; } }
	public bool IsNewestLevels { get { return shownList == Lists.NewestLevels; } }
	public bool IsTopRatedLevels { get { return shownList == Lists.TopRatedLevels; } }
	public bool IsSearchLevels { get { return shownList == Lists.SearchLevels; } }
	public bool IsLevelPortal { get { return IsNewestLevels || IsTopRatedLevels || IsSearchLevels; } }
	
	LevelObject SelectedLevel { get { return PrimaryController.Singleton.selectedLevel; } }
	public string SelectedLevelName { get { return SelectedLevel == null ? null : SelectedLevel.Name; } }
	public string SelectedLevelLeaderboardName { get { return SelectedLevel == null ? null : SelectedLevel.LeaderboardName; } }
	
	/// <summary>
	/// Every bucket of Buckets.xml.
	/// </summary>
	public List<Bucket> Buckets { get { return allBuckets; } }
	
	void Awake()
	{
		singleton = this;
		foreach (string panelName in overlayPanels) {
			Transform panel = transform.Find(panelName);
			panelHomes[panelName] = panel.localPosition;
			// in a level, the overlay waits out of sight for the level's end
			if (Utilities.IsGameLevel || Utilities.IsLevelEditor) {
				panel.localPosition += Vector3.up * slideDistance;
			}
		}
		ForceReloadBuckets();
	}
	
	void Start()
	{
		if (IsMyBuckets) {
			StartCoroutine(ShowMyLevels(false));
		} else if (IsSavedBuckets) {
			StartCoroutine(ShowSavedLevels(false));
		} else if (IsLevelPortal) {
			ShowPortalLevels(shownList, IsNewestLevels ? LevelPortal.Newest() : IsTopRatedLevels ? LevelPortal.TopRated() : searchResults, false);
		}
		if (GameController.singleton != null) {
			// the list shows with the overlay at the level's end
			LevelList.instance.Draw = false;
			LevelList.instance.InputEnabled = false;
			Select(GameController.levelObj);
		} else if (SelectedLevel != null) {
			Select(SelectedLevel);
		} else {
			SelectFirst();
		}
	}
	
	#region buckets
	public void ForceReloadBuckets()
	{
		allBuckets = new List<Bucket>();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml((Resources.Load("Buckets") as TextAsset).text);
		foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("bucket")) {
			Bucket bucket = new Bucket();
			bucket.name = e.GetAttribute("name");
			bucket.unlock = int.Parse(e.GetAttribute("unlock"));
			bucket.dlcPref = e.GetAttribute("dlc");
			foreach (XmlElement level in e.GetElementsByTagName("level")) {
				bucket.levels.Add(LevelLoader.LoadLevelFromResources(level.GetAttribute("name")));
			}
			allBuckets.Add(bucket);
		}
		CheckDLCOwnership();
		if (IsGameBuckets) {
			RefreshSetBuckets();
		}
	}
	
	/// <summary>
	/// Takes the buckets of the level packs owned now.
	/// </summary>
	public void CheckDLCOwnership()
	{
		buckets = allBuckets.FindAll(b => b.dlcPref == string.Empty || PlayerPrefs.GetInt(b.dlcPref) > 0);
	}
	
	static int PlayerPoints
	{
		get { return PlayerPrefs.GetInt(PrefKeys.playerPoints, 0); }
	}
	
	bool IsUnlocked(Bucket bucket)
	{
		return PlayerPoints >= bucket.unlock
			|| (bucket.name != "The End..?" && PlayerPrefs.GetInt(PrefKeys.dlcLevelsUnlockedPurchased) > 0);
	}
	
	/// <summary>
	/// The last of the game's own buckets that the player's points open.
	/// </summary>
	public Bucket GetLastUnlockedBucket()
	{
		Bucket last = null;
		foreach (Bucket bucket in allBuckets) {
			if (bucket.dlcPref == string.Empty && PlayerPoints >= bucket.unlock) {
				last = bucket;
			}
		}
		return last;
	}
	
	/// <summary>
	/// The first of the game's own buckets that the player's points don't open, or null.
	/// </summary>
	public Bucket GetNextLockedBucket()
	{
		return allBuckets.Find(b => b.dlcPref == string.Empty && PlayerPoints < b.unlock);
	}
	
	/// <summary>
	/// Called once the unlock purchase is kept in its pref: shows the buckets it opens.
	/// </summary>
	public void UnlockAllLevels()
	{
		Debug.Log("All levels unlocked but The End..?");
		if (IsGameBuckets) {
			RefreshSetBuckets();
		}
	}
	
	/// <summary>
	/// Shows the game buckets: a heading for each, and the levels of the open ones.
	/// </summary>
	public void RefreshSetBuckets()
	{
		shownList = Lists.GameBuckets;
		ClearRows();
		foreach (Bucket bucket in buckets) {
			bool unlocked = IsUnlocked(bucket);
			AddRow(bucket.name + (unlocked ? string.Empty : " (locked: " + bucket.unlock + " points)"), null);
			if (unlocked) {
				foreach (LevelObject level in bucket.levels) {
					AddRow("   " + level.Name + "  " + level.lastMedalAchieved + "/3", level);
				}
			}
		}
	}
	#endregion
	
	#region lists
	void ClearRows()
	{
		rowTexts.Clear();
		rowLevels.Clear();
	}
	
	void AddRow(string text, LevelObject level)
	{
		rowTexts.Add(text);
		rowLevels.Add(level);
	}
	
	void ShowLevels(Lists list, List<LevelObject> levels, bool selectFirst)
	{
		shownList = list;
		ClearRows();
		foreach (LevelObject level in levels) {
			AddRow(level.Name, level);
		}
		if (selectFirst) {
			SelectFirst();
		}
	}
	
	void ShowPortalLevels(Lists list, List<string> names, bool selectFirst)
	{
		ShowLevels(list, names.ConvertAll(name => new LevelObject(name)), selectFirst);
	}
	
	public IEnumerator ShowGameLevels()
	{
		RefreshSetBuckets();
		SelectFirst();
		yield break;
	}
	
	public IEnumerator ShowMyLevels(bool selectFirst)
	{
		List<LevelObject> levels = new List<LevelObject>();
		for (int id = 1; id <= PlayerPrefs.GetInt(PrefKeys.customLevelID); id++) {
			LevelObject level = ReadPrefLevel(PrefKeys.custLevelPrefix + id);
			if (level != null) {
				levels.Add(level);
			}
		}
		ShowLevels(Lists.MyLevels, levels, selectFirst);
		yield break;
	}
	
	public IEnumerator ShowSavedLevels(bool selectFirst)
	{
		List<LevelObject> levels = new List<LevelObject>();
		foreach (string name in SavedLevelNames()) {
			levels.Add(ReadPrefLevel(PrefKeys.savedLevelPrefix + name));
		}
		ShowLevels(Lists.SavedLevels, levels, selectFirst);
		yield break;
	}
	
	public IEnumerator ShowLevelPortal()
	{
		yield return StartCoroutine(ShowNewestLevels(true));
	}
	
	public IEnumerator ShowNewestLevels(bool selectFirst)
	{
		ShowPortalLevels(Lists.NewestLevels, LevelPortal.Newest(), selectFirst);
		yield break;
	}
	
	public IEnumerator ShowTopRatedLevels(bool selectFirst)
	{
		ShowPortalLevels(Lists.TopRatedLevels, LevelPortal.TopRated(), selectFirst);
		yield break;
	}
	
	/// <summary>
	/// Shows the last search's results and asks for a new search.
	/// </summary>
	public IEnumerator ShowSearchLevels(bool selectFirst)
	{
		ShowPortalLevels(Lists.SearchLevels, searchResults, selectFirst);
		GUIDialogs.Singleton.ShowSearchDialog = true;
		yield break;
	}
	
	public void DoSearch(string text)
	{
		GUIDialogs.Singleton.ShowSearchDialog = false;
		searchResults = LevelPortal.Search(text);
		ShowPortalLevels(Lists.SearchLevels, searchResults, true);
	}
	#endregion
	
	#region custom and saved levels
	static LevelObject ReadPrefLevel(string prefKey)
	{
		string xml = PlayerPrefs.GetString(prefKey, string.Empty);
		if (xml == string.Empty) {
			return null;
		}
		LevelObject level = new LevelObject(string.Empty);
		level.ReadXml(xml);
		level.prefKey = prefKey;
		return level;
	}
	
	static List<string> SavedLevelNames()
	{
		List<string> names = new List<string>(PlayerPrefs.GetString(PrefKeys.savedLevels).Split(PrefKeys.prefDelimiter));
		names.RemoveAll(name => name == string.Empty);
		return names;
	}
	
	static void SetSavedLevelNames(List<string> names)
	{
		PlayerPrefs.SetString(PrefKeys.savedLevels, string.Join(PrefKeys.prefDelimiter.ToString(), names.ToArray()));
	}
	
	/// <summary>
	/// Keeps a downloaded portal level among the saved levels.
	/// </summary>
	public static void SaveLevel(LevelObject level)
	{
		List<string> names = SavedLevelNames();
		if (!names.Contains(level.Name)) {
			names.Add(level.Name);
			SetSavedLevelNames(names);
		}
		PlayerPrefs.SetString(PrefKeys.savedLevelPrefix + level.Name, level.ToXml());
	}
	
	/// <summary>
	/// Makes a custom level from DesertSource and opens it in the level editor.
	/// </summary>
	public void CreateNewLevel()
	{
		int id = PlayerPrefs.GetInt(PrefKeys.customLevelID) + 1;
		PlayerPrefs.SetInt(PrefKeys.customLevelID, id);
		LevelObject level = LevelLoader.LoadLevelFromResources("DesertSource");
		level.Name = "My Level " + id;
		level.LeaderboardName = string.Empty;
		level.prefKey = PrefKeys.custLevelPrefix + id;
		PlayerPrefs.SetString(level.prefKey, level.ToXml());
		shownList = Lists.MyLevels;
		Select(level);
		LoadLevel("LevelEditorScene");
	}
	
	/// <summary>
	/// Asks, then deletes the selected custom or saved level.
	/// </summary>
	public void DeleteLevel()
	{
		LevelObject level = SelectedLevel;
		if (level == null || level.prefKey == string.Empty) {
			return;
		}
		GUIDialogs.Singleton.EnableConfirmDialog("Delete " + level.Name + "?", delegate {
			PlayerPrefs.DeleteKey(level.prefKey);
			if (level.prefKey.StartsWith(PrefKeys.savedLevelPrefix)) {
				List<string> names = SavedLevelNames();
				names.Remove(level.Name);
				SetSavedLevelNames(names);
				StartCoroutine(ShowSavedLevels(true));
			} else {
				StartCoroutine(ShowMyLevels(true));
			}
		});
	}
	#endregion
	
	#region selection
	void Select(LevelObject level)
	{
		PrimaryController.Singleton.selectedLevel = level;
		levelNameText.text = level == null ? string.Empty : level.Name;
		ShowMedalData(shownMedal);
	}
	
	void SelectFirst()
	{
		Select(rowLevels.Find(level => level != null));
	}
	
	public void FindAndChangeToLevel(string levelName)
	{
		Select(rowLevels.Find(level => level != null && level.Name == levelName));
	}
	
	/// <summary>
	/// Selects the level in the row under the mouse.
	/// </summary>
	public void LevelListInput()
	{
		int row = LevelList.instance.RowUnderMouse();
		if (row >= 0 && rowLevels[row] != null) {
			Select(rowLevels[row]);
		}
	}
	
	/// <summary>
	/// Shows the selected level's time for a medal, and whether it is won.
	/// </summary>
	/// <returns>
	/// True when another medal than the shown one was asked for.
	/// </returns>
	public bool ShowMedalData(int medal)
	{
		bool changed = medal != shownMedal;
		shownMedal = medal;
		LevelObject level = SelectedLevel;
		if (level == null || level.groundPieces == null) {
			medalText.text = string.Empty;
		} else {
			medalText.text = medalNames[medal] + ": " + FormatTime(level.medalTimes[medal])
				+ (level.lastMedalAchieved > medal ? " (won)" : string.Empty);
		}
		return changed;
	}
	
	public void ShowNextMedalData()
	{
		ShowMedalData((shownMedal + 1) % medalNames.Length);
	}
	
	/// <summary>
	/// Rereads the medals won, and the points that open buckets, after a level's end.
	/// </summary>
	public void RefreshLastMedalAchieved()
	{
		foreach (Bucket bucket in allBuckets) {
			foreach (LevelObject level in bucket.levels) {
				level.RefreshLastMedalAchieved();
			}
		}
		if (SelectedLevel != null) {
			SelectedLevel.RefreshLastMedalAchieved();
		}
		ShowMedalData(shownMedal);
		if (IsGameBuckets) {
			RefreshSetBuckets();
		}
	}
	
	/// <summary>
	/// Rates the selected portal or saved level on the portal, 1 to 5 stars.
	/// </summary>
	public void RateLevel(int stars)
	{
		if (SelectedLevel == null || !(IsLevelPortal || IsSavedBuckets)) {
			return;
		}
		LevelPortal.Rate(SelectedLevel.Name, stars);
		PlayerPrefs.SetInt(PrefKeys.playerRatingPrefix + SelectedLevel.Name, stars);
		Debug.Log("Rated " + SelectedLevel.Name + ": " + stars + " stars");
	}
	
	/// <summary>
	/// Loads the selected level, downloading it first when it is a portal level, into a scene.
	/// </summary>
	public void LoadLevel(string sceneName)
	{
		LevelObject level = SelectedLevel;
		if (level != null && level.groundPieces == null) {
			PrimaryController.Singleton.LoadLevelData(level);
		}
		if (level == null || level.groundPieces == null) {
			return;
		}
		GameController.levelObj = level;
		Application.LoadLevel(sceneName);
	}
	
	static string FormatTime(int ms)
	{
		return string.Format("{0}:{1:00}.{2:00}", ms / 60000, ms / 1000 % 60, ms / 10 % 100);
	}
	#endregion
	
	#region level-end overlay
	/// <summary>
	/// Slides a child panel from out of sight to its place, in real time.
	/// </summary>
	public void SlideIn(string panelName, float time)
	{
		Slide(panelName, panelHomes[panelName], time);
	}
	
	public void SlideOutBanner(float time)
	{
		Slide("TopBanner", panelHomes["TopBanner"] + Vector3.up * slideDistance, time);
	}
	
	void Slide(string panelName, Vector3 localPosition, float time)
	{
		iTween.MoveTo(transform.Find(panelName).gameObject, iTween.Hash("position", transform.TransformPoint(localPosition), "time", time, "ignoretimescale", true));
	}
	
	public IEnumerator BlackBars()
	{
		SlideIn("BlackBars", 0.5f);
		yield return StartCoroutine(Utilities.WaitForRealtime(0.5f));
	}
	
	/// <summary>
	/// Scrolls the bottom banner's scroller for as long as the overlay is up.
	/// </summary>
	public IEnumerator MoveScroller()
	{
		Transform scroller = transform.Find("BottomBanner/Scroller");
		float lastTime = Time.realtimeSinceStartup;
		while (true) {
			Vector3 pos = scroller.localPosition;
			pos.x = (pos.x + (Time.realtimeSinceStartup - lastTime) * scrollSpeed) % scrollWidth;
			scroller.localPosition = pos;
			lastTime = Time.realtimeSinceStartup;
			yield return null;
		}
	}
	
	/// <summary>
	/// Fills the center area with the level's best scores, then lets the overlay's buttons work.
	/// </summary>
	public IEnumerator AnimateNewBestScores()
	{
		LevelScore best = new LevelScore(PlayerPrefs.GetString(PrefKeys.levelPrefPrefix + SelectedLevelName, string.Empty));
		bestScoresText.text = "Best time " + FormatTime(best.bestTime) + "\nMost caught " + best.mostCaught + "\nMedals " + best.medals + "/3";
		iTween.PunchScale(bestScoresText.gameObject, new Vector3(0.1f, 0.1f, 0.1f), 0.5f);
		ShowMedalData(shownMedal);
		yield return StartCoroutine(Utilities.WaitForRealtime(0.5f));
		LevelList.instance.Draw = true;
		LevelList.instance.InputEnabled = true;
		GUIController.sharedInstance.LevelSelectInputEnabled = true;
	}
	#endregion
}
