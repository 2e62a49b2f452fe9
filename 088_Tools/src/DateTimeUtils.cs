/*
 * Builds arrays of evenly spaced DateTime values over a range. Each generator takes an aligned
 * start, always includes it, then steps by its unit until a value reaches or passes endDate. That
 * last value is included, so it can lie after endDate. If endDate is not after the start, the
 * result has one element.
 */
using System;
using System.Collections.Generic;

namespace Tools
{
    public static class DateTimeUtils
    {
        /// <summary>
        /// Counts seconds from DateTime.MinValue, not from the Unix epoch. For example, 86400 gives
        /// midnight of the second day of year 1.
        /// </summary>
        public static DateTime CreateFromSeconds(long seconds)
        {
            return new DateTime(seconds * TimeSpan.TicksPerSecond);
        }

        public static DateTime[] GenerateMonthlyDateArray(DateTime startDate, DateTime endDate)
        {
            // The start is truncated to the first of its month. Example: start Jan 15 and end Mar
            // 1 give Jan 1, Feb 1 and Mar 1. Mar 1 is not before the end, so the loop stops there.
            DateTime currentDate = new DateTime(startDate.Year, startDate.Month, 1);
            List<DateTime> dates = new List<DateTime>() { currentDate };

            while (currentDate < endDate)
            {
                currentDate = currentDate.AddMonths(1);
                dates.Add(currentDate);
            }

            return dates.ToArray();
        }

        public static DateTime[] GenerateWeeklyDateArray(DateTime startDate, DateTime endDate)
        {
            return GenerateDailyDateArray(startDate, endDate, 7);
        }

        /// <summary>
        /// dayInterval must be positive; with zero or a negative step currentDate never reaches
        /// endDate and the loop does not end. With 7, a 10-day range gives start, +7 and +14.
        /// </summary>
        public static DateTime[] GenerateDailyDateArray(DateTime startDate, DateTime endDate, int dayInterval = 1)
        {
            DateTime currentDate = startDate.RoundToDay();
            List<DateTime> dates = new List<DateTime>() { currentDate };

            while (currentDate < endDate)
            {
                currentDate = currentDate.AddDays(dayInterval);
                dates.Add(currentDate);
            }

            return dates.ToArray();
        }

        public static DateTime[] GenerateHourlyDateArray(DateTime startDate, DateTime endDate)
        {
            DateTime currentDate = startDate.RoundToHour();
            List<DateTime> dates = new List<DateTime>() { currentDate };

            while (currentDate < endDate)
            {
                currentDate = currentDate.AddHours(1);
                dates.Add(currentDate);
            }

            return dates.ToArray();
        }

        public static DateTime[] GenerateMinutlyDateArray(DateTime startDate, DateTime endDate)
        {
            DateTime currentDate = startDate.RoundToMinutes();
            List<DateTime> dates = new List<DateTime>() { currentDate };

            while (currentDate < endDate)
            {
                currentDate = currentDate.AddMinutes(1);
                dates.Add(currentDate);
            }

            return dates.ToArray();
        }

        public static DateTime[] GenerateSecondlyDateArray(DateTime startDate, DateTime endDate)
        {
            DateTime currentDate = startDate.RoundToSeconds();
            List<DateTime> dates = new List<DateTime>() { currentDate };

            while (currentDate < endDate)
            {
                currentDate = currentDate.AddSeconds(1);
                dates.Add(currentDate);
            }

            return dates.ToArray();
        }
    }
}
