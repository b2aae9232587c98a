using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Shows the time left until EventTime, or an animated "Immigrating" text instead when elipses is
/// set.
/// </summary>
public class LegalTimer : MonoBehaviour
{
	private TextMesh tm;
	private DateTime EventTime;
	private TimeSpan Duration;

	public bool elipses;

	// Use this for initialization
	void Start ()
	{
		//this is our basic text
		tm = GetComponent<TextMesh> ();
		//this is the time and date that our event takes place
		EventTime = new DateTime(2030,6,16);

		Duration = new TimeSpan(5000,0,0,0);

		if (elipses) {
			StartCoroutine("Elipses");
		}
	
	}
	
	void FixedUpdate ()
	{

		// With elipses set, the coroutine owns the text, so the countdown stays off.
		if(!elipses)
		{
			//takes the difference between this moment in time and the future time
			Duration = EventTime.Subtract(DateTime.Now);
			//By breaking this into its pieces it can be changed to what you need, in this case I explode it here, then on the next line the value is assigned to our basic text
			tm.text = MyToString(Duration);

		}
		
	}
	
	IEnumerator Elipses()
	{
		float timeElapsed = 0f;
		string dots = ".";
		while(true)
		{
			timeElapsed += Time.deltaTime;
			
			if (timeElapsed > .5f)
			{
				dots += ".";
				timeElapsed = 0f;
				// Cycles from one to three dots, adding one every half second.
				if(dots == "....")
				{
					dots = ".";
				}
			}
			tm.text = "Immigrating" + dots;
			yield return null;
		}
		
	}

	public string MyToString(TimeSpan aTime)
	{

		int years;
		int months;
		int days;
		//explodes the time
		TimeSpanToDate(DateTime.Now,EventTime,out years,out months,out days);
		//if you have a timespan in hours instead of days you need to use this methods .ToString
		string strHours = aTime.Hours.ToString ();
		string strMinutes = aTime.Minutes.ToString ();
		string strSeconds = aTime.Seconds.ToString ();
		//plugs the numbers stored in temp varibles into the string below
		string temp = years.ToString()+ " Years, " + months.ToString() + " Months, "+ days.ToString()+ " Days, \n"+strHours.ToString () + " Hours, " + strMinutes.ToString () + " Minutes, " + strSeconds.ToString () + " Seconds";
		//returns the temp varible 
		return temp;
	}

	/// <summary>
	/// Swaps so that d1 is the later date and all outputs are non-negative. A short day borrows the
	/// earlier month's length: 2029-04-20 to 2030-06-16 gives 14 months, less one, plus 30 - 20 +
	/// 16 = 26 days, which is 1 year, 1 month and 26 days.
	/// </summary>
	public void TimeSpanToDate(DateTime d1,DateTime d2, out int years, out int months, out int days) {
		if(d1 < d2)
		{
			//switches around the two dates and calculates the time gap
			DateTime swapper = d2;
			d2 = d1;
			d1 = swapper;
		}
		
		months = 12 * (d1.Year - d2.Year) + (d1.Month - d2.Month);
		
		if (d1.Day < d2.Day) {
			
			months--;
			days = DateTime.DaysInMonth (d2.Year, d2.Month) - d2.Day + d1.Day;
		}
		else {
			days = d1.Day - d2.Day;
		}
		//returns the out values
		years = months / 12;
		months = months - (years * 12);
	}

}
