/*
 * Fits a BoxCollider to every "front" child of GameController.level's ground tiles, so the level
 * must exist first. The renderer's world bounds centre is converted to the child's local space,
 * while the size is used as it is.
 */
using UnityEngine;

/// <summary>
/// Gives each ground tile's face a box collider around it.
/// </summary>
public class BoxColliderCreator : MonoBehaviour
{
	public static BoxColliderCreator singleton;
	
	void Awake()
	{
		singleton = this;
	}
	
	public void GenerateColliders()
	{
		foreach (GameObject tile in GameController.level.groundTiles) {
			foreach (GameObject front in Utilities.GetChildrenWithTagContains(tile.transform, "front")) {
				Bounds bounds = front.renderer.bounds;
				BoxCollider box = front.GetComponent<BoxCollider>();
				if (box == null) {
					box = front.AddComponent<BoxCollider>();
				}
				box.center = front.transform.InverseTransformPoint(bounds.center);
				box.size = bounds.size;
			}
		}
	}
}
