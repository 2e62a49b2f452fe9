/*
 * Writes the saved total play duration as a localized string each time the text is enabled.
 */
using Localization;
using TextTools;
using UnityEngine;

namespace SaveSystem.Views
{
    internal sealed class GameTimeView : BasicText
    {
        [SerializeField] private GameDurationSavedDataHolder _gameDuration;

        private void OnEnable() => SetText(_gameDuration.Duration.ToLocalizedString());
    }
}
