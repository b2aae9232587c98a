/*
 * Plays one-shot clips through the AudioSource on its own object, adding a source on first use.
 * Singleton returns an existing AudioManager or creates a new object holding one.
 */
using UnityEngine;

/// <summary>
/// Plays sound effects through one AudioSource.
/// </summary>
public class AudioManager : MonoBehaviour
{
	static AudioManager singleton;
	
	public static AudioManager Singleton
	{
		get {
			if (singleton == null) {
				singleton = FindObjectOfType(typeof(AudioManager)) as AudioManager;
				if (singleton == null) {
					singleton = new GameObject("AudioManager").AddComponent<AudioManager>();
				}
			}
			return singleton;
		}
	}
	
	public void Play(AudioClip clip, float volume = 1f, float pitch = 1f)
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source == null) {
			source = gameObject.AddComponent<AudioSource>();
		}
		// The pitch stays set on the shared source after the call.
		source.pitch = pitch;
		source.PlayOneShot(clip, volume);
	}
}
