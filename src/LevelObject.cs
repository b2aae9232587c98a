using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;
using System.Xml;

/// <summary>
/// A level as its XML holds it: name, type, leaderboard, medal times and ground pieces. A portal
/// listing has only its name until PrimaryController.LoadLevelData downloads the rest.
/// </summary>
public class LevelObject
{
	public enum LevelTypes { desert, underground, forest }
	
	public class GroundPiece
	{
		public float z, width, start, end, bottom;
	}
	
	public string Name;
	public LevelTypes LevelType;
	public string LeaderboardName = string.Empty;
	/// <summary>
	/// Bronze, silver and gold times in milliseconds.
	/// </summary>
	public int[] medalTimes = new int[3];
	public List<GroundPiece> groundPieces;
	public int lastMedalAchieved;
	/// <summary>
	/// The pref that holds a custom or saved level; empty for game and portal levels.
	/// </summary>
	public string prefKey = string.Empty;
	
	public LevelObject(string name)
	{
		Name = name;
	}
	
	public void ReadXml(string xml)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml);
		XmlElement root = doc.DocumentElement;
		Name = root.GetAttribute("name");
		LevelType = (LevelTypes)System.Enum.Parse(typeof(LevelTypes), root.GetAttribute("type"));
		LeaderboardName = root.GetAttribute("leaderboard");
		string[] medals = { "bronze", "silver", "gold" };
		for (int i = 0; i < 3; i++) {
			medalTimes[i] = int.Parse(root.GetAttribute(medals[i]));
		}
		groundPieces = new List<GroundPiece>();
		foreach (XmlElement e in root.GetElementsByTagName("piece")) {
			GroundPiece piece = new GroundPiece();
			piece.z = Number(e, "z");
			piece.width = Number(e, "width");
			piece.start = Number(e, "start");
			piece.end = Number(e, "end");
			piece.bottom = Number(e, "bottom");
			groundPieces.Add(piece);
		}
		RefreshLastMedalAchieved();
	}
	
	static float Number(XmlElement e, string attribute)
	{
		return float.Parse(e.GetAttribute(attribute), CultureInfo.InvariantCulture);
	}
	
	public string ToXml()
	{
		StringBuilder xml = new StringBuilder();
		xml.AppendFormat(CultureInfo.InvariantCulture, "<level name=\"{0}\" type=\"{1}\" leaderboard=\"{2}\" bronze=\"{3}\" silver=\"{4}\" gold=\"{5}\">\n",
			SecurityElement.Escape(Name), LevelType, SecurityElement.Escape(LeaderboardName), medalTimes[0], medalTimes[1], medalTimes[2]);
		foreach (GroundPiece p in groundPieces) {
			xml.AppendFormat(CultureInfo.InvariantCulture, "\t<piece z=\"{0}\" width=\"{1}\" start=\"{2}\" end=\"{3}\" bottom=\"{4}\" />\n", p.z, p.width, p.start, p.end, p.bottom);
		}
		return xml.Append("</level>\n").ToString();
	}
	
	public void RefreshLastMedalAchieved()
	{
		lastMedalAchieved = new LevelScore(PlayerPrefs.GetString(PrefKeys.levelPrefPrefix + Name, string.Empty)).medals;
	}
}
