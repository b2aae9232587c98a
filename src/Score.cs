/*
 * Shows babyText for babyTextTime seconds of real time, whatever the time scale, each time
 * ShowBabyText is called.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The HUD's score texts.
/// </summary>
public class Score : MonoBehaviour
{
	public static Score singleton;
	
	public GameObject babyText;
	public float babyTextTime = 2f;
	
	void Awake()
	{
		singleton = this;
		babyText.SetActiveRecursively(false);
	}
	
	public void ShowBabyText()
	{
		// This restarts the wait, so a second call keeps the text up for a full babyTextTime.
		StopAllCoroutines();
		StartCoroutine(ShowBabyTextForAWhile());
	}
	
	IEnumerator ShowBabyTextForAWhile()
	{
		babyText.SetActiveRecursively(true);
		yield return StartCoroutine(Utilities.WaitForRealtime(babyTextTime));
		babyText.SetActiveRecursively(false);
	}
}
