using UnityEngine;

/// <summary>
/// Lays ground tiles end to end along world z and keeps building ahead of the camera's right edge.
/// </summary>
public class CreateMesh : MonoBehaviour {
	//prefabs
	public GameObject flagPrefab;
	public GameObject rockPrefab;
	public GameObject tilePrefab;
	
	//random variables
	public Vector2 tileWidthRange;
	public Vector2 tileDepthRange;
	public Vector2 yTopRange;
	public float yBottom = 0f;
	private float lastTileEndHeight;
	private float lastHorizontalPoint;
	
	//numTiles created
	private int numTiles = 0;
	
	//tolerance for camera
	public float camHorizontalTolerance = 0f;
	private Vector3 camRightEdge;
	
	//cameras
	private Camera cam;
	private Transform camT;
	
	void Start() {
		//grab cameras
		cam = Camera.main;
		camT = cam.transform;
		
		//world z position of left edge of viewport
		//minus some tolerance
		lastHorizontalPoint = cam.ViewportToWorldPoint(new Vector3(0, 0, camT.position.x)).z - camHorizontalTolerance;
		
		lastTileEndHeight = Random.Range(yTopRange.x, yTopRange.y);
	}
	
	void AddTile() {
		//build procedural data for building the tile's mesh

		//grab a random width
		float tileWidth = Random.Range(tileWidthRange.x, tileWidthRange.y);
		
		//position of the tile
		Vector3 pos = new Vector3(camT.position.x - tileDepthRange.x, yBottom, lastHorizontalPoint);
		//instantiate tile
		GameObject tile = Instantiate(tilePrefab, pos, Quaternion.identity) as GameObject;
		
		//grab a random height
		float endTileHeight = Random.Range(yTopRange.x, yTopRange.y);
		
		// Reusing the previous end height joins the tiles without a step.
		float startTileHeight = lastTileEndHeight;
		
		//vertices
		Vector3[] vertices = new Vector3[6];
		Vector2[] uv = new Vector2[vertices.Length];
		
		int index = 0;
		
		//triangle indices
		int[] triangles = new int[] { 
									0,3,1, 
									1,3,4,
									1,4,2,
									2,4,5
								};
		
		Vector3 temp = Vector3.zero;
		// Vertices 0, 1, 3 and 4 form the top, which reaches back along -x by tileDepthRange.y -
		// tileDepthRange.x. Vertices 2 and 5 sit at yBottom.
		vertices[index++] = new Vector3(-(tileDepthRange.y - tileDepthRange.x), startTileHeight, 0);
		vertices[index++] = new Vector3(0, startTileHeight, 0);
		vertices[index++] = new Vector3(0, yBottom, 0);
		vertices[index++] = new Vector3(-(tileDepthRange.y - tileDepthRange.x), endTileHeight, tileWidth);
		vertices[index++] = new Vector3(0, endTileHeight, tileWidth);
		vertices[index++] = new Vector3(0, yBottom, tileWidth);
		
		//if all vertices.y equal 0, uv will be blank
		//this is because textures only show on the y and z coordinates
		
		//fill mesh with data
		Mesh mesh     = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		
		for (int i = 0; i < vertices.Length; i++) {
			temp = vertices[i];
			// Dividing by 100 repeats the texture every 100 world units.
			uv[i] = new Vector2(temp.z/100.0f, temp.y/100.0f);
		}

		
		//set mesh's uv
		mesh.uv = uv;
		
		mesh.RecalculateNormals();
		
		//set mesh of tile's mesh filter component
		MeshFilter mf = tile.GetComponent<MeshFilter>();
		mf.mesh = mesh;

		//update the mesh collider
		MeshCollider mc = tile.GetComponent<MeshCollider>();
		mc.sharedMesh = mesh;
		
		//setting variables
		lastHorizontalPoint = pos.z + tileWidth;
		lastTileEndHeight = endTileHeight;
		++numTiles;
		
		//rock creation here
		if (numTiles % (Random.Range(15, 35)) == 0) {
			// The divisor is redrawn for every tile, from 15 to 34, so the gaps between rocks
			// vary. The rock sits mid-tile at the mean of both heights.
			Vector3 rockPos = Vector3.zero;
			rockPos.x = pos.x - (tileDepthRange.y - tileDepthRange.x) + 4.9f;
			rockPos.y = (startTileHeight + endTileHeight) / 2 + yBottom;
			rockPos.z = pos.z + (tileWidth / 2);
			
			SpawnRock(rockPos);
		}

	}
	
	void Update() {
		//find the world space of the camera's edge
		camRightEdge = cam.ViewportToWorldPoint(new Vector3(1, 0, camT.position.x));
		
		// Adds as many tiles as one frame needs, until the end passes the edge plus the tolerance.
		// tileWidthRange must stay above zero or this never ends.
		while (lastHorizontalPoint - camHorizontalTolerance< camRightEdge.z) {
			AddTile();
		}
	}
	
	void SpawnRock(Vector3 pos) {
		print("Rock spawned " + Time.time);
		Instantiate(rockPrefab, pos, rockPrefab.transform.rotation);
	}
}
