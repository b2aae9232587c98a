using UnityEngine;

/// <summary>
/// Shown while one of the supporter items is owned.
/// </summary>
public class SupporterBadge : MonoBehaviour
{
	public static SupporterBadge singleton;
	
	void Awake()
	{
		singleton = this;
		RefreshBadge();
	}
	
	public void RefreshBadge()
	{
		renderer.enabled = PlayerPrefs.GetInt(PrefKeys.indieSupporter) > 0
			|| PlayerPrefs.GetInt(PrefKeys.solidSupporter) > 0
			|| PlayerPrefs.GetInt(PrefKeys.hardcoreSupporter) > 0;
	}
}
