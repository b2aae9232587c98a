using UnityEngine;

/// <summary>
/// Switches the level editor scene between editing and test play. Space in edit mode test-plays
/// the level; entering edit mode puts the truck back at its start and gives the buttons back.
/// </summary>
public class LevelEditor : MonoBehaviour
{
	public static LevelEditor singleton;
	
	public delegate void LevelEditorModeChangedHandler(bool editModeEntered);
	public event LevelEditorModeChangedHandler LevelEditorModeChanged;
	
	public Transform truck;
	public bool editMode;
	
	Vector3 truckStartPosition;
	Quaternion truckStartRotation;
	
	void Awake()
	{
		singleton = this;
		truckStartPosition = truck.position;
		truckStartRotation = truck.rotation;
	}
	
	void Start()
	{
		ChangeLevelEditorMode(true);
	}
	
	public void ChangeLevelEditorMode(bool enterEditMode)
	{
		editMode = enterEditMode;
		if (enterEditMode) {
			truck.position = truckStartPosition;
			truck.rotation = truckStartRotation;
			GUIController.sharedInstance.GenericInputEnabled = true;
		}
		Debug.Log(enterEditMode ? "Level editor: editing" : "Level editor: test play");
		if (LevelEditorModeChanged != null) {
			LevelEditorModeChanged(enterEditMode);
		}
	}
	
	void Update()
	{
		if (editMode && Input.GetKeyDown(KeyCode.Space)) {
			ChangeLevelEditorMode(false);
		}
	}
}
