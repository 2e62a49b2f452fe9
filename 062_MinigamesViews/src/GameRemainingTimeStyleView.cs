/*
 * Switches the countdown text into a warning style once the remaining time is at or below the
 * warning threshold: the limit color plus a continuous scale animation. It switches back to the
 * original color when the remaining time rises above the threshold again. It watches the clock's
 * rounded elapsed seconds only while enabled, and a flag stops each switch from repeating on every
 * tick.
 */
using Ralvizo.Tools;
using Ralvizo.UITools.Animation;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Minigames.Views
{
    [RequireComponent(typeof(TMPro.TMP_Text))]
    [RequireComponent(typeof(ContinuousScaleAnimator))]
    public class GameRemainingTimeStyleView : MonoBehaviour
    {
        [SerializeField]
        private GameClock _clock;

        [SerializeField]
        private GameTimeLimitData _timeLimit;

        [SerializeField]
        private GameColor _limitColor;

        private TMPro.TMP_Text _text;
        private ContinuousScaleAnimator _scaleAnimator;

        private readonly SerialDisposable _disposable = new SerialDisposable();

        private bool _isLimitStyle;
        private long _limitRemainingTimeSec;

        private Color _defaultColor;

        private void Awake()
        {
            // The threshold is read only once here, so later changes to the asset's warning value
            // do not reach this instance.
            _limitRemainingTimeSec = _timeLimit.LimitRemainingTimeWarningSeconds;

            _disposable.AddTo(gameObject);
            _text = GetComponent<TMPro.TMP_Text>();
            // The starting color is captured so the default style can be restored.
            _defaultColor = _text.color;
            _scaleAnimator = GetComponent<ContinuousScaleAnimator>();
        }

        private void OnEnable()
        {
            _disposable.Disposable = _clock.ElapsedTimeSecondsRoundedProperty.Subscribe(OnClockChanged);
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void OnClockChanged(long elapsedTimeSec)
        {
            // Example: a limit of 60 with a warning of 10 and 50 seconds elapsed gives 60 - 50 =
            // 10 <= 10, so the warning style starts.
            var isLimit = _timeLimit.TimeLimitSeconds - elapsedTimeSec <= _limitRemainingTimeSec;
            SwitchStyleIfNeeded(isLimit);
        }

        private void SwitchStyleIfNeeded(bool isLimit)
        {
            if (isLimit && !_isLimitStyle)
            {
                _text.color = _limitColor.Color;
                _scaleAnimator.StartAnimation();

                _isLimitStyle = true;
                return;
            }

            if (!isLimit && _isLimitStyle)
            {
                _text.color = _defaultColor;
                _scaleAnimator.StopAnimation();

                _isLimitStyle = false;
            }
        }
    }
}
