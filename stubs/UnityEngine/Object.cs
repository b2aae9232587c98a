// Stand-in for Unity's object model (Object, GameObject, Component, Transform, MonoBehaviour):
// objects, components, the transform hierarchy, destroy-is-null, Instantiate and coroutines.
// The frame loop that drives them is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>
		/// Takes effect at once. The object reads as null, a component leaves its object's list,
		/// OnDestroy is sent right away and a GameObject leaves the host's list. Unity instead
		/// defers the destruction to the end of the current frame.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (IsNull(o)) return;
			if (o is GameObject) { ((GameObject)o).DestroyTree(); return; }
			Component c = o as Component;
			o.destroyed = true;
			if (c != null) { c.gameObject.components.Remove(c); if (c.awoken) Host.Send(c, "OnDestroy"); }
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o is Component ? ((Component)o).gameObject : (GameObject)o;
			go.transform.root.gameObject.keptOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Array all = FindObjectsOfType(type);
			return all.Length > 0 ? (Object)all.GetValue(0) : null;
		}

		/// <summary>An array of the asked element type, so that `as GUITexture[]` works.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Host.Live())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c)) found.Add(c);
			Array typed = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
			return (Object[])typed;
		}

		public static Object Instantiate(Object original)
		{
			Component c = original as Component;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = ((GameObject)(c != null ? c.gameObject : original)).CloneTree(null, map);
			clone.name += "(Clone)";
			foreach (Object o in map.Values) Remap(o, map);
			Host.Wake(clone);
			return c != null ? map[c] : clone;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Instantiate(original);
			Transform t = clone is Component ? ((Component)clone).transform : ((GameObject)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		// Points a clone's references to objects of the original at the clone's own.
		static void Remap(Object o, Dictionary<Object, Object> map)
		{
			for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(o);
					Object target;
					if (v is Object && typeof(Object).IsAssignableFrom(f.FieldType) && map.TryGetValue((Object)v, out target))
						f.SetValue(o, target);
					else if (v is Object[])
					{
						Array copy = (Array)((Array)v).Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object && map.TryGetValue((Object)copy.GetValue(i), out target)) copy.SetValue(target, i);
						f.SetValue(o, copy);
					}
				}
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		bool activeSelf = true;
		public Transform transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Host.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public bool active
		{
			get { return activeSelf; }
			set { activeSelf = value; if (value) Host.Wake(this); }
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActiveRecursively(bool state)
		{
			activeSelf = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
			if (state) Host.Wake(this);
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			Host.Wake(this);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray(); }
		public T GetComponentInChildren<T>() where T : Component { T[] all = GetComponentsInChildren<T>(); return all.Length > 0 ? all[0] : null; }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found) where T : Component
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components) if (c is T) found.Add((T)c);
			foreach (Transform child in transform.children) child.gameObject.Collect(found);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		/// <summary>By name, or by path: "/Root/Child" from a root, "Parent/Child" anywhere.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.Live())
				if (go.activeInHierarchy && (go.name == name || go.transform.Path == name || (name.Contains("/") && go.transform.Path.EndsWith("/" + name))))
					return go;
			return null;
		}

		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray()) Host.Send(c, methodName, value);
		}

		internal void DestroyTree()
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
			destroyed = true;
			foreach (Component c in components.ToArray()) Destroy(c);
			if (transform.parent != null) transform.parent.children.Remove(transform);
			Host.objects.Remove(this);
		}

		internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = (GameObject)MemberwiseClone();
			map[this] = go;
			go.components = new List<Component>();
			go.keptOnLoad = false;
			Host.objects.Add(go);
			foreach (Component c in components)
			{
				Component copy = c.CloneFor(go);
				map[c] = copy;
				if (copy is Transform) go.transform = (Transform)copy;
			}
			go.transform.children = new List<Transform>();
			go.transform.parent = parent;
			if (parent != null) parent.children.Add(go.transform);
			foreach (Transform child in transform.children) child.gameObject.CloneTree(go.transform, map);
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, started;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Animation animation { get { return gameObject.animation; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

		internal virtual Component CloneFor(GameObject go)
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = go;
			c.awoken = c.started = false;
			go.components.Add(c);
			return c;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: changing it calls no OnEnable or OnDisable, unlike Unity, where setting
		/// enabled sends them.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Host.Method(GetType(), methodName, 0).Invoke(this, null));
		}

		public void StopAllCoroutines() { Host.coroutines.RemoveAll(c => c.owner == this); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting it keeps the world position and rotation, as Unity does.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			// Only position and rotation are carried over and localScale is left as it was, unlike
			// Unity, which also adjusts the local scale to keep the world scale under a scaled
			// parent.
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		internal string Path { get { return (parentTransform == null ? "" : parentTransform.Path) + "/" + name; } }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 q = Quaternion.Inverse(localRotation) * (local - localPosition);
			return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal float waitUntil;
		internal int startFrame;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public class HideInInspector : Attribute { }
}
