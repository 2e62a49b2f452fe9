/*
 * Drives a shared time variable each frame, counting up or down from an optional initial value,
 * while a pause flag lets triggers start and stop it. Starting from paused re-initializes the
 * value, so a stop followed by a start restarts the clock rather than resuming it.
 */
using Tools;
using UnityEngine;

namespace TimeTools
{
	public class ClockUpdater : MonoBehaviour
	{
		[SerializeField]
		private TimeReactiveVariable _timerVariable;
		[SerializeField]
		private bool _startAutomatically;
		[SerializeField, Tooltip("If true, the timer is decrementing.")]
		private bool _decrement;
		[SerializeField]
		private Optional<float> _initValueSeconds;

		private bool _isPaused;

		private void Awake()
		{
			if (_startAutomatically)
			{
				// Forced because the pause flag begins false, and an unforced start would return
				// without initializing.
				StartClock(true);
			}
			// Otherwise InitTimer
			else
			{
				InitClock();

				_isPaused = true;
			}
		}

		private void Update()
		{
			if (_isPaused)
			{
				return;
			}

			float updateVal = (_decrement ? -1 : 1) * Time.deltaTime;

			_timerVariable.Increment(updateVal);
		}

		public void StartClock(bool forceInit = false)
		{
			// If clock is already running and we do not want to force it, passthrough
			if (!_isPaused && !forceInit)
			{
				return;
			}

			_isPaused = false;
			InitClock();
		}

		private void InitClock()
		{
			_timerVariable.Init(GetInitValueInSec());
		}

		private float GetInitValueInSec()
		{
			if (_initValueSeconds.Enabled)
			{
				return _initValueSeconds.Value;
			}

			return 0f;
		}

		public void StopClock()
		{
			_isPaused = true;
		}
	}
}
