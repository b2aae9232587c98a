/*
 * Uses PlayerPrefs flags at startup to tell a fresh install from one with earlier saved state,
 * sets priorOwner for the latter, and seeds defaults, including a rating-prompt countdown of 20,
 * for the former.
 */
using UnityEngine;

public class FirstLoad : MonoBehaviour {
	void Awake() {
		if ( PlayerPrefs.GetInt("firstLoadHappened") == 1 ){
			if ( PlayerPrefs.GetInt("ownershipCheckOccurred") == 0 ){
				PlayerPrefs.SetInt("priorOwner", 1);
				PlayerPrefs.SetInt("ownershipCheckOccurred", 1);
			}
			PlayerPrefs.SetInt("firstLoadHappened",1);
		}else if ( PlayerPrefs.GetInt("firstLoadHappened") == 0 ){
			PlayerPrefs.SetInt("ownershipCheckOccurred", 1);
			PlayerPrefs.SetInt("numTimesUntilShowRating", 20);
			PlayerPrefs.SetInt("firstLoadHappened",1);
		}
		iPhoneKeyboard.hideInput = true;
		
		if (PlayerPrefs.GetInt("v15firstLoadHappened") == 0){
			PlayerPrefs.SetInt("firstLoadHappened",1);
		}
	}
}
