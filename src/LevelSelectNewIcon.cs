using UnityEngine;

/// <summary>
/// Marks the DLC menu button as new until the DLC menu has been seen.
/// </summary>
public class LevelSelectNewIcon : MonoBehaviour
{
	void Start()
	{
		if (PlayerPrefs.GetInt(PrefKeys.hasSeenDLCMenu2) == 1) {
			Destroy(gameObject);
		}
	}
}
