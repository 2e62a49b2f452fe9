/*
 * Switches the remaining-time text into a warning style once the time left drops to the configured
 * threshold. In that style the text takes the limit colour and the continuous scale animation
 * runs, and both revert if the time left rises above the threshold again. Awake caches the text,
 * its starting colour and the animator, while the rounded elapsed-seconds stream is followed only
 * while enabled. The _isLimitStyle flag makes each switch happen once per crossing rather than on
 * every tick.
 */
using System;
using Tools;
using UITools.Animation;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using TextComponent = TMPro.TMP_Text;

namespace Minigames.Views
{
    [RequireComponent(typeof(TextComponent))]
    [RequireComponent(typeof(ContinuousScaleAnimator))]
    public class GameRemainingTimeStyleView : MonoBehaviour
    {
        [SerializeField]
        private GameClock _clock         = default;
        [SerializeField]
        private GameTimeLimitData _timeLimit = default;
        [SerializeField]
        private GameColor _limitColor = default;

        private readonly SerialDisposable       _disposable       = new SerialDisposable();
        private          TextComponent          _text;
        private          ContinuousScaleAnimator _scaleAnimator;
        private          bool                   _isLimitStyle;
        private          long                   _limitRemainingTimeSec;
        private          Color                  _defaultColor;

        void Awake()
        {
            _limitRemainingTimeSec = _timeLimit.LimitRemainingTimeWarningSeconds;
            _disposable.AddTo(gameObject);
            _text = GetComponent<TextComponent>();
            _defaultColor = _text.color;
            _scaleAnimator = GetComponent<ContinuousScaleAnimator>();
        }

        void OnEnable()
        {
            _disposable.Disposable = _clock.ElapsedTimeSecondsRoundedProperty.Subscribe(OnClockChanged);
        }

        void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        void OnClockChanged(long elapsedTimeSec)
        {
            // Example: with a 60 s limit and a 10 s warning, at 50 s elapsed 60 − 50 = 10 ≤ 10, so
            // the warning style turns on.
            bool isLimit = (_timeLimit.TimeLimitSeconds - elapsedTimeSec) <= _limitRemainingTimeSec;
            SwitchStyleIfNeeded(isLimit);
        }

        void SwitchStyleIfNeeded(bool isLimit)
        {
            if (isLimit && !_isLimitStyle)
            {
                _text.color = _limitColor.Color;
                _scaleAnimator.StartAnimation();
                _isLimitStyle = true;

            }
            else if(!isLimit && _isLimitStyle)
            {
                _text.color = _defaultColor;
                _scaleAnimator.StopAnimation();
                _isLimitStyle = false;
            }
        }
    }
}
