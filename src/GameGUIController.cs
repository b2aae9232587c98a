/*
 * Adds a pause menu and a death menu to GUIController. Awake hides both after the base sets
 * sharedInstance, and each is shown by activating it recursively.
 */
using UnityEngine;

public class GameGUIController : GUIController
{
	public static GameGUIController singleton;
	
	public GameObject pauseMenu;
	public GameObject deathMenu;
	
	protected override void Awake()
	{
		base.Awake();
		singleton = this;
		ShowPauseMenu(false);
		ShowDeathMenu(false);
	}
	
	public void ShowPauseMenu(bool show)
	{
		pauseMenu.SetActiveRecursively(show);
	}
	
	public void ShowDeathMenu(bool show)
	{
		deathMenu.SetActiveRecursively(show);
	}
}
