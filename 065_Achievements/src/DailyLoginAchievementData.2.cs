/*
 * Progress achievement whose value is the longest run of consecutive days played, taken from the
 * daily play-session save data.
 */
using SaveSystem;
using UniRx;
using UnityEngine;

namespace Achievements
{
    [CreateAssetMenu(menuName = "Scriptables/Achievements/Daily Login")]
    public sealed class DailyLoginAchievementData : AchievementWithProgressData
    {
        [SerializeField]
        private DailyPlaySessionsSavedDataHolder _playSessionSavedData;

        /// <summary>
        /// Builds a new property on each get: it starts with the current run length and recomputes
        /// it on every load of the play-session data, so each caller holds its own instance and
        /// subscription.
        /// </summary>
        public override IReadOnlyReactiveProperty<int> CurrentValueProperty
            => _playSessionSavedData.OnDataLoaded
                .StartWith(Unit.Default)
                .Select(_ => _playSessionSavedData.GetMaxConsecutiveDaysPlayed())
                .ToReactiveProperty();

        public override int GetCurrentValue()
            => _playSessionSavedData.GetMaxConsecutiveDaysPlayed();
    }
}
