/*
 * Caches four boolean settings in static fields. Each getter reads its value on first use, from
 * PlayerPrefs or, for availability, from the Game Center binding, and sets a flag so later reads
 * use the cached value. Setters update the cache and, except for availability, write 1 or 0 back
 * to PlayerPrefs.
 */
using UnityEngine;

public class Options
{
	private static bool musicEnabled = true;
	private static bool musicEnabledSet = false;
	
	private static bool snuggleEnabled = true;
	private static bool snuggleEnabledSet = false;
	
	private static bool gameCenterEnabled = true;
	private static bool gameCenterEnabledSet = false;
	
	private static bool gameCenterAvailable = true;
	private static bool gameCenterAvailableSet = false;
	
	public static bool MusicEnabled 
	{
		get
		{
			if (musicEnabledSet == false)
			{
				// A missing key defaults to 1, so music starts enabled on a device that never
				// stored the setting.
				musicEnabled = PlayerPrefs.GetInt (PrefKeys.musicEnabled, 1) == 1;
				musicEnabledSet = true;
			}
			return musicEnabled;
		}
		set
		{
			musicEnabled = value;
			musicEnabledSet = true;
			PlayerPrefs.SetInt (PrefKeys.musicEnabled, musicEnabled == true ? 1 : 0);
		}
	}
	
	public static bool SnuggleEnabled 
	{
		get
		{
			return false;
		}
		set
		{
			snuggleEnabled = value;
			snuggleEnabledSet = true;
			PlayerPrefs.SetInt (PrefKeys.snuggleEnabled, snuggleEnabled == true ? 1 : 0);
		}
	}
	
	public static bool GameCenterEnabled 
	{
		get
		{
			// Unavailability overrides the stored choice without changing it, so the stored choice
			// applies again if GameCenterAvailable is later set to true.
			if (GameCenterAvailable == false)
			{
				return false;
			}
	
			if (gameCenterEnabledSet == false)
			{
				gameCenterEnabled = PlayerPrefs.GetInt (PrefKeys.gameCenterEnabled, 1) == 1;
				gameCenterEnabledSet = true;
			}
			return gameCenterEnabled;
		}
		set
		{
			gameCenterEnabled = value;
			gameCenterEnabledSet = true;
			PlayerPrefs.SetInt (PrefKeys.gameCenterEnabled, gameCenterEnabled == true ? 1 : 0);
		}
	}
	
	public static bool GameCenterAvailable 
	{
		get
		{
			if (gameCenterAvailableSet == false)
			{
				gameCenterAvailable = GameCenterBinding.isGameCenterAvailable ();
				gameCenterAvailableSet = true;
			}
			return gameCenterAvailable;
		}
		// Only the cache changes and nothing is persisted, so the next launch queries the binding
		// again.
		set
		{
			gameCenterAvailable = value;
			gameCenterAvailableSet = true;
		}
	}
}
