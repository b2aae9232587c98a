/*
 * Spawns one decoration under each "front" child of the level's ground tiles. Each is placed at
 * the bounds' centre in x and z, depth units above the lowest y, then parented here and tracked in
 * a list. PlaceItems clears the earlier set first, so calling it again replaces the decorations
 * instead of adding more.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places decoration in the dirt under each ground tile of the level.
/// </summary>
public class DirtDecoSpawner : MonoBehaviour
{
	public GameObject decoPrefab;
	public float depth = 3f;
	
	List<GameObject> items = new List<GameObject>();
	
	public void PlaceItems()
	{
		ClearItems();
		foreach (GameObject tile in GameController.level.groundTiles) {
			foreach (GameObject front in Utilities.GetChildrenWithTagContains(tile.transform, "front")) {
				Bounds bounds = front.renderer.bounds;
				Vector3 pos = new Vector3(bounds.center.x, bounds.min.y + depth, bounds.center.z);
				GameObject item = Instantiate(decoPrefab, pos, Quaternion.identity) as GameObject;
				item.transform.parent = transform;
				items.Add(item);
			}
		}
	}
	
	public void ClearItems()
	{
		foreach (GameObject item in items) {
			Destroy(item);
		}
		items.Clear();
	}
}
