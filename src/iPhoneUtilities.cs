/*
 * Shows native iOS alerts one at a time and acts on the button the player picks. ShowAlertOfType
 * records the alert type and sets alertBeingShown before the native call. AlertViewCanceled and
 * DidDismissWithButtonIndex receive the result as a string and clear that flag, and the stored
 * type decides what each button index means. A found-or-created singleton, kept across scene
 * loads, holds this state.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class iPhoneUtilities : MonoBehaviour
{
    [DllImport ("__Internal")] private static extern void ext_ShowAlert(int type);
    [DllImport ("__Internal")] private static extern void ext_LaunchGameCenter();
        
	public bool alertBeingShown;
	public int alertType;
	
	public enum AlertType { ReportWarningAsked, InAppAdAsked, GameCenter, RestoreTransAsked, GameCenterSignInError }
	
	/// <summary>
	/// Off iOS nothing happens and the flag stays false; while an alert is showing, new requests
	/// are dropped rather than queued.
	/// </summary>
	public void ShowAlertOfType(int type)
	{
		if(alertBeingShown)
		{
			Debug.Log("An alert is already in progress.");
		}
		else if(Utilities.IsiOS == true)
		{
			alertBeingShown = true;
			alertType = type;
			ext_ShowAlert(type);			
		}
	}
	
	private static iPhoneUtilities singleton;
	
	public static iPhoneUtilities Singleton
	{
		get
		{
			if (singleton == null)
			{
				// An instance already in the scene is reused; a new GameObject is only created
				// when none exists.
				singleton = FindObjectOfType(typeof(iPhoneUtilities)) as iPhoneUtilities;

				if(singleton == null)
				{
					GameObject obj = new GameObject("iPhoneUtilities");
					singleton = obj.AddComponent<iPhoneUtilities>();				
					return singleton;
				}
				else
				{
					return singleton;
				}
			}
			else
			{
				return singleton;
			}
		}
	}
	
	/// <summary>
	/// The first instance survives scene loads and later duplicates destroy themselves, so one
	/// object tracks alertBeingShown.
	/// </summary>
	void Awake()
    {
        if(singleton == null)
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            if(this != singleton)
            {
                Destroy(gameObject);
				return;
            }
        }
    }

	public void AlertViewCanceled(string message)
	{
		alertBeingShown = false;
	}
	
	public void DidDismissWithButtonIndex(string message)
	{	
		// A non-numeric message makes int.Parse throw before the flag is reset below.
		int index = int.Parse(message);
				
		if(alertType == (int)AlertType.ReportWarningAsked)
		{			
			if(index == 1 && MainMenu.singleton)
			{
				MainMenu.singleton.ResetGame();
			}
		}
		else if(alertType == (int)AlertType.InAppAdAsked)
		{
			// Button 1 opens the store page matching the device, and other platforms open nothing.
			if(index == 1)
			{
				//Download the game.
			    if(Utilities.platform == Platform.iPad)
				{
					Application.OpenURL("http://itunes.apple.com/us/app/snuggle-truck-hd/id431779598?mt=8&uo=4");
				}
				else if(Utilities.platform == Platform.iPhone || Utilities.platform == Platform.iPhoneRetina)
				{
					Application.OpenURL("http://itunes.apple.com/us/app/snuggle-truck/id431637920?mt=8&uo=4");
				}
			}
			else if(index == 2)
			{
				//Keep playing
				//Hide ad for a while.
              	PlayerPrefs.SetInt("numTimesUntilShowRating", 20);
			}
			else if(index == 0)
			{
				//No thanks.
				//Hide ad FOREVER.
				PlayerPrefs.SetInt("numTimesUntilShowRating", int.MaxValue);
			}
			else
			{
				Debug.Log("Unknown index: " + index + " for alert type: " + alertType);
			}			
		}
		else if(alertType == (int)AlertType.GameCenter)
		{
			if(index == 1)
			{
				ext_LaunchGameCenter();
			}
		}
		else if(alertType == (int)AlertType.RestoreTransAsked)
		{
			if(index == 1)
			{
				StoreKitManager.Singleton.TryRestoreTransactions();
			}
		}
		// This runs for every alert type, including unmatched ones, so the next ShowAlertOfType
		// call is accepted.
		alertBeingShown = false;
	}
}
