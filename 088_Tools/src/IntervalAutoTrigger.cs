/*
 * Trigger that fires its triggerables repeatedly while enabled, waiting a possibly randomised
 * interval before each firing, and can also fire once right at start. Enabling starts the loop
 * unless the trigger is muted. Disabling or muting stops the loop and cancels the triggerables,
 * and unmuting restarts it.
 */
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace Tools
{
    public class IntervalAutoTrigger : BaseTrigger, IMutable
    {
        [SerializeField]
        private float _intervalInSec = 4;

        [SerializeField, Range(0, 1), Tooltip("No random at 0")]
        private float _randomiser;

        [SerializeField, Tooltip("Start from subscription, otherwise wait [intervalInSec]")]
        bool _startDirectly;
        bool _isMute;

        public bool IsMute => _isMute;

        private readonly SerialDisposable _intervalDisposable = new();

        void OnEnable()
        {
            if (!_isMute)
                StartInterval();
        }

        void OnDestroy()
        {
            _intervalDisposable.Dispose();
        }

        void StartInterval()
        {
            // Defer builds a new timer on each repeat, so a fresh random delay is drawn every
            // cycle. Assigning to the SerialDisposable drops any previous loop.
            _intervalDisposable.Disposable = Observable.Defer(() => Observable.Timer(GetDelayInterval())).Repeat().Subscribe(_ => Trigger());

            if (_startDirectly)
                Trigger();
        }

        System.TimeSpan GetDelayInterval()
        {
            // The delay is the interval plus the randomiser times a value between half and the
            // full interval. For example, with 4 s and 0.5 it ranges from 4 + 0.5*2 = 5 s to 4 +
            // 0.5*4 = 6 s, and with a randomiser of 0 it is exactly 4 s.
            return System.TimeSpan.FromSeconds(_intervalInSec + _randomiser * Random.Range(_intervalInSec / 2, _intervalInSec));
        }

        void StopInterval()
        {
            _intervalDisposable.Disposable?.Dispose();
            Cancel();
        }

        void OnDisable()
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
