// Stand-in for Unity's built-in components and assets. Nothing is drawn, played or simulated:
// they keep the state that the scripts set and read (bounds come from the mesh and the transform).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public Texture(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material(string name) { this.name = name; }
		public bool HasProperty(string property) { return property == "_Color"; }
		internal Material Copy() { Material m = (Material)MemberwiseClone(); m.name += " (Instance)"; return m; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		// Normals are only for drawing, which this stand-in does not do.
		public void RecalculateNormals() { }
		internal Mesh Copy() { return (Mesh)MemberwiseClone(); }
	}

	/// <summary>`mesh` gives this filter its own copy of a shared mesh, as Unity does.</summary>
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		object meshOwner;

		public Mesh mesh
		{
			get
			{
				if (meshOwner != (object)this && sharedMesh != null) { sharedMesh = sharedMesh.Copy(); meshOwner = this; }
				return sharedMesh;
			}
			set { sharedMesh = value; meshOwner = this; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		object materialOwner;

		public Material material
		{
			get
			{
				if (materialOwner != (object)this) { sharedMaterial = sharedMaterial == null ? new Material("Default") : sharedMaterial.Copy(); materialOwner = this; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; materialOwner = this; }
		}

		/// <summary>The world box around the MeshFilter's vertices, or a point at the position.</summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				if (mf == null || mf.sharedMesh == null || mf.sharedMesh.vertices.Length == 0)
					return new Bounds(transform.position, transform.position);
				Vector3 min = transform.TransformPoint(mf.sharedMesh.vertices[0]), max = min;
				foreach (Vector3 v in mf.sharedMesh.vertices)
				{
					Vector3 p = transform.TransformPoint(v);
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
				return new Bounds(min, max);
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	/// <summary>No simulation: forces only change the velocity that the host may read.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }
	}

	public class HingeJoint : Component
	{
		public Vector3 anchor;
		public Vector3 axis = Vector3.right;
	}

	/// <summary>A perspective camera. `main` is the first enabled camera tagged "MainCamera".</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public int cullingMask = -1;
		float aspectSet;

		public float aspect
		{
			get { return aspectSet > 0 ? aspectSet : Screen.width / (float)Screen.height; }
			set { aspectSet = value; }
		}

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}

		/// <summary>x and y from 0 to 1 across the view; z is the distance in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 viewport)
		{
			float height = 2f * viewport.z * (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0);
			Quaternion r = transform.rotation;
			return transform.position + r * Vector3.forward * viewport.z
				+ r * Vector3.right * ((viewport.x - 0.5f) * height * aspect)
				+ r * Vector3.up * ((viewport.y - 0.5f) * height);
		}
	}

	/// <summary>Keeps which clip was played last; nothing is animated.</summary>
	public class Animation : Behaviour
	{
		public string clip = "default";
		public string lastPlayed;
		public bool Play() { return Play(clip); }
		public bool Play(string animation) { lastPlayed = animation; return true; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>Keeps what would be heard: the clip, whether it plays, and the one-shots played.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool isPlaying;
		public List<string> oneShots = new List<string>();
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(clip == null ? "(none)" : clip.name); }
		internal override Component CloneFor(GameObject go) { AudioSource a = (AudioSource)base.CloneFor(go); a.oneShots = new List<string>(); return a; }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class GUITexture : Behaviour
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		public Texture texture;
	}

	public class TextAsset : Object
	{
		public string text;
	}
}
