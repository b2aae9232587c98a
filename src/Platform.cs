/// <summary>
/// Devices the game can target; Utilities.IsiOS counts the first three as iOS.
/// </summary>
public enum Platform
{
	iPhone,
	iPhoneRetina,
	iPad,
	Standalone
}
