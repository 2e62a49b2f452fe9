/*
 * Renders a TimeSpan from a reactive time variable as two-digit minutes and seconds using digit
 * sprites, refreshing on every change while enabled.
 */
using System;
using JetBrains.Annotations;
using Tools;
using UniRx;
using UnityEngine;

namespace TimeTools.Views
{
    internal sealed class TimeDisplayer : MonoBehaviour
    {
        [SerializeField, UsedImplicitly]
        private TimeUnitView _minutes;
        [SerializeField, UsedImplicitly]
        private TimeUnitView _seconds;
        [SerializeField, UsedImplicitly]
        private TimeReactiveVariable _timeInSecVariable;
        [SerializeField, UsedImplicitly]
        private DigitsSpriteData _digitSprites;
        private readonly SerialDisposable _disposable = new SerialDisposable();

        private void Awake() =>
            _disposable.AddTo(gameObject);

        private void OnEnable() =>
            _disposable.Disposable = _timeInSecVariable.Property
                .Subscribe(RefreshView);

        private void OnDisable() =>
            _disposable.Disposable?.Dispose();

        private void RenderTime(TimeUnitView view, int number)
        {
            // Clamping keeps both digits in 0–9, so 125 shows 99 and negative values show 00.
            number = Math.Clamp(number, 0, 99);
            view.UnitSpriteRenderer.sprite = _digitSprites.GetSprite(number % 10);
            view.DozenSpriteRenderer.sprite = _digitSprites.GetSprite(number / 10);
        }

        private void RefreshView(TimeSpan time)
        {
            int seconds = time.Seconds;
            // The cast truncates total minutes without wrapping at hours: 3725 seconds gives 62
            // minutes and 5 seconds.
            int minutes = (int)time.TotalMinutes;

            // Once the time reaches 99 minutes, both fields read 99, so the display shows 99:99
            // instead of a wrong seconds value.
            if (time.TotalMinutes >= 99)
            {
                seconds = 99;
                minutes = 99;
            }

            RenderTime(_minutes, minutes);
            RenderTime(_seconds, seconds);
        }

        [Serializable]
        private class TimeUnitView
        {
            public SpriteRenderer UnitSpriteRenderer;
            public SpriteRenderer DozenSpriteRenderer;
        }
    }
}
