using UnityEngine;

public class WorldUVMesh
{
	/// <summary>
	/// Maps the mesh across slice index of count equal slices of its texture sheet, from its
	/// vertices, so it can be set again.
	/// </summary>
	public static void SetUVRange(Mesh mesh, int index, int count)
	{
		Vector3[] vertices = mesh.vertices;
		Vector3 min = vertices[0];
		Vector3 max = vertices[0];
		foreach (Vector3 v in vertices) {
			min = Vector3.Min(min, v);
			max = Vector3.Max(max, v);
		}
		Vector2[] uv = new Vector2[vertices.Length];
		for (int i = 0; i < vertices.Length; i++) {
			float u = (max.x > min.x) ? (vertices[i].x - min.x) / (max.x - min.x) : 0f;
			float v = (max.y > min.y) ? (vertices[i].y - min.y) / (max.y - min.y) : 0f;
			uv[i] = new Vector2((index + u) / count, v);
		}
		mesh.uv = uv;
	}
}
