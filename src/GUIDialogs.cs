/*
 * Each OnGUI pass draws whichever dialogs are active, all in the same centred 300 by 150 box, so
 * two active at once overlap. The Enable methods and the public flags turn dialogs on. The modal
 * and search dialogs close through their own buttons, and the confirm dialog stays up while an
 * action is pending. Singleton finds an existing component or creates one.
 */
using UnityEngine;
using System;

/// <summary>
/// The progress, modal, search and confirmation dialogs, drawn in OnGUI.
/// </summary>
public class GUIDialogs : MonoBehaviour
{
	public bool ShowProgressDialog;
	public bool ShowSearchDialog;
	
	string progressText = string.Empty;
	bool showModalDialog;
	string modalTitle = string.Empty;
	string modalText = string.Empty;
	string searchText = string.Empty;
	string confirmText;
	Action confirmAction;
	
	static GUIDialogs singleton;
	
	public static GUIDialogs Singleton
	{
		get {
			if (singleton == null) {
				singleton = FindObjectOfType(typeof(GUIDialogs)) as GUIDialogs;
				if (singleton == null) {
					singleton = new GameObject("GUIDialogs").AddComponent<GUIDialogs>();
				}
			}
			return singleton;
		}
	}
	
	public void EnableProgressDialog(string text)
	{
		progressText = text;
		ShowProgressDialog = true;
	}
	
	public void EnableModalDialog(string title, string text)
	{
		modalTitle = title;
		modalText = text;
		showModalDialog = true;
	}
	
	/// <summary>
	/// Asks a yes or no question; Yes runs onYes.
	/// </summary>
	public void EnableConfirmDialog(string text, Action onYes)
	{
		confirmText = text;
		confirmAction = onYes;
	}
	
	void OnGUI()
	{
		// At 1024 by 768, the box's corner lands at (362, 309).
		Rect box = new Rect(Screen.width / 2 - 150, Screen.height / 2 - 75, 300, 150);
		Rect text = new Rect(box.x + 10, box.y + 30, 280, 60);
		Rect left = new Rect(box.x + 10, box.y + 110, 135, 30);
		Rect right = new Rect(box.x + 155, box.y + 110, 135, 30);
		
		// Nothing here clears the progress flag, so the progress box stays up until a caller sets
		// ShowProgressDialog to false.
		if (ShowProgressDialog) {
			GUI.Box(box, progressText);
		}
		if (showModalDialog) {
			GUI.Box(box, modalTitle);
			GUI.Label(text, modalText);
			if (GUI.Button(left, "OK")) {
				showModalDialog = false;
			}
		}
		if (ShowSearchDialog) {
			GUI.Box(box, "Search levels");
			searchText = GUI.TextField(text, searchText);
			if (GUI.Button(left, "Search")) {
				LevelSelect.Singleton.DoSearch(searchText);
			}
			if (GUI.Button(right, "Cancel")) {
				ShowSearchDialog = false;
			}
		}
		if (confirmAction != null) {
			GUI.Box(box, confirmText);
			if (GUI.Button(left, "Yes")) {
				// The action is cleared before it runs, so an action that opens a new confirm
				// dialog keeps it.
				Action action = confirmAction;
				confirmAction = null;
				action();
			} else if (GUI.Button(right, "No")) {
				confirmAction = null;
			}
		}
	}
}
