using UnityEngine;

/// <summary>
/// Changes Time.timeScale and keeps Time.fixedDeltaTime in step with it.
/// </summary>
public class TimeScaler
{
	public const float defaultFixedTimeScale = 0.02f;
	
	public static void Pause()
	{
		ChangeTimeScale(0f);
	}
	
	public static void Resume()
	{
		ChangeTimeScale(1f);
	}
	
	public static void ChangeTimeScale(float timeScale)
	{
		Time.timeScale = timeScale;
		Time.fixedDeltaTime = defaultFixedTimeScale * Time.timeScale;
	}
}
