using UnityEngine;
using System.Collections;

/// <summary>
/// Slows every playing sound down, for the slow motion of a death.
/// </summary>
public class SlowAllAudio : MonoBehaviour
{
	public static SlowAllAudio singleton;
	
	void Awake()
	{
		singleton = this;
	}
	
	/// <summary>
	/// Lowers the pitch of all audio to targetPitch over a second of real time.
	/// </summary>
	public IEnumerator SlowAudio(float targetPitch)
	{
		AudioSource[] sources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		float startTime = Time.realtimeSinceStartup;
		float t = 0f;
		while (t < 1f) {
			yield return null;
			t = Time.realtimeSinceStartup - startTime;
			foreach (AudioSource source in sources) {
				if (source) {
					source.pitch = Mathf.Lerp(1f, targetPitch, t);
				}
			}
		}
	}
}
