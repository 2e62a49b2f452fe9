/*
 * Fires the triggerables repeatedly on a randomised timer while the component is enabled and
 * unmuted. Enabling or unmuting starts the timer. Disabling or muting disposes the timer and
 * cancels the triggerables.
 */
using System;
using System.Linq;
using Tools.Interfaces;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Tools
{
    public class IntervalAutoTrigger : BaseTrigger, IMutable
    {
        [SerializeField] private float _intervalInSec = 4f;

        [SerializeField, Range(0, 1f), Tooltip("No random at 0")]
        private float _randomiser;

        [SerializeField, Tooltip("Start from subscription, otherwise wait [intervalInSec]")]
        private bool _startDirectly;

        private bool _isMute;
        public bool IsMute => _isMute;

        /// <summary>
        /// Assigning a new subscription disposes the previous one, so restarting never leaves two
        /// timers running.
        /// </summary>
        private readonly SerialDisposable _intervalDisposable = new SerialDisposable();

        private void OnEnable()
        {
            if (!_isMute)
            {
                StartInterval();
            }
        }

        private void OnDestroy()
        {
            _intervalDisposable.Dispose();
        }


        private void StartInterval()
        {
            // Defer rebuilds the timer on every repeat, so each wait draws a fresh random delay.
            _intervalDisposable.Disposable = Observable.Defer(() => Observable.Timer(GetDelayInterval()))
                .Repeat()
                .Subscribe(_ => { Trigger(); });

            if (_startDirectly)
            {
                Trigger();
            }
        }

        private TimeSpan GetDelayInterval()
        {
            // The randomness only lengthens the wait. Example: 4 s with randomiser 0.5 adds 0.5 ×
            // a value between 2 and 4, giving 5 to 6 s.
            return TimeSpan.FromSeconds(_intervalInSec + _randomiser * Random.Range(_intervalInSec / 2f, _intervalInSec));
        }

        private void StopInterval()
        {
            _intervalDisposable.Disposable?.Dispose();
            Cancel();
        }

        private void OnDisable()
        {
            StopInterval();
        }


        public void Mute()
        {
            _isMute = true;
            StopInterval();
        }

        public void Unmute()
        {
            _isMute = false;
            StopInterval();
            StartInterval();
        }
    }
}
