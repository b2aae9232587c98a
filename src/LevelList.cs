using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws the level select's shown list in OnGUI, a row under the other, and finds the row under
/// the mouse.
/// </summary>
public class LevelList : MonoBehaviour
{
	public static LevelList instance;
	
	public bool InputEnabled = true;
	public bool Draw = true;
	
	public float left = 40f;
	public float top = 120f;
	public float rowWidth = 360f;
	public float rowHeight = 30f;
	
	void Awake()
	{
		instance = this;
	}
	
	Rect RowRect(int row)
	{
		return new Rect(left, top + row * rowHeight, rowWidth, rowHeight);
	}
	
	void OnGUI()
	{
		if (!Draw) {
			return;
		}
		List<string> rows = LevelSelect.Singleton.rowTexts;
		for (int i = 0; i < rows.Count; i++) {
			GUI.Label(RowRect(i), rows[i]);
		}
	}
	
	/// <returns>
	/// The row under the mouse, or -1.
	/// </returns>
	public int RowUnderMouse()
	{
		if (!InputEnabled) {
			return -1;
		}
		Vector2 guiPoint = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		for (int i = 0; i < LevelSelect.Singleton.rowTexts.Count; i++) {
			if (RowRect(i).Contains(guiPoint)) {
				return i;
			}
		}
		return -1;
	}
}
