/*
 * Keeps the seconds played on each calendar day, keyed by local-time yyyyMMdd strings, and saves
 * them as an array of day/seconds pairs. IncrementGameDuration adds seconds to today's entry.
 * AppendFromDate fills every missing day from a start date through today with a fixed value. The
 * two streak methods parse the keys back into dates to count runs of consecutive days. Load
 * replaces the whole dictionary from saved data and skips null entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tools;
using UnityEngine;

namespace SaveSystem
{
    [CreateAssetMenu(menuName = "Scriptables/Save/Play Sessions")]
    public class DailyPlaySessionsSavedDataHolder : JsonBasedSaveData<SerializableDailyPlaySessionSavedData>
    {
        /// <summary>
        /// Every key must parse as exact yyyyMMdd, because both streak methods parse all keys that
        /// way. Load copies saved keys as they are.
        /// </summary>
        private readonly Dictionary<string, long> _dailySessions = new Dictionary<string, long>(); // yyyyMMdd -> durationInSec

        public int GetCurrentConsecutiveDaysPlayed()
        {
            var dates = _dailySessions.Keys
                .Select(date => DateTime.ParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture))
                .OrderByDescending(date => date)
                .ToArray();

            // Starts at 1, so an empty dictionary also reports 1. The run is counted back from the
            // latest played day, which need not be today.
            var consecutiveDays = 1;

            for (int i = 1; i < dates.Length; i++)
            {
                // Example: with days 0801, 0802 and 0804, the descending order is 0804, 0802,
                // 0801. 0802 plus one day is not 0804, so the loop breaks and the result is 1.
                if (dates[i].AddDays(1) == dates[i - 1])
                {
                    consecutiveDays++;
                }
                else
                {
                    break;
                }
            }

            return consecutiveDays;
        }

        public int GetMaxConsecutiveDaysPlayed()
        {
            var dates = _dailySessions.Keys
                .Select(date => DateTime.ParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture))
                .OrderBy(date => date)
                .ToArray();

            // An empty or single-day dictionary returns 1.
            int maxConsecutiveDays = 1;
            int currentStreak = 1;

            for (int i = 1; i < dates.Length; i++)
            {
                // Example: with days 01, 02, 04, 05 and 06 ascending, the run reaches 2, resets at
                // 04, and grows to 3 at 06. The final check then makes the maximum 3.
                if (dates[i].AddDays(-1) == dates[i - 1])
                {
                    currentStreak++;
                }
                else
                {
                    if (currentStreak > maxConsecutiveDays)
                        maxConsecutiveDays = currentStreak;

                    currentStreak = 1;
                }
            }

            // Final check in case the longest streak ends at the last date
            if (currentStreak > maxConsecutiveDays)
                maxConsecutiveDays = currentStreak;

            return maxConsecutiveDays;
        }

        public void AppendFromDate(string day, bool save = true)
        {
            // ParseExact throws FormatException when day is not a valid yyyyMMdd date.
            DateTime startDate = DateTime.ParseExact(day, "yyyyMMdd", CultureInfo.InvariantCulture);
            DateTime endDate = DateTime.ParseExact(GetCurrentDay(), "yyyyMMdd", CultureInfo.InvariantCulture);

            // When the start date is after today the loop does nothing, but Save still runs.
            for (DateTime date = startDate; date <= endDate; date = date.AddDays(1))
            {
                string dateString = date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                if (!_dailySessions.ContainsKey(dateString))
                {
                    // Missing days get 1000 seconds, and days already present keep their recorded
                    // time.
                    _dailySessions[dateString] = 1000;
                }
            }

            if (save)
            {
                Save();
            }
        }

        public void IncrementGameDuration(long deltaInSec, bool save = true)
        {
            // The day is taken at call time, so seconds counted across midnight all go to the day
            // of the call.
            var day = GetCurrentDay();
            if (!_dailySessions.ContainsKey(day))
            {
                _dailySessions[day] = deltaInSec;
            }
            else
            {
                _dailySessions[day] += deltaInSec;
            }

            if (save)
            {
                Save();
            }
        }

        public override void Load(SerializableDailyPlaySessionSavedData data)
        {
            // Clears first, so null or empty data leaves no days at all.
            _dailySessions.Clear();
            if (data == null || data.D.IsNullOrEmpty())
            {
                return;
            }

            foreach (var element in data.D)
            {
                if (element != null)
                {
                    // If the saved data holds the same day twice, the later entry overwrites the
                    // earlier one.
                    _dailySessions[element.D] = element.S;
                }
            }
        }

        protected override void ClearContent()
        {
            _dailySessions.Clear();
        }

        protected override SerializableDailyPlaySessionSavedData ToSerializableData()
        {
            return new SerializableDailyPlaySessionSavedData()
            {
                D = _dailySessions.Select(entry => new SerializableSessionData()
                {
                    D = entry.Key,
                    S = entry.Value
                }).ToArray()
            };
        }

        /// <summary>
        /// Uses local time, so the day boundary follows the device clock and time zone.
        /// </summary>
        private string GetCurrentDay() => DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
    }

    [Serializable]
    public class SerializableDailyPlaySessionSavedData
    {
        public SerializableSessionData[] D; // Data
    }

    [Serializable]
    public class SerializableSessionData
    {
        public string D; // Day (format yyyymmdd)
        public long S; // Session (in sec)
    }
}
