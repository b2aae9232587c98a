using UnityEngine;

/// <summary>
/// Dresses the level for its type: the ground's material and the sky's colour.
/// </summary>
public class LevelThemeManager : MonoBehaviour
{
	/// <summary>
	/// Desert, underground and forest, in the order of LevelObject.LevelTypes.
	/// </summary>
	public Material[] groundMaterials;
	public Color[] skyColors;
	public Renderer sky;
	
	public void ApplyLevelTheme()
	{
		int theme = (int)GameController.levelObj.LevelType;
		foreach (GameObject tile in GameController.level.groundTiles) {
			foreach (GameObject front in Utilities.GetChildrenWithTagContains(tile.transform, "front")) {
				front.renderer.sharedMaterial = groundMaterials[theme];
			}
		}
		sky.material.color = skyColors[theme];
	}
}
