/*
 * Builds a level bucket from a fixed list of level names by driving the level select screen at
 * runtime. Start, a coroutine, opens the level select screen and runs a search. Then, for each
 * name, it selects that level, asks PrimaryController to load its data and waits four seconds;
 * AddLevelData, called from outside during that wait, stores the text in the slot of the name
 * being loaded. Afterwards each slot is written to its own XML file under the Resources folder,
 * and one bucket file lists every name.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Security;

public class MakeBucketFromServerLevels : MonoBehaviour {

	/// <summary>
	/// One entry per name in levelNames, at the same index; it is allocated only in Start, so a
	/// call to AddLevelData before then has no array to write to.
	/// </summary>
	string[] levelsData;
	int levelsLoaded = 0;
	
	public static MakeBucketFromServerLevels singleton;
	string[] levelNames = new string[] { "Bottomless pit","Levelarch","Bombs!","The mountain","Luoip","Aieeeeeeeee","Loop-the-Loop","Omer1","Hard Now","asdasd","HA HA","collapes of boxes","The pic","hell","Modded","Beware","Good luck","Tres dur","felix","Hhhhhhh","RunMe","Air Time Ending","Angry Tunnel","Becareful","Hizli","Bad Trip","Long moose jump","Taco Run","lole1","Two Ways","Bomber mine","panastacio","Mashead1","Ache","Mashead2","Moutain climb","Ridiculous","\"Level(1)\"","Highest mountain","Desert Master","Watch out!","Shred","Level FAVS","Iop","Almost there","Desert of death !","Deep","kings","Miner's Refrain","Controlled Chaos","Crossing-over","Fly high","Toxic ManKinds","Rui","Do you hate log?","Mine Terror","Death mountain","Feel Among","High in the sky","Danger from above","Rocekt","DangerFromAbove2","Rolling","kikrio","Hilllevel,',,....","Awsome","Goooooooooooood","Fuzzies","Rock Tunnel","Bumpy Way","Deadly descent","Crazy name","baby&rocket","TNT attack","Droppy Drop","Beam Success","My Level","Estamas test","Jiggedy jag","Servic Destruct","Crazy level","Clook, no!","Masterpiece","Extreme trip","Speed","The Flip","TNT fun","Bang","Crazy Spin - C","^Princip^LEVEL","Crabland" };

	void Awake()
	{
		singleton = this;
	}
	
    IEnumerator Start()
	{
		yield return null;
		yield return null;
		levelsData = new string[levelNames.Length];
		GUIController.sharedInstance.GoToScreen("levelselect");
		yield return null;
		StartCoroutine(LevelSelect.Singleton.ShowSearchLevels(false));
		yield return null;
		LevelSelect.Singleton.DoSearch(string.Empty);
		yield return null;
		GUIDialogs.Singleton.ShowSearchDialog = false;
		yield return new WaitForSeconds(8.0f);
		// levelsLoaded is both the loop counter and the slot AddLevelData writes to, so a level's
		// data must arrive before its four-second wait ends and the counter moves on.
		while (levelsLoaded  < levelNames.Length)
		{
			Debug.Log("selecting " + levelNames[levelsLoaded]);
			LevelSelect.Singleton.FindAndChangeToLevel(levelNames[levelsLoaded]);
			PrimaryController.Singleton.LoadLevelData(PrimaryController.Singleton.selectedLevel);
			yield return new WaitForSeconds(4.0f);
			levelsLoaded++;
		}
		for (int i=0;i<levelsData.Length;i++)
		{
			// A slot that received no data still produces a file, an empty one, since writing a
			// null string writes nothing. Example: index 2 gives Application.dataPath +
			// /Resources/Level XMLs/Bombs!.xml.
			FileInfo f1 = new FileInfo (Application.dataPath + "/Resources/Level XMLs/" + levelNames[i] + ".xml");
			StreamWriter t = f1.CreateText ();
			t.Write(levelsData[i]);
			t.Close ();
		}
		FileInfo f2 = new FileInfo (Application.dataPath + "/Resources/BucketsServer.xml");
		StreamWriter t2 = f2.CreateText ();
		t2.WriteLine("<buckets>");
		t2.WriteLine("<bucket name=\"Server Levels\" unlock=\"0\">");
		for (int i=0;i<levelNames.Length;i++)
		{
			// Escaped because names contain quotes and ampersands, e.g. baby&rocket becomes
			// baby&amp;rocket. The file names above use the raw name.
			t2.WriteLine("<level name=\"" + SecurityElement.Escape(levelNames[i]) + "\" />");
		}
		t2.WriteLine("</bucket>");
		t2.WriteLine("</buckets>");
		t2.Close ();
		Debug.Log("BUCKET WRITTEN");
	}
	/// <summary>
	/// Valid only while the loop in Start runs; once levelsLoaded reaches levelNames.Length, the
	/// index is past the end of the array.
	/// </summary>
	public void AddLevelData(string levelData)
	{
		levelsData[levelsLoaded] = levelData;
		Debug.Log("added level data " + levelsLoaded);
	}
}
