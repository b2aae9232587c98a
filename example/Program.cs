// The host's part: builds the scenes, loads the first, and reads host events from standard input,
// one a line (see README.md). Each input event is followed by a frame (a key by two: down, then up),
// and a scene that an event loads by one more.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// Arguments are read in pairs, so a trailing flag with no value is skipped by the i + 1 <
		// Length test. For example, "--prefs p.txt --data dir" sets both values, while a lone
		// "--prefs" at the end sets nothing.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--prefs") Host.prefsFile = args[i + 1];
			if (args[i] == "--data") Application.dataPath = args[i + 1];
		}
		// Registration comes first so that LoadScene(0) has a scene to load. The first frame then
		// starts that scene before any input is read.
		Scenes.Register();
		Host.Reset();
		Host.LoadScene(0);
		Host.Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are dropped before the echo, so they get no
			// output and no frame.
			if (line == "" || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			// The count taken before the event shows whether the event loaded a scene. When it
			// did, the extra frame below runs.
			int scenes = Host.scenesLoaded;
			Run(line.Split(' '));
			// a scene loaded by the event starts before the next event
			if (Host.scenesLoaded != scenes) Host.Frame();
			// Prefs are saved after every event, including events that only print.
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// The invariant culture makes "1.5" parse the same way whatever the machine's locale is.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>
	/// On a miss it prints a message and returns null, and each caller then skips its event.
	/// </summary>
	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) Console.WriteLine("No active object: " + name);
		return go;
	}

	/// <summary>
	/// Joins the words from index from onward, which puts back names that contain spaces. For
	/// example, "click Play Button" gives "Play Button".
	/// </summary>
	static string Rest(string[] w, int from) { return string.Join(" ", w.Skip(from)); }

	/// <summary>
	/// Cases that return get no frame, while cases that break fall through to the single Host.Frame
	/// at the end.
	/// </summary>
	static void Run(string[] w)
	{
		GameObject go;
		switch (w[0])
		{
			case "scene": Host.LoadScene(Rest(w, 1)); return;
			case "frames": Host.Frames(int.Parse(w[1])); return;
			case "seconds": Host.Seconds(F(w[1])); return;
			// The key is held during the frame run here, and the frame at the end of Run is the
			// second frame of the down-then-up pair.
			case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Host.Frame(); break;
			case "click": if ((go = Find(Rest(w, 1))) != null) Host.Click(go); break;
			case "mouse":
				Host.MoveMouse(F(w[1]), F(w[2]));
				// An optional fourth word sets the mouse button: "down" presses it and any other
				// word releases it.
				if (w.Length > 3) Host.MouseButton(w[3] == "down");
				break;
			case "type": Host.Type(Rest(w, 1)); break;
			case "gui": Host.ClickGui(Rest(w, 1)); break;
			// The message argument is everything from the fourth word onward, or null when the
			// line has only three words.
			case "send": if ((go = Find(w[1])) != null) go.SendMessage(w[2], w.Length > 3 ? Rest(w, 3) : null); break;
			case "touch":
			case "leave":
				// Both names are looked up before either is tested, so each missing one prints its
				// own message. The first word picks touch (true) or leave (false).
				GameObject other = Find(w[2]);
				if ((go = Find(w[1])) != null && other != null) Host.Touch(go, other, w[0] == "touch");
				break;
			case "move": if ((go = Find(w[1])) != null) go.transform.position = new Vector3(F(w[2]), F(w[3]), F(w[4])); break;
			case "add":
				// The type is resolved by full name in the assembly that holds GameController.
				// Passing true makes GetType throw when the name is not found.
				if ((go = Find(w[1])) != null) go.AddComponent(typeof(GameController).Assembly.GetType(w[2], true));
				break;
			case "pref":
				int number;
				// A value that parses as an int is stored with SetInt. Otherwise the rest of the
				// line, spaces included, is stored as a string.
				if (int.TryParse(w[2], out number)) PlayerPrefs.SetInt(w[1], number); else PlayerPrefs.SetString(w[1], Rest(w, 2));
				return;
			case "prefs":
				// Ordinal ordering gives the same listing on every machine, whatever its culture.
				foreach (var kv in Host.Prefs.OrderBy(kv => kv.Key, StringComparer.Ordinal)) Console.WriteLine(kv.Key + " = " + kv.Value);
				return;
			case "resolution": Screen.width = int.Parse(w[1]); Screen.height = int.Parse(w[2]); return;
			case "show": Show(Rest(w, 1)); return;
			case "screen": foreach (string text in Host.drawn) Console.WriteLine(text); return;
			default: Console.WriteLine("Unknown event: " + w[0]); return;
		}
		Host.Frame();
	}

	/// <summary>Prints the public fields of each active object of that name or path, and the
	/// properties that the game's own scripts declare.</summary>
	static void Show(string name)
	{
		// An object matches if its name equals the argument or if it is the object that
		// GameObject.Find resolves. The second test lets a path such as "GUI/mainmenu" work as
		// well.
		GameObject[] all = UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Select(t => t.gameObject)
			.Where(go => go.name == name || GameObject.Find(name) == go).ToArray();
		if (all.Length == 0) Console.WriteLine("No active object: " + name);
		foreach (GameObject go in all)
		{
			Console.WriteLine(go.name + " at " + go.transform.position);
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is Transform) continue;
				// Public fields are kept from any declaring type. Properties are kept only from
				// types outside Unity's own assembly and only when they take no index. Members
				// declared directly on Component are dropped.
				var values = c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
					.Where(m => m.DeclaringType != typeof(Component))
					.Where(m => m is FieldInfo || (m is PropertyInfo && m.DeclaringType.Assembly != typeof(Component).Assembly && ((PropertyInfo)m).GetIndexParameters().Length == 0))
					.Select(m => m.Name + " = " + Text(m is FieldInfo ? ((FieldInfo)m).GetValue(c) : ((PropertyInfo)m).GetValue(c)));
				Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", values));
			}
		}
	}

	/// <summary>
	/// Strings and Unity objects print through ToString, and null prints "null". Other enumerables
	/// print in brackets, with each element formatted recursively; for example, an int array {1, 2}
	/// prints "[1, 2]".
	/// </summary>
	static string Text(object value)
	{
		if (value is string || value is UnityEngine.Object || !(value is IEnumerable)) return value == null ? "null" : value.ToString();
		return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Text)) + "]";
	}
}
