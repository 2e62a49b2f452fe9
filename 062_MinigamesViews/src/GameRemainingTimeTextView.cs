/*
 * Renders the time left as a localized time string in the current language: the limit in
 * milliseconds minus the clock's elapsed milliseconds. It refreshes on every clock update.
 */
using System;
using Localization;
using TextTools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class GameRemainingTimeTextView : BasicText
    {
        [SerializeField]
        private GameTimeLimitData _timeLimit;

        [SerializeField]
        private GameClock _clock;

        [SerializeField]
        private LanguageVariable _currentLanguage;

        private void Start()
        {
            _clock.ElapsedTimeMsProperty.Subscribe(RefreshView).AddTo(gameObject);
        }

        private void RefreshView(double clockMs)
        {
            // The language is read at each tick, so a language change only shows once the clock
            // next changes.
            var remainingTimeText =
                (TimeSpan.FromMilliseconds(_timeLimit.TimeLimitMiliSeconds - clockMs)).ToLocalizedString(
                    _currentLanguage.Value);
            SetText(remainingTimeText);
        }
    }
}
