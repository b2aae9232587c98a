using UnityEngine;

/// <summary>
/// A level's best time in milliseconds, most immigrants caught and medals, kept in the
/// "_level" + name pref as "time%caught%medals"; an empty pref is no score.
/// </summary>
public class LevelScore
{
	public int bestTime;
	public int mostCaught;
	public int medals;
	
	public LevelScore(string pref)
	{
		if (pref == string.Empty) {
			return;
		}
		string[] parts = pref.Split(PrefKeys.prefDelimiter);
		bestTime = int.Parse(parts[0]);
		mostCaught = int.Parse(parts[1]);
		medals = int.Parse(parts[2]);
	}
	
	public LevelScore(LevelScore other)
	{
		bestTime = other.bestTime;
		mostCaught = other.mostCaught;
		medals = other.medals;
	}
	
	/// <summary>
	/// A finished run: a medal for each of the level's medal times that the run's time beats.
	/// </summary>
	public LevelScore(LevelObject level, int timeInMilliseconds, int caught)
	{
		bestTime = timeInMilliseconds;
		mostCaught = caught;
		foreach (int medalTime in level.medalTimes) {
			if (timeInMilliseconds <= medalTime) {
				medals++;
			}
		}
	}
	
	public bool HasScore
	{
		get { return bestTime > 0; }
	}
	
	public void AmendWithBetterScores(LevelScore other)
	{
		if (!other.HasScore) {
			return;
		}
		if (!HasScore || other.bestTime < bestTime) {
			bestTime = other.bestTime;
		}
		mostCaught = Mathf.Max(mostCaught, other.mostCaught);
		medals = Mathf.Max(medals, other.medals);
	}
	
	/// <summary>
	/// The medals that newScore has and previousScore hadn't.
	/// </summary>
	public static int CalculateNewMerits(LevelScore previousScore, LevelScore newScore)
	{
		return Mathf.Max(0, newScore.medals - previousScore.medals);
	}
	
	public string ToPrefString()
	{
		if (!HasScore) {
			return string.Empty;
		}
		return bestTime.ToString() + PrefKeys.prefDelimiter + mostCaught + PrefKeys.prefDelimiter + medals;
	}
}
