using UnityEngine;
using System.Collections;

/// <summary>
/// Fireworks at the flag: the higher the truck hit the pole, the more.
/// </summary>
public class FireworkSpawner : MonoBehaviour
{
	public GameObject fireworkPrefab;
	public int maxFireworks = 5;
	public float delay = 0.3f;
	
	public IEnumerator SpawnFireworks(float heightPercent)
	{
		int count = 1 + Mathf.RoundToInt(Mathf.Clamp01(heightPercent) * (maxFireworks - 1));
		for (int i = 0; i < count; i++) {
			Instantiate(fireworkPrefab, transform.position + Vector3.up * i, Quaternion.identity);
			yield return StartCoroutine(Utilities.WaitForRealtime(delay));
		}
	}
}
