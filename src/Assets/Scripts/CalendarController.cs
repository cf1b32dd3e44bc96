/*
 * Keeps a day that starts at the current local time, moves it one day back or forward, and shows
 * it as yyyy-MM-dd in both date and dateTxt.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CalendarController : MonoBehaviour {

	public string date;
	public Text dateTxt;

	DateTime day = DateTime.Now;

	void Awake() {
		ShowDate();
	}

	public void PreviousDay() {
		day = day.AddDays(-1);
		ShowDate();
	}

	public void NextDay() {
		day = day.AddDays(1);
		ShowDate();
	}

	void ShowDate() {
		date = day.ToString("yyyy-MM-dd");
		dateTxt.text = date;
	}
}
