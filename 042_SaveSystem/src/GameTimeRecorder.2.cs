/*
 * Measures unscaled play time in whole seconds and adds it to the total-duration holder and, if
 * one is assigned, the per-day holder. Every five seconds Update flushes the elapsed delta,
 * writing to disk only when _autoSave is set; disable and unload always write. Focus, pause and
 * load only move the baseline, so time spent away or before loading is not counted.
 */
using UniRx;
using UnityEngine;

namespace SaveSystem
{
	public class GameTimeRecorder : MonoBehaviour
	{
		private const float MaxDeltaRegister = 60f;
		private const float SaveRateSec = 5f;
		
		[SerializeField] private GameDurationSavedDataHolder _saveData;
		[SerializeField] private bool _autoSave;
		[Header("Optional")]
		[SerializeField] private DailyPlaySessionsSavedDataHolder _playSessionSavedData;
		
		private long _lastCheckTime;
		private long _lastSaveTime;

		private void Awake()
		{
			_saveData.OnDataLoaded.Subscribe(_ =>
			{
				ResetCount();
			}).AddTo(gameObject);
			
			_saveData.OnDataUnload.Subscribe(_ =>
			{
				SaveCurrentPlayTime(save: true);
			}).AddTo(gameObject);
			
			ResetCount();
		}
		/// <summary>
		/// The time is truncated to whole seconds, so 12.9 becomes 12.
		/// </summary>
		private long GetTime() => (long)Time.unscaledTime;

		private void Update()
		{
			if (GetTime() - _lastSaveTime >= SaveRateSec)
			{
				SaveCurrentPlayTime(save: _autoSave);
			}
		}
		
		//Pause mobile
		//https://forum.unity.com/threads/onapplicationpause-is-not-called-while-on-phone-call.765504/
		private void OnApplicationFocus(bool focus)
		{
			if(focus) ResumeCount();
			else PauseCount();
		}
		
		//Editor
		private void OnApplicationPause(bool pause)
		{
			if(pause) PauseCount();
			else ResumeCount();
		}

		private void PauseCount()
		{
			ResetCount();
		}
		
		private void ResumeCount()
		{
			ResetCount();
		}

		private void ResetCount()
		{
			_lastCheckTime = GetTime();
		}

		private void OnDisable()
		{
			SaveCurrentPlayTime(save: true);
		}

		private void SaveCurrentPlayTime(bool save)
		{
			var currentTime = GetTime();

			var delta = currentTime - _lastCheckTime;
			// A rejected delta is not added, but a requested save still writes the current totals.
			if (CheckDeltaIntegrity(delta))
			{
				_saveData.IncrementGameDuration(delta, save);
				if (_playSessionSavedData != null) _playSessionSavedData.IncrementGameDuration(delta, save);
			} else if (save)
			{
				_saveData.Save();
				if (_playSessionSavedData != null) _playSessionSavedData.Save();
			}
			
			_lastSaveTime = currentTime;
			ResetCount();
		}

		private bool CheckDeltaIntegrity(long delta)
		{
			// Only 1 to 59 seconds count; a longer gap, such as one after a stall, is dropped
			// rather than added.
			return delta > 0 && delta < MaxDeltaRegister;
		}
	}
}
