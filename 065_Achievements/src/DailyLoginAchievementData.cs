/*
 * Daily-login achievement whose progress is the longest run of consecutive days played, read from
 * the play-session save data.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using SaveSystem;
using Debug = UnityEngine.Debug;

namespace Achievements
{
    [CreateAssetMenu(menuName = "Scriptables/Achievements/Daily Login")]
    public sealed class DailyLoginAchievementData : AchievementWithProgressData
    {
        [SerializeField]
        private DailyPlaySessionsSavedDataHolder _playSessionSavedData;

        /// <summary>
        /// Each read builds a new property that starts with the current streak and reads it again
        /// every time the session data loads.
        /// </summary>
        public override IReadOnlyReactiveProperty<int> CurrentValueProperty
        {
            get
            {
                return _playSessionSavedData.OnDataLoaded
                                            .StartWith(Unit.Default)
                                            .Select(_ => _playSessionSavedData.GetMaxConsecutiveDaysPlayed())
                                            .ToReactiveProperty();
            }
        }

        public override int GetCurrentValue()
        {
            return _playSessionSavedData.GetMaxConsecutiveDaysPlayed();
        }
    }
}
