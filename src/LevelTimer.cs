using UnityEngine;

/// <summary>
/// Times a run in game time and shows it; in the level editor each test play starts it anew.
/// </summary>
public class LevelTimer : MonoBehaviour
{
	public TextMesh timerText;
	
	float elapsed;
	bool running = true;
	
	public int CurrentTimeInMilliseconds
	{
		get { return Mathf.RoundToInt(elapsed * 1000f); }
	}
	
	void Start()
	{
		if (Utilities.IsLevelEditor) {
			LevelEditor.singleton.LevelEditorModeChanged += HandleLevelEditorModeChanged;
		}
	}
	
	void OnDestroy()
	{
		if (Utilities.IsLevelEditor && LevelEditor.singleton != null) {
			LevelEditor.singleton.LevelEditorModeChanged -= HandleLevelEditorModeChanged;
		}
	}
	
	void HandleLevelEditorModeChanged(bool editModeEntered)
	{
		StopTimer(true);
		running = !editModeEntered;
	}
	
	public void StopTimer(bool reset)
	{
		running = false;
		if (reset) {
			elapsed = 0f;
		}
	}
	
	void Update()
	{
		if (running) {
			elapsed += Time.deltaTime;
		}
		int ms = CurrentTimeInMilliseconds;
		timerText.text = string.Format("{0}:{1:00}.{2:00}", ms / 60000, ms / 1000 % 60, ms / 10 % 100);
	}
}
