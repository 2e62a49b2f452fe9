/*
 * Displays the time left as a localized time span, computed on each clock update as the limit in
 * milliseconds minus the clock's elapsed milliseconds, for as long as the GameObject lives.
 */
using System;
using Localization;
using Tools;
using TextTools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    sealed class GameRemainingTimeTextView : BasicText
    {
        [SerializeField]
        private GameTimeLimitData _timeLimit = default;
        [SerializeField]
        private GameClock _clock         = default;

        void Start()
        {
            _clock.ElapsedTimeMsProperty.Subscribe(RefreshView).AddTo(gameObject);
        }

        void RefreshView(double clockMs)
        {            
            SetText((TimeSpan.FromMilliseconds(_timeLimit.TimeLimitMiliSeconds - clockMs)).ToLocalizedString());
        }
    }
}
