/*
 * Asset that adds up total play time in whole seconds and saves it as a one-field JSON record;
 * Duration exposes the total as a TimeSpan.
 */
using System;
using Tools;
using Tools.Interfaces;
using UnityEngine;

namespace SaveSystem
{
	[CreateAssetMenu(menuName = "Scriptables/Save/Game Duration")]
	public class GameDurationSavedDataHolder : JsonBasedSaveData<SerializableGameDurationSavedData>, IDuration
	{
		private long _gameDurationSec;

		public TimeSpan Duration => TimeSpan.FromSeconds(_gameDurationSec);

		public void IncrementGameDuration(long deltaInSec, bool save = true)
		{
			// There is no bounds check here; GameTimeRecorder filters the deltas before calling.
			_gameDurationSec += deltaInSec;
			if(save) Save();
		}
		
		/// <summary>
		/// Reads the total of any slot without changing the loaded value; no data reads as zero.
		/// </summary>
		public TimeSpan ReadDuration(string saveDirectory)
		{
			var data = ReadData(saveDirectory);
			if (data == null) return TimeSpan.FromSeconds(0);
			return TimeSpan.FromSeconds(data.D);
		}


		#region SaveSystem
		
		public override void Load(SerializableGameDurationSavedData data)
		{
			_gameDurationSec = data.D;
		}
		
		protected override SerializableGameDurationSavedData ToSerializableData()
		{
			return new SerializableGameDurationSavedData
			{
				D = _gameDurationSec
			};
		}

		protected override void ClearContent()
		{
			_gameDurationSec = 0;
		}

		#endregion
	}

	[Serializable]
	public class SerializableGameDurationSavedData
	{
		public long D;
	}
}
