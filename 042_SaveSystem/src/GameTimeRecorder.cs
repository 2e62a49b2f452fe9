/*
 * Measures play time from Unity's unscaled clock and adds it to the game-duration holder and, when
 * one is assigned, the daily play-session holder. Each SaveCurrentPlayTime call adds the seconds
 * since _lastCheckTime and then restarts the count. It runs every five seconds from Update, when
 * the component is disabled, and when the duration data unloads. Focus changes, pause and resume,
 * and data loads only restart the count, so the gap they cover is not added.
 */
using UniRx;
using UnityEngine;

namespace SaveSystem
{
    public class GameTimeRecorder : MonoBehaviour
    {
        private const float MaxDeltaRegister = 60; // 1 minute is our threshold
        private const float SaveRateSec = 5f;

        [SerializeField] private GameDurationSavedDataHolder _saveData;
        [SerializeField] private bool _autoSave;

        [Header("Optional")] [SerializeField]
        private DailyPlaySessionsSavedDataHolder _playSessionSavedData;

        private long _lastCheckTime;
        private long _lastSaveTime;

        private void Awake()
        {
            // Restarting on load keeps time from before the load out of the newly loaded total.
            _saveData.OnDataLoaded.Subscribe(_ => { ResetCount(); }).AddTo(gameObject);
            // Writes the pending seconds, with a save, before the data goes away.
            _saveData.OnDataUnload.Subscribe(_ => SaveCurrentPlayTime(save: true)).AddTo(gameObject);
            ResetCount();
        }

        private long GetTime()
        {
            // Both ends of each delta are truncated the same way. For example, 4.9 s becomes 4 and
            // 10.2 s becomes 10, which gives a delta of 6.
            return (long)Time.unscaledTime;
        }

        private void Update()
        {
            // This runs about every five seconds. With _autoSave false, the seconds are still
            // added in memory but not written.
            if (GetTime() - _lastSaveTime >= SaveRateSec)
            {
                SaveCurrentPlayTime(_autoSave);
            }
        }

        private void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                ResumeCount();
            }
            else
            {
                PauseCount();
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                PauseCount();
            }
            else
            {
                ResumeCount();
            }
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
            var delta = (currentTime - _lastCheckTime);
            // A delta of 0, or of 60 seconds or more (for example 75 s since the last check), is
            // discarded. ResetCount below still moves the baseline, so that span is lost.
            if (CheckDeltaIntegrity(delta))
            {
                _saveData.IncrementGameDuration(delta, save);
                if (_playSessionSavedData != null)
                {
                    _playSessionSavedData.IncrementGameDuration(delta, save);
                }
            }
            else if(save)
            {
                _saveData.Save();
                if (_playSessionSavedData != null)
                {
                    _playSessionSavedData.Save();
                }
            }

            _lastSaveTime = currentTime;
            ResetCount();
        }

        private bool CheckDeltaIntegrity(long delta)
        {
            return delta > 0 && delta < MaxDeltaRegister;
        }
    }
}
