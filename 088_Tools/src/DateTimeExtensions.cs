using System;
using System.Globalization;

namespace Tools
{
	/// <summary>
	/// Helpers on dates: rounding down to a unit, seconds and days since year 1 (seconds: the inverse of DateTimeUtils.CreateFromSeconds), local time.
	/// </summary>
	public static class DateTimeExtensions
	{
		#region public methods

		/// <summary>
		/// Start of the day; the kind (local, UTC) is kept.
		/// </summary>
		public static DateTime RoundToDay(this DateTime date)
			=> Truncate(date, TimeSpan.TicksPerDay);

		public static DateTime RoundToHour(this DateTime date)
			=> Truncate(date, TimeSpan.TicksPerHour);

		public static DateTime RoundToMinutes(this DateTime date)
			=> Truncate(date, TimeSpan.TicksPerMinute);

		public static DateTime RoundToSeconds(this DateTime date)
			=> Truncate(date, TimeSpan.TicksPerSecond);

		/// <summary>
		/// Whole seconds counted from the start of year 1, as DateTimeUtils.CreateFromSeconds reads them.
		/// </summary>
		public static long ToSeconds(this DateTime date)
			=> date.Ticks / TimeSpan.TicksPerSecond;

		/// <summary>
		/// Whole days counted from the start of year 1: a day number, so two dates' difference is in days.
		/// </summary>
		public static int ToDays(this DateTime date)
			=> (int)(date.Ticks / TimeSpan.TicksPerDay);

		/// <summary>
		/// The date in the machine's time zone; a date of unspecified kind is read as UTC (as servers give it).
		/// </summary>
		public static DateTime ToLocalTimeZone(this DateTime date)
			=> date.Kind == DateTimeKind.Local ? date : DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime();

		#endregion
		#region private methods

		private static DateTime Truncate(DateTime date, long ticksPerUnit)
			=> new DateTime(date.Ticks - date.Ticks % ticksPerUnit, date.Kind);

		#endregion

		/// <summary>
		/// The date alone, the same whatever the player's culture ("12/31/2026").
		/// </summary>
		public static string ToInvariantShortString(this DateTime date) => date.ToString("d", CultureInfo.InvariantCulture);

		/// <summary>
		/// Whether the date falls today, a UTC date against today in UTC.
		/// </summary>
		public static bool IsToday(this DateTime date) =>
			date.Date == (date.Kind == DateTimeKind.Utc ? DateTime.UtcNow.Date : DateTime.Today);
	}
}
