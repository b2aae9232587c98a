/*
 * Loads a level's XML text asset from Resources and parses it into a new LevelObject, or logs an
 * error and returns null.
 */
using UnityEngine;

public class LevelLoader
{
	/// <summary>
	/// Reads Resources/Level XMLs/name.xml.
	/// </summary>
	public static LevelObject LoadLevelFromResources(string name)
	{
		TextAsset asset = Resources.Load("Level XMLs/" + name) as TextAsset;
		if (asset == null) {
			Debug.LogError("No level XML in Resources for: " + name);
			return null;
		}
		LevelObject level = new LevelObject(name);
		level.ReadXml(asset.text);
		return level;
	}
}
