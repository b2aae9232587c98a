using UnityEngine;

/// <summary>
/// Holds the scene's screens as children, and whether buttons take input.
/// </summary>
public class GUIController : MonoBehaviour
{
	public static GUIController sharedInstance;
	
	public bool GenericInputEnabled = true;
	public bool LevelSelectInputEnabled = true;
	
	public bool InputEnabled
	{
		get { return GenericInputEnabled && LevelSelectInputEnabled; }
	}
	
	protected virtual void Awake()
	{
		sharedInstance = this;
	}
	
	/// <summary>
	/// Shows the child screen of that name and hides the others.
	/// </summary>
	public void GoToScreen(string screenName)
	{
		foreach (Transform screen in transform) {
			screen.gameObject.SetActiveRecursively(screen.name == screenName);
		}
	}
}
