using UnityEngine;

/// <summary>
/// The level-end trophy case: it shows only the medals that the run has newly won.
/// </summary>
public class LevelSelect_TrophyCase : MonoBehaviour
{
	public static LevelSelect_TrophyCase singleton;
	
	/// <summary>
	/// Bronze, silver and gold.
	/// </summary>
	public GameObject[] medals;
	
	void Awake()
	{
		singleton = this;
	}
	
	public void HideAchievedMedals(LevelScore startingScore, LevelScore endingScore)
	{
		for (int i = 0; i < medals.Length; i++) {
			medals[i].SetActiveRecursively(i < endingScore.medals && i >= startingScore.medals);
		}
	}
}
