using System;

namespace Tools
{
	/// <summary>
	/// Helpers on dates: rounding down to a unit, and seconds since year 1 (the inverse of DateTimeUtils.CreateFromSeconds).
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

		#endregion
		#region private methods

		private static DateTime Truncate(DateTime date, long ticksPerUnit)
			=> new DateTime(date.Ticks - date.Ticks % ticksPerUnit, date.Kind);

		#endregion
	}
}
