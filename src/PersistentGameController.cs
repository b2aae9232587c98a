/*
 * Keeps a single instance alive across scenes: the Singleton getter finds an existing one or
 * creates a new GameObject for it, and Awake destroys a later duplicate's GameObject and keeps the
 * first one through scene loads.
 */
using UnityEngine;

/// <summary>
/// Kept across scenes; tells the scripts when the Snuggle characters are switched.
/// </summary>
public class PersistentGameController : MonoBehaviour
{
	public static PersistentGameController singleton;
	
	public delegate void SnuggleHandler();
	public event SnuggleHandler SnuggleEvent;
	
	public static PersistentGameController Singleton
	{
		get {
			if (singleton == null) {
				singleton = FindObjectOfType(typeof(PersistentGameController)) as PersistentGameController;
				if (singleton == null) {
					singleton = new GameObject("PersistentGameController").AddComponent<PersistentGameController>();
				}
			}
			return singleton;
		}
	}
	
	void Awake()
	{
		if (singleton != null && singleton != this) {
			Destroy(gameObject);
			return;
		}
		singleton = this;
		DontDestroyOnLoad(gameObject);
	}
}
