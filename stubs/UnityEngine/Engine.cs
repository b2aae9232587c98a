// Stand-in for Unity's static services: Time, Input, PlayerPrefs, Application, Screen, Debug,
// Resources, GUI and iPhoneKeyboard. The host (Host.cs) advances time and feeds input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	/// <summary>One frame is 1/60 s of real time; scaled time follows timeScale.</summary>
	public static class Time
	{
		public static float time, deltaTime, realtimeSinceStartup;
		public static int frameCount;
		public static float fixedDeltaTime = 0.02f;
		static float scale = 1;
		public static float timeScale { get { return scale; } set { scale = Math.Max(0, value); } }
	}

	public enum KeyCode { None, Space, Return, Escape, R, Delete, Backspace }

	/// <summary>Keys and mouse button 0 as the host sets them: down in one frame, up in the next.</summary>
	public static class Input
	{
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static bool mouseDown, mouseHeld, mouseUp;
		public static Vector3 mousePosition;
		public static string inputString = "";
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
	}

	/// <summary>Typed as Unity's: a key read as another type gives the default. Kept in memory, and
	/// in Host.prefsFile when the host names one.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }

		public static void Save()
		{
			if (Host.prefsFile == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in values)
				lines.Add((kv.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
					+ Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
			File.WriteAllLines(Host.prefsFile, lines);
		}

		internal static void Load()
		{
			values.Clear();
			if (Host.prefsFile == null || !File.Exists(Host.prefsFile)) return;
			foreach (string line in File.ReadAllLines(Host.prefsFile))
			{
				string[] p = line.Split('\t');
				string v = Uri.UnescapeDataString(p[2]);
				values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v) : (object)v;
			}
		}
	}

	public static class Application
	{
		/// <summary>The folder that holds Resources/; set by the host.</summary>
		public static string dataPath = "src";
		public static int loadedLevel;
		public static string loadedLevelName = "";
		public static void LoadLevel(int index) { Host.pendingScene = index; }
		public static void LoadLevel(string name) { Host.pendingScene = Host.sceneNames.IndexOf(name); }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static bool showCursor = true;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	/// <summary>Reads text assets from Application.dataPath + "/Resources/".</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			foreach (string ext in new[] { ".xml", ".txt", "" })
			{
				string file = Path.Combine(Application.dataPath, "Resources", path + ext);
				if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			return null;
		}
	}

	/// <summary>Immediate-mode GUI for OnGUI: keeps the texts drawn this frame; a button answers true
	/// for a label that the host clicked, a text field adds what the host typed.</summary>
	public static class GUI
	{
		internal static List<string> drawing = new List<string>();
		internal static HashSet<string> clicks = new HashSet<string>();
		internal static string typed = "";

		public static void Box(Rect position, string text) { drawing.Add("[box] " + text); }
		public static void Label(Rect position, string text) { drawing.Add(text); }

		public static bool Button(Rect position, string text)
		{
			drawing.Add("[button] " + text);
			return clicks.Remove(text);
		}

		public static string TextField(Rect position, string text)
		{
			text += typed;
			typed = "";
			drawing.Add("[field] " + text);
			return text;
		}
	}

	public static class iPhoneKeyboard
	{
		public static bool hideInput;
	}
}
