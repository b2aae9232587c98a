// Stand-in for the level portal, the game's level-sharing server: a folder of level XML files
// (LEVEL_PORTAL_DIR, default stubs/portal), one "<name>.xml" a level, and their ratings in
// ratings.txt there (name, sum of stars, number of ratings; tab-separated).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class LevelPortal
{
	public static string Folder
	{
		get { return Environment.GetEnvironmentVariable("LEVEL_PORTAL_DIR") ?? "stubs/portal"; }
	}

	static IEnumerable<FileInfo> Files()
	{
		return new DirectoryInfo(Folder).GetFiles("*.xml").OrderBy(f => f.Name, StringComparer.Ordinal);
	}

	static string NameOf(FileInfo file) { return Path.GetFileNameWithoutExtension(file.Name); }

	public static List<string> Newest()
	{
		return Files().OrderByDescending(f => f.LastWriteTimeUtc).Select(NameOf).ToList();
	}

	public static List<string> TopRated()
	{
		Dictionary<string, int[]> ratings = Ratings();
		return Files().Select(NameOf).OrderByDescending(n => ratings.ContainsKey(n) ? ratings[n][0] / (double)ratings[n][1] : 0).ToList();
	}

	public static List<string> Search(string text)
	{
		return Files().Select(NameOf).Where(n => n.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
	}

	/// <returns>The level's XML, or null when the portal has no such level.</returns>
	public static string Download(string name)
	{
		string file = Path.Combine(Folder, name + ".xml");
		return File.Exists(file) ? File.ReadAllText(file) : null;
	}

	public static void Rate(string name, int stars)
	{
		if (stars < 1 || stars > 5 || Download(name) == null) return;
		Dictionary<string, int[]> ratings = Ratings();
		int[] r = ratings.ContainsKey(name) ? ratings[name] : new int[2];
		ratings[name] = new int[] { r[0] + stars, r[1] + 1 };
		File.WriteAllLines(RatingsFile, ratings.Select(kv => kv.Key + "\t" + kv.Value[0] + "\t" + kv.Value[1]));
	}

	static string RatingsFile { get { return Path.Combine(Folder, "ratings.txt"); } }

	static Dictionary<string, int[]> Ratings()
	{
		Dictionary<string, int[]> ratings = new Dictionary<string, int[]>();
		if (File.Exists(RatingsFile))
			foreach (string line in File.ReadAllLines(RatingsFile))
			{
				string[] p = line.Split('\t');
				ratings[p[0]] = new int[] { int.Parse(p[1]), int.Parse(p[2]) };
			}
		return ratings;
	}
}
