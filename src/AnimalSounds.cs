using UnityEngine;

/// <summary>
/// The Snuggle characters' scream and baby scream sounds.
/// </summary>
public class AnimalSounds : MonoBehaviour
{
	public AudioClip[] screamClipsSnuggle;
	public AudioClip[] babyScreamClipsSnuggle;
}
