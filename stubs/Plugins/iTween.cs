// Stand-in for the iTween plug-in: MoveTo moves an object to "position" over "time" seconds (of real
// time when "ignoretimescale" is set). A punch shakes an object and ends where it began; nothing is
// drawn here, so only that end shows and a punch leaves the object as it is.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 from, to;
	float duration, elapsed, lastRealtime;
	bool ignoreTimeScale;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.GetComponent<iTween>();
		if (tween == null) tween = target.AddComponent<iTween>();
		tween.from = target.transform.position;
		tween.to = (Vector3)args["position"];
		tween.duration = args.ContainsKey("time") ? (float)args["time"] : 1f;
		tween.ignoreTimeScale = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
		tween.elapsed = 0;
		tween.lastRealtime = Time.realtimeSinceStartup;
		tween.enabled = true;
	}

	public static void PunchPosition(GameObject target, Vector3 amount, float time) { }
	public static void PunchScale(GameObject target, Vector3 amount, float time) { }
	public static void PunchRotation(GameObject target, Vector3 amount, float time) { }

	void Update()
	{
		elapsed += ignoreTimeScale ? Time.realtimeSinceStartup - lastRealtime : Time.deltaTime;
		lastRealtime = Time.realtimeSinceStartup;
		transform.position = Vector3.Lerp(from, to, duration > 0 ? elapsed / duration : 1);
		if (elapsed >= duration) enabled = false;
	}
}
