/// <summary>
/// A baby passenger; catching one earns the fuzzy catch achievement.
/// </summary>
public class Baby : Immigrant
{
}
