/*
 * Keeps the seconds played on each calendar day, keyed by the local date as a yyyyMMdd string, and
 * derives play streaks from those keys. IncrementGameDuration adds to today's entry, and the two
 * streak methods parse and sort the keys on each call.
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
		private readonly Dictionary<string, long> _dailySessions =
			new Dictionary<string, long>();

		#region Public Functions

		/// <summary>
		/// Counts the run that ends at the latest recorded day, whatever today's date is: days D,
		/// D-1 and D-3 give 2. With no entries it still returns 1.
		/// </summary>
		public int GetCurrentConsecutiveDaysPlayed()
		{
			// A key that does not match the yyyyMMdd format exactly makes ParseExact throw.
			var orderedDates = _dailySessions.Keys.Select(date => DateTime.ParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture)).OrderByDescending(date => date).ToArray();
			
			int consecutiveDays = 1;

			for (int i = 1; i < orderedDates.Length; i++)
			{
				DateTime currentDate = orderedDates[i];
				DateTime previousDate = orderedDates[i - 1];

				if (currentDate.AddDays(1) == previousDate)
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
		
		/// <summary>
		/// Dates are sorted oldest first, and a run is closed when a gap appears: D, D+1, D+2, D+5
		/// and D+6 give runs of 3 and 2, so the result is 3.
		/// </summary>
		public int GetMaxConsecutiveDaysPlayed()
		{
			var orderedDates = _dailySessions.Keys.Select(date => DateTime.ParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture)).OrderBy(date => date).ToArray();

			int maxConsecutiveDays = 1;
			int consecutiveDays = 1;

			for (int i = 1; i < orderedDates.Length; i++)
			{
				DateTime currentDate = orderedDates[i];
				DateTime previousDate = orderedDates[i - 1];

				if (currentDate.AddDays(-1) == previousDate)
				{
					consecutiveDays++;
				}
				else
				{
					if (consecutiveDays > maxConsecutiveDays)
					{
						maxConsecutiveDays = consecutiveDays;
					}
					consecutiveDays = 1;
				}
			}

			// Check the last sequence of consecutive days
			if (consecutiveDays > maxConsecutiveDays)
			{
				maxConsecutiveDays = consecutiveDays;
			}

			return maxConsecutiveDays;
		}

		
		public void IncrementGameDuration(long deltaInSec, bool save = true)
		{
			// The day is taken at the moment of the call, so a delta that spans midnight is
			// credited wholly to the new day.
			var day = GetCurrentDay();
			if (!_dailySessions.ContainsKey(day))
			{
				_dailySessions[day] = deltaInSec;
			}
			else
			{
				_dailySessions[day] += deltaInSec;
			}
			if (save) Save();
		}

		#endregion

		#region Save System

		public override void Load(SerializableDailyPlaySessionSavedData data)
		{
			// Entries are merged into the dictionary, which LoadProcess clears first; a later
			// entry for the same day replaces an earlier one.
			if(data == null || data.D.IsNullOrEmpty()) return;
			foreach (var session in data.D)
			{
				_dailySessions[session.D] = session.S;
			}
		}

		protected override void ClearContent()
		{
			_dailySessions.Clear();
		}

		protected override SerializableDailyPlaySessionSavedData ToSerializableData()
		{
			return new SerializableDailyPlaySessionSavedData
			{
				D = _dailySessions.Select(entry => new SerializableSessionData
				{
					D = entry.Key,
					S = entry.Value
				}).ToArray()
			};
		}

		#endregion

		#region Private

		private string GetCurrentDay()
		{
			return DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
		}
		#endregion
	}

	[Serializable]
	public class SerializableDailyPlaySessionSavedData
	{
		public SerializableSessionData[] D;
	}
	
	[Serializable]
	public class SerializableSessionData
	{
		public string D;
		public long S;
	}
}
