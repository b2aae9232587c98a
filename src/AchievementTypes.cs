/// <summary>
/// The achievements; each one's name is its Game Center id.
/// </summary>
public enum AchievementTypes
{
	medals50Achievement,
	medals100Achievement,
	medalsAllAchievement,
	fuzzyCatchAchievement,
	fuzzyRun,
	massacreAchievement
}
