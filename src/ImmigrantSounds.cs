using UnityEngine;

/** Add the scream and baby scream sounds to this script.
 */
public class ImmigrantSounds : MonoBehaviour {
	/// <summary>
	/// ImmigrantManager.Start reads both arrays; a null one leaves its scream sequence unbuilt.
	/// </summary>
	public AudioClip[] screamClips;
	public AudioClip[] babyScreamClips;
	
}
