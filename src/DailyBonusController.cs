using System;
using UnityEngine;

/// <summary>
/// The daily race's streak: the tickets paid for winning it by the day of the streak from day 1
/// (from the sixth day on the last entry is paid), and which day of the streak it is. The daily
/// login calendar is DailyLoginBonusController.
/// </summary>
public static class DailyBonusController {
	public static int[] dailyBonusTickets = { 1, 1, 2, 2, 3, 5 };

	/// <summary>
	/// The day after the last one won when that was yesterday, the same day again on the day it was
	/// won, and day 1 after a missed day; after the last daily race the streak starts over.
	/// </summary>
	public static int currentBonusDay {
		get {
			int lastDay = DataController.instance.lastClaimedDailyBonusDayNumber;
			DateTime nextDate = DataController.instance.nextBonusDate.Date;
			if (DateTime.Now.Date < nextDate) {
				return Mathf.Max(lastDay, 1);
			}
			if (DateTime.Now.Date == nextDate) {
				return lastDay % RacingController.instance.dailyRaces.Length + 1;
			}
			return 1;
		}
	}
}
