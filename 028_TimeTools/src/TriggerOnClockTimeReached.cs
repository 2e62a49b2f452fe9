/*
 * Fires this trigger when the shared time variable crosses a threshold, downward if
 * _triggerOnDescending is set and upward otherwise. It compares each new value with the last one
 * seen, or with the init value after a re-init.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace TimeTools
{
	internal sealed class TriggerOnClockTimeReached : BaseTrigger
	{
		[SerializeField, Tooltip("If true, will trigger when the clock reach the time in ascending value")]
		private bool _triggerOnDescending;
		[SerializeField]
		private float _triggerTimeInSeconds;
		[SerializeField]
		private TimeReactiveVariable _timerVariable;

		private TimeSpan _previousTimeSpan;

		private void Start()
		{
			_timerVariable.OnInit.Subscribe(OnInit)
				.AddTo(gameObject);
			_timerVariable.Property.Subscribe(OnTimeChanged)
				.AddTo(gameObject);
		}

		private void OnInit(TimeSpan timeSpan)
		{
			_previousTimeSpan = timeSpan;
		}

		private void OnTimeChanged(TimeSpan timeSpan)
		{
			if (ShouldTrigger(timeSpan, _previousTimeSpan))
			{
				Trigger(null);
			}

			_previousTimeSpan = timeSpan;
		}

		private bool ShouldTrigger(TimeSpan current, TimeSpan previous)
		{
			if (current.Ticks == previous.Ticks)
			{
				return false;
			}

			TimeSpan diff = current - previous;

			// Threshold converted to milliseconds to match TotalMilliseconds below, so 30 seconds
			// becomes 30000.
			float seconds = _triggerTimeInSeconds * 1000;

			// Descending trigger
			if (_triggerOnDescending
				&& diff.Ticks < 0
				&& current.TotalMilliseconds <= seconds
				&& previous.TotalMilliseconds > seconds
				)
			{
				// The previous value must be above the threshold and the current one at or below
				// it, so this fires only on the crossing step, for example from 10.2 s to 9.98 s
				// with a 10 s threshold.
				return true;
			}

			// Ascending trigger
			if (!_triggerOnDescending
				&& diff.Ticks > 0
				&& current.TotalMilliseconds >= seconds
				&& previous.TotalMilliseconds < seconds
				)
			{
				return true;
			}

			return false;
		}
	}
}
