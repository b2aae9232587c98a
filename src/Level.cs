using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a level's ground: one tile a ground piece, along z, each with a "front" child that holds
/// its face's mesh. The scene's flag goes to the end of the ground.
/// </summary>
public class Level
{
	public List<GameObject> groundTiles = new List<GameObject>();
	
	public Level(LevelObject levelObject)
	{
		GameObject ground = new GameObject("Ground");
		for (int i = 0; i < levelObject.groundPieces.Count; i++) {
			LevelObject.GroundPiece piece = levelObject.groundPieces[i];
			GameObject tile = new GameObject("GroundTile" + i);
			tile.transform.parent = ground.transform;
			tile.transform.localPosition = new Vector3(0, 0, piece.z);
			
			GameObject front = new GameObject("front");
			front.tag = "front";
			front.transform.parent = tile.transform;
			front.transform.localPosition = Vector3.zero;
			Mesh mesh = new Mesh();
			mesh.vertices = new Vector3[] {
				new Vector3(0, piece.bottom, 0),
				new Vector3(0, piece.start, 0),
				new Vector3(0, piece.end, piece.width),
				new Vector3(0, piece.bottom, piece.width)
			};
			mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
			front.AddComponent<MeshFilter>().mesh = mesh;
			front.AddComponent<Renderer>();
			groundTiles.Add(tile);
		}
		LevelObject.GroundPiece last = levelObject.groundPieces[levelObject.groundPieces.Count - 1];
		GameObject flag = GameObject.Find("Flag");
		if (flag != null) {
			flag.transform.position = new Vector3(flag.transform.position.x, last.end, last.z + last.width);
		}
	}
}
