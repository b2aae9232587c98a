// The host side of the engine stand-in (not Unity API): scene loading, the frame loop, the
// lifecycle messages, coroutines, and the input, clicks and messages that the host passes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<string> sceneNames = new List<string>();
		static List<Action> sceneBuilders = new List<Action>();
		static bool loading;
		static float fixedTime;
		internal static int pendingScene = -1;
		public static string prefsFile;
		public static bool strict;
		/// <summary>How many scenes have been loaded.</summary>
		public static int scenesLoaded;
		/// <summary>What OnGUI drew in the last frame.</summary>
		public static List<string> drawn = new List<string>();

		/// <summary>Every pref, for the host to list.</summary>
		public static IDictionary<string, object> Prefs { get { return PlayerPrefs.values; } }

		internal static GameObject[] Live() { return objects.ToArray(); }

		/// <summary>Scenes get their index in the order they are registered.</summary>
		public static void RegisterScene(string name, Action build)
		{
			sceneNames.Add(name);
			sceneBuilders.Add(build);
		}

		/// <summary>Takes an object out of the scene, as a prefab asset that Instantiate copies.</summary>
		public static GameObject Prefab(GameObject root)
		{
			objects.Remove(root);
			foreach (Transform child in root.transform.children) Prefab(child.gameObject);
			return root;
		}

		/// <summary>Forgets every object, pref, key and clock: a fresh start of the game.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Live()) if (go.transform.parent == null) go.DestroyTree();
			coroutines.Clear();
			pendingScene = -1;
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = fixedTime = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Input.down.Clear(); Input.up.Clear();
			Input.mouseDown = Input.mouseHeld = Input.mouseUp = false;
			GUI.clicks.Clear();
			GUI.typed = "";
			drawn.Clear();
			Random.seed = 0;
			Screen.width = 1024;
			Screen.height = 768;
			Screen.showCursor = true;
			PlayerPrefs.Load();
		}

		/// <summary>Unloads all but the objects kept on load, builds the scene, then wakes it.</summary>
		public static void LoadScene(string name) { LoadScene(sceneNames.IndexOf(name)); }

		public static void LoadScene(int index)
		{
			pendingScene = -1;
			scenesLoaded++;
			foreach (GameObject go in Live())
				if (go.transform.parent == null && !go.keptOnLoad && !go.destroyed) go.DestroyTree();
			Application.loadedLevel = index;
			Application.loadedLevelName = sceneNames[index];
			loading = true;
			try { sceneBuilders[index](); } finally { loading = false; }
			foreach (GameObject go in Live()) if (go.transform.parent == null) Wake(go);
			Broadcast("OnLevelWasLoaded", index);
		}

		/// <summary>Calls Awake on the components of an active hierarchy that have not had it.</summary>
		internal static void Wake(GameObject root)
		{
			if (loading || !root.activeInHierarchy) return;
			foreach (Component c in root.components.ToArray())
				if (!c.awoken && !c.destroyed) { c.awoken = true; Send(c, "Awake"); }
			foreach (Transform child in root.transform.children.ToArray()) Wake(child.gameObject);
		}

		static bool Runs(Component c)
		{
			return !c.destroyed && c.awoken && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled);
		}

		static void Broadcast(string method, object arg = null)
		{
			foreach (GameObject go in Live())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && Runs(c)) Send(c, method, arg);
		}

		internal static MethodInfo Method(Type type, string name, int parameters)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters) return m;
			return null;
		}

		/// <summary>Calls a message on a script, with or without its argument; an IEnumerator it
		/// returns runs as a coroutine.</summary>
		internal static void Send(Component c, string method, object arg = null)
		{
			if (!(c is MonoBehaviour)) return;
			MethodInfo m = Method(c.GetType(), method, 1);
			object[] args = m == null ? null : new[] { m.GetParameters()[0].ParameterType == typeof(int) && arg is string ? int.Parse((string)arg) : arg };
			if (m == null) m = Method(c.GetType(), method, 0);
			if (m == null) return;
			object result = null;
			Guard(() => result = m.Invoke(c, args));
			if (result is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
		}

		/// <summary>As in Unity, a script's exception is logged and the frame goes on; with `strict`
		/// (tests) it is thrown.</summary>
		static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException ? e.InnerException : e;
				if (strict) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(inner).Throw();
				Debug.LogError(inner.GetType().Name + ": " + inner.Message);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine, startFrame = Time.frameCount };
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
			bool more = false;
			Guard(() => more = co.routine.MoveNext());
			if (!more) { co.done = true; return; }
			WaitForSeconds wait = co.routine.Current as WaitForSeconds;
			if (wait != null) co.waitUntil = Time.time + wait.seconds;
		}

		static void StepCoroutines()
		{
			// the newest first, so that one waiting on a coroutine that ends now goes on in this frame
			Coroutine[] all = coroutines.ToArray();
			Array.Reverse(all);
			foreach (Coroutine co in all)
			{
				// one started in this frame goes on in the next, as `yield return null` means
				if (co.done || co.startFrame == Time.frameCount) continue;
				object current = co.routine.Current;
				if (current is WaitForSeconds && Time.time < co.waitUntil) continue;
				if (current is Coroutine && !((Coroutine)current).done) continue;
				Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		/// <summary>One frame: Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI, then a
		/// pending scene load.</summary>
		public static void Frame()
		{
			Time.frameCount++;
			Time.realtimeSinceStartup += 1f / 60f;
			Time.deltaTime = Time.timeScale / 60f;
			Time.time += Time.deltaTime;
			foreach (GameObject go in Live())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && !c.started && Runs(c)) { c.started = true; Send(c, "Start"); }
			if (Time.fixedDeltaTime <= 0) fixedTime = Time.time;
			while (Time.fixedDeltaTime > 0 && fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				fixedTime += Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
			}
			Broadcast("Update");
			StepCoroutines();
			Broadcast("LateUpdate");
			GUI.drawing = new List<string>();
			Broadcast("OnGUI");
			drawn = GUI.drawing;
			GUI.clicks.Clear();
			GUI.typed = Input.inputString = "";
			Input.up = new HashSet<KeyCode>(Input.down);
			Input.down.Clear();
			Input.mouseDown = Input.mouseUp = false;
			if (pendingScene >= 0) LoadScene(pendingScene);
		}

		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
		public static void Seconds(float seconds) { Frames((int)Math.Round(seconds * 60)); }

		public static void PressKey(KeyCode key) { Input.down.Add(key); }

		public static void MoveMouse(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }

		public static void MouseButton(bool pressed)
		{
			if (pressed) Input.mouseDown = true; else Input.mouseUp = true;
			Input.mouseHeld = pressed;
		}

		public static void Type(string text) { GUI.typed += text; Input.inputString += text; }
		public static void ClickGui(string label) { GUI.clicks.Add(label); }

		/// <summary>A mouse click on the object: OnMouseUpAsButton, unless its collider is a trigger.</summary>
		public static void Click(GameObject go)
		{
			if (go.collider != null && go.collider.isTrigger) { Debug.Log(go.name + " does not take clicks now"); return; }
			go.SendMessage("OnMouseUpAsButton", null);
		}

		/// <summary>Both objects get OnTriggerEnter (or OnTriggerExit) with the other's collider.</summary>
		public static void Touch(GameObject a, GameObject b, bool enter)
		{
			a.SendMessage(enter ? "OnTriggerEnter" : "OnTriggerExit", b.collider);
			b.SendMessage(enter ? "OnTriggerEnter" : "OnTriggerExit", a.collider);
		}
	}
}
