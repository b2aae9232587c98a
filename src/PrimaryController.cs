using UnityEngine;

/// <summary>
/// Kept across scenes: the selected level, failed Game Center sign-ins and portal downloads.
/// </summary>
public class PrimaryController : MonoBehaviour
{
	public LevelObject selectedLevel;
	public int FailedAuthentications;
	
	static PrimaryController singleton;
	
	public static PrimaryController Singleton
	{
		get {
			if (singleton == null) {
				singleton = FindObjectOfType(typeof(PrimaryController)) as PrimaryController;
				if (singleton == null) {
					singleton = new GameObject("PrimaryController").AddComponent<PrimaryController>();
				}
			}
			return singleton;
		}
	}
	
	void Awake()
	{
		if (singleton != null && singleton != this) {
			Destroy(gameObject);
			return;
		}
		singleton = this;
		DontDestroyOnLoad(gameObject);
		GameCenterManager.playerFailedToAuthenticate += HandlePlayerFailedToAuthenticate;
	}
	
	void OnDestroy()
	{
		if (singleton == this) {
			GameCenterManager.playerFailedToAuthenticate -= HandlePlayerFailedToAuthenticate;
		}
	}
	
	void HandlePlayerFailedToAuthenticate(string error)
	{
		FailedAuthentications++;
	}
	
	/// <summary>
	/// Downloads a portal level, keeps it among the saved levels, and hands its data to
	/// MakeBucketFromServerLevels when there is one.
	/// </summary>
	public void LoadLevelData(LevelObject level)
	{
		if (level == null) {
			return;
		}
		string xml = LevelPortal.Download(level.Name);
		if (xml == null) {
			GUIDialogs.Singleton.EnableModalDialog("Error", "Could not download " + level.Name + ".");
			return;
		}
		level.ReadXml(xml);
		LevelSelect.SaveLevel(level);
		if (MakeBucketFromServerLevels.singleton != null) {
			MakeBucketFromServerLevels.singleton.AddLevelData(xml);
		}
	}
}
