/// <summary>
/// The tickets paid for winning the daily race, by the day of the streak from day 1; from the
/// sixth day on the last entry is paid. The daily login calendar is DailyLoginBonusController.
/// </summary>
public static class DailyBonusController {
	public static int[] dailyBonusTickets = { 1, 1, 2, 2, 3, 5 };
}
