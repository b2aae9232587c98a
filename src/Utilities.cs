using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Utilities
{
	/// <summary>
	/// The platform named by the editorPlatformOverride pref, else Standalone.
	/// </summary>
	public static Platform platform
	{
		get {
			string name = PlayerPrefs.GetString(PrefKeys.editorPlatformOverride, string.Empty);
			if (Enum.IsDefined(typeof(Platform), name)) {
				return (Platform)Enum.Parse(typeof(Platform), name);
			}
			return Platform.Standalone;
		}
	}
	
	public static bool IsiOS
	{
		get { return platform == Platform.iPhone || platform == Platform.iPhoneRetina || platform == Platform.iPad; }
	}
	
	public static bool IsGameLevel
	{
		get { return Application.loadedLevelName == "GameLevel"; }
	}
	
	public static bool IsLevelEditor
	{
		get { return Application.loadedLevelName == "LevelEditorScene"; }
	}
	
	/// <summary>
	/// Every object below parent whose tag contains tagPart.
	/// </summary>
	public static List<GameObject> GetChildrenWithTagContains(Transform parent, string tagPart)
	{
		List<GameObject> found = new List<GameObject>();
		foreach (Transform child in parent) {
			if (child.tag.Contains(tagPart)) {
				found.Add(child.gameObject);
			}
			found.AddRange(GetChildrenWithTagContains(child, tagPart));
		}
		return found;
	}
	
	/// <summary>
	/// Waits real seconds, whatever the time scale.
	/// </summary>
	public static IEnumerator WaitForRealtime(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end) {
			yield return null;
		}
	}
	
	/// <summary>
	/// Waits real seconds, counting a frame as at most 1/30 s, so that a long frame doesn't cut the wait short.
	/// </summary>
	public static IEnumerator WaitForFakeRealtime(float seconds)
	{
		float waited = 0f;
		float lastTime = Time.realtimeSinceStartup;
		while (waited < seconds) {
			yield return null;
			waited += Mathf.Min(Time.realtimeSinceStartup - lastTime, 1f / 30f);
			lastTime = Time.realtimeSinceStartup;
		}
	}
}
