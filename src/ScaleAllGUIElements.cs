using UnityEngine;
using System.Collections;

/// <summary>
/// Scales every active GUITexture's pixelInset once, by the ratio of the screen to
/// defaultResolution.
/// </summary>
public class ScaleAllGUIElements : MonoBehaviour {
	//default resolution that this script assumes the GUI has been developed for
	public Vector2 defaultResolution;
	
	//waits for a specified amount of time before running the script - this allows a splash
	//screen to be shown while the GUI scales into position, preventing any nasty visual jumping
	public bool waitBeforeScale = false;
	public float waitTime;
	
	//create any GUITextures which are going to be scaled up or down, but which aren't actually going
	//to be placed on screen within the game, and set them as deacitve by default - these wil then be
	//scaled with the other GUITextures after the wait time
	public GameObject[] itemsToActivate;
	
	//calculates and scales the GUI elements
	void Awake () {
		if(waitBeforeScale) StartCoroutine(WaitAndScale());
		else ScaleGUIElements();
	}
	
	//waits for specified amount of time before scaling the GUI elements to facilitate using
	//a waiting splash screen while the GUI scales
	IEnumerator WaitAndScale()
	{	     
    	//show the splash screen for the requested amount of time
    	yield return new WaitForSeconds(waitTime);
    	
    	//activate items that usually aren't active - so that this script will affect them
    	EnableCertainDeactivatedObjects (true);
    	
    	// FindObjectsOfType skips inactive objects, so itemsToActivate are switched on for the
    	// scaling and off again after it.
    	ScaleGUIElements();
    	
    	//deactivate certain items to save resources
    	EnableCertainDeactivatedObjects (false);
	}
	
	//toggle off all certain objects
	void EnableCertainDeactivatedObjects(bool enable)
	{
		// Every entry must be set, since a null one throws here.
		foreach (GameObject item in itemsToActivate)
		{
			item.SetActiveRecursively(enable);
		}
	}
	
	void ScaleGUIElements(){
		//calculate ratios
		Vector2 actualResolution = new Vector2(Screen.width, Screen.height);
		
		//only scale GUITextures if the target resolution is different to the default resoluton
		//for this script
		if(Mathf.Approximately(actualResolution.x, defaultResolution.x)
						&& Mathf.Approximately(actualResolution.y, defaultResolution.y))
		{
			Debug.Log("Current resolution matches default resolution. No need to scale GUITextures.");
			return;
		}

		Debug.Log("Default res: " + defaultResolution.ToString()
										+ " Current res: " + actualResolution.ToString()
										+ " - Scaling GUITextures.");
		
		// Both axes of defaultResolution must be non-zero. With 1024x768 as the default and
		// 2048x1536 on screen, both ratios are 2, so a 100-wide inset at x 10 becomes 200 wide at
		// x 20.
		Vector2 rw = new Vector2(actualResolution.x/defaultResolution.x, actualResolution.y/defaultResolution.y);
		//grab array of all GUITextures - use FindObjectsOfType so we don't have to update this
		//array every time we deactivate a GUITexture
		GUITexture[] textures = FindObjectsOfType(typeof(GUITexture)) as GUITexture[];
		
		//loop through all textures
		foreach(GUITexture texture in textures) {
			
			//scale pixel inset coordinates to new resolution
			Rect pr = texture.pixelInset;
			// Width and x follow the horizontal ratio, and height and y the vertical one, so a
			// different aspect ratio stretches the textures.
			pr.width *= rw.x;
			pr.height *= rw.y;
			pr.x *= rw.x;
			pr.y *= rw.y;
			
			//write new pixelInset coordinates back
			texture.pixelInset = pr;	
		}
	}
}
