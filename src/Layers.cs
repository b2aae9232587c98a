/// <summary>
/// The layer numbers that the scripts test and mask.
/// </summary>
public class Layers
{
	public const int carLayer = 8;
	public const int fadePlaneLayer = 9;
}
