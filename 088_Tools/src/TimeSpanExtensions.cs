using System;
using System.Globalization;

namespace Tools
{
	/// <summary>
	/// Helpers on durations.
	/// </summary>
	public static class TimeSpanExtensions
	{
		#region public methods

		/// <summary>
		/// Hours, minutes and seconds with the culture's time separator, hours counted past 24 (e.g. "27:05:09");
		/// a negative duration gets a leading minus. Throws CultureNotFoundException for an unknown culture name.
		/// </summary>
		public static string ToTimeString(this TimeSpan timeSpan, string cultureName)
		{
			CultureInfo culture = CultureInfo.GetCultureInfo(cultureName);
			string separator = culture.DateTimeFormat.TimeSeparator;
			TimeSpan duration = timeSpan.Duration();
			string sign = timeSpan < TimeSpan.Zero ? culture.NumberFormat.NegativeSign : "";
			return sign + ((long)duration.TotalHours).ToString(culture) + separator
				+ duration.Minutes.ToString("00", culture) + separator + duration.Seconds.ToString("00", culture);
		}

		#endregion
	}
}
