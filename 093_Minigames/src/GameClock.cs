/*
 * Asset holding elapsed play time in milliseconds as a reactive double, with whole-second views.
 * Writers reset it or add milliseconds or seconds, and readers observe or poll it.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = Tools.Constants.ScriptableAssetMenuPath + "Minigames/Clock")]
    public class GameClock : ScriptableObject
    {
        public IReadOnlyReactiveProperty<double> ElapsedTimeMsProperty => _property;

        /// <summary>
        /// Truncates toward zero, so 2999.9 ms gives 2 s. Each read builds a new derived property.
        /// </summary>
        public IReadOnlyReactiveProperty<long> ElapsedTimeSecondsRoundedProperty =>
            _property
                .Select(p => (long)(p / 1000f))
                .ToReadOnlyReactiveProperty();

        public double ElapsedTimeMs => _property.Value;
        /// <summary>
        /// Reads through a freshly derived property built from the current millisecond value.
        /// </summary>
        public long ElapsedTimeSeconds => ElapsedTimeSecondsRoundedProperty.Value;

        private readonly ReactiveProperty<double> _property = new ReactiveProperty<double>(0);

        public void Reset()
        {
            _property.Value = 0;
        }

        public void IncrementInMs(double elapsedTimeMs)
        {
            _property.Value += elapsedTimeMs;
        }
        
        public void IncrementInSeconds(float elapsedTimeSeconds)
        {
            // Example: a 0.016 s frame adds 16 ms.
            IncrementInMs(elapsedTimeSeconds * 1000);
        }
    }
}
