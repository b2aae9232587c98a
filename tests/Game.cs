// Test helper: a fresh start of the game for each test, as a new launch would have it, with the
// example's scenes, and the clicks and frames that a player gives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
	static bool registered;
	public static readonly string Root = FindRoot();

	static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "src", "Game.csproj"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	// the game's statics as a new process has them
	static readonly Dictionary<FieldInfo, object> initialStatics = typeof(GameController).Assembly.GetTypes()
		.Where(t => !t.IsGenericTypeDefinition)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.ToDictionary(f => f, f => f.GetValue(null));

	/// <summary>Puts every static of the game back as a new process has it, clears the engine and
	/// prefs, and gives the portal a fresh copy of its levels.</summary>
	public static void Fresh()
	{
		foreach (KeyValuePair<FieldInfo, object> field in initialStatics) field.Key.SetValue(null, field.Value);
		if (!registered) Scenes.Register();
		registered = true;
		Host.prefsFile = null;
		Host.strict = true;
		Host.Reset();
		Application.dataPath = Path.Combine(Root, "src");
		string portal = Path.Combine(Path.GetTempPath(), "portal-" + Guid.NewGuid());
		Directory.CreateDirectory(portal);
		foreach (string file in Directory.GetFiles(Path.Combine(Root, "stubs", "portal"), "*.xml"))
			File.Copy(file, Path.Combine(portal, Path.GetFileName(file)));
		Environment.SetEnvironmentVariable("LEVEL_PORTAL_DIR", portal);
	}

	/// <summary>A fresh start in a scene, after its first frames.</summary>
	public static void Start(string scene, string platform = null)
	{
		Fresh();
		if (platform != null) PlayerPrefs.SetString(PrefKeys.editorPlatformOverride, platform);
		Host.LoadScene(scene);
		Host.Frames(2);
	}

	public static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active object " + name);
		return go;
	}

	public static T Find<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

	public static void Click(string name, int frames = 1)
	{
		Host.Click(Find(name));
		Host.Frames(frames);
	}

	public static void Key(KeyCode key)
	{
		Host.PressKey(key);
		Host.Frames(2);
	}

	public static void Gui(string label)
	{
		Host.ClickGui(label);
		Host.Frame();
	}

	/// <summary>The truck reaches the flag.</summary>
	public static void FinishAtTheFlag()
	{
		Host.Touch(Find("Flag"), Find("Truck"), true);
		Host.Frame();
	}

	/// <summary>What the game prints while it does something.</summary>
	public static string Log(Action action)
	{
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true }); }
		return log.ToString();
	}

	public static string Text(string name) { return Find<TextMesh>(name).text; }
}
