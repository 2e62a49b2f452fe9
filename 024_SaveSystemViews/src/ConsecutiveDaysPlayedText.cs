/*
 * Shows the player's current run of consecutive play days when the text is enabled, and adds the
 * recorded maximum in parentheses with a localized label only when the two values differ.
 */
using TextTools;
using Tools;
using UnityEngine;
using UnityEngine.Serialization;

namespace SaveSystem.Views
{
    internal sealed class ConsecutiveDaysPlayedText : BasicText
    {
        [SerializeField] private GameText _maxLocalization;
        [SerializeField] private DailyPlaySessionsSavedDataHolder _playedSessionData;

        private void OnEnable() => SetText(GetText());

        private string GetText()
        {
            var consecutive = _playedSessionData.GetCurrentConsecutiveDaysPlayed();
            var max = _playedSessionData.GetMaxConsecutiveDaysPlayed();

            // Example: a current run of 3 and a maximum of 7 give "3 (label: 7)", while 7 and 7
            // give just "7".
            return consecutive == max 
                ? consecutive.ToCultureString() 
                : $"{consecutive.ToCultureString()} ({_maxLocalization}: {max})";
        }
    }
}
