/// <summary>
/// How a value earned again is stored: Replace keeps the new one, Additive adds it to the stored one.
/// </summary>
public enum AchievementSaveStyles
{
	Replace,
	Additive
}
