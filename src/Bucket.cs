using System.Collections.Generic;

/// <summary>
/// A group of game levels, opened when the player's points reach unlock.
/// </summary>
public class Bucket
{
	public string name;
	public int unlock;
	/// <summary>
	/// The purchase pref that a DLC level pack's bucket needs; empty for the others.
	/// </summary>
	public string dlcPref = string.Empty;
	public List<LevelObject> levels = new List<LevelObject>();
}
