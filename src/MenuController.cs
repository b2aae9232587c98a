using UnityEngine;

/// <summary>
/// The scene's receiver of Button actions.
/// </summary>
public class MenuController : MonoBehaviour
{
	public GUIController guiCtrl;
	
	public virtual void DoButtonAction(string action)
	{
		Debug.Log("No action for button: " + action);
	}
}
