/*
 * Builds TimeSpans from clock fields, given either as decimal digit pairs or as whole hour, minute
 * and second counts.
 */
using System;

namespace TimeTools
{
	public static class TimeUtils
	{
		public static TimeSpan GetTimeFromHoursMinutesAndSecondsDecimals(
			int hours_10,
			int hours_1,
			int minutes_10,
			int minutes_1,
			int seconds_10,
			int seconds_1
		)
		{
			// Each pair is tens then ones, so hours 0,1, minutes 3,0 and seconds 4,5 give 1:30:45.
			TimeSpan seconds = TimeSpan.FromSeconds((seconds_10 * 10) + seconds_1);
			TimeSpan minutes = TimeSpan.FromMinutes((minutes_10 * 10) + minutes_1);
			TimeSpan hours = TimeSpan.FromHours((hours_10 * 10) + hours_1);

			return hours
				.Add(minutes)
				.Add(seconds);
		}

		public static TimeSpan GetTime(int hours, int minutes, int seconds)
		{
			TimeSpan res = TimeSpan.FromHours(hours);

			// Values above 59 simply carry over, so GetTime(0, 90, 0) yields 1:30:00.
			res = res.Add(TimeSpan.FromMinutes(minutes));
			res = res.Add(TimeSpan.FromSeconds(seconds));

			return res;
		}
	}
}
