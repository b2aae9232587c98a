using UnityEngine;

/// <summary>
/// A clickable object that passes its action to the scene's MenuController.
/// </summary>
public class Button : MonoBehaviour
{
	public string action;
	public bool buttonEnabled = true;
	
	void OnMouseUpAsButton()
	{
		if (buttonEnabled && GUIController.sharedInstance.InputEnabled) {
			MenuController menuController = FindObjectOfType(typeof(MenuController)) as MenuController;
			menuController.DoButtonAction(action);
		}
	}
}
