/*
 * Records earned achievements in two parallel prefs: a delimited list of ids and a list of values
 * at the same positions. EarnAchievement reads both lists and finds the id's index. It then either
 * appends a new pair, replaces the stored value, or adds to it, and writes both lists back. Awake
 * sets the static singleton.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps earned achievements in the gcAchievementDelayID and gcAchievementDelayVal prefs until
/// GameController.SaveAchievements reports them.
/// </summary>
public class Achievement : MonoBehaviour
{
	public static Achievement singleton;
	
	void Awake()
	{
		singleton = this;
	}
	
	public void EarnAchievement(AchievementTypes type, int value, AchievementSaveStyles saveStyle = AchievementSaveStyles.Replace)
	{
		List<string> ids = Split(PlayerPrefs.GetString(PrefKeys.gcAchievementDelayID));
		List<string> values = Split(PlayerPrefs.GetString(PrefKeys.gcAchievementDelayVal));
		string id = type.ToString();
		int index = ids.IndexOf(id);
		if (index < 0) {
			ids.Add(id);
			values.Add(value.ToString());
		} else if (saveStyle == AchievementSaveStyles.Additive) {
			// In additive style the stored number is parsed and increased. For example, a stored
			// "3" plus a value of 2 becomes "5".
			values[index] = (int.Parse(values[index]) + value).ToString();
		} else {
			values[index] = value.ToString();
		}
		PlayerPrefs.SetString(PrefKeys.gcAchievementDelayID, string.Join(PrefKeys.prefDelimiter.ToString(), ids.ToArray()));
		PlayerPrefs.SetString(PrefKeys.gcAchievementDelayVal, string.Join(PrefKeys.prefDelimiter.ToString(), values.ToArray()));
		Debug.Log("Achievement earned: " + id + " " + value);
	}
	
	static List<string> Split(string pref)
	{
		// Empty entries are dropped, so a stored empty string yields an empty list rather than one
		// blank id.
		List<string> list = new List<string>(pref.Split(PrefKeys.prefDelimiter));
		list.RemoveAll(x => x == string.Empty);
		return list;
	}
}
