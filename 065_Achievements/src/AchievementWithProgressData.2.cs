/*
 * Base for achievements unlocked once a counted value reaches a configured maximum; subclasses
 * supply the value and an observable of it.
 */
using UniRx;
using UnityEngine;

namespace Achievements
{
    public abstract class AchievementWithProgressData : AchievementData, IAchievementWithProgress
    {
        [SerializeField]
        private int _maxValue;

        public int MaxValue => _maxValue;

        public abstract int GetCurrentValue();

        /// <summary>
        /// Reaching the maximum exactly counts, so a max of 5 is met by 5 or more.
        /// </summary>
        public bool CanBeUnlocked()
            => GetCurrentValue() >= MaxValue;

        public abstract IReadOnlyReactiveProperty<int> CurrentValueProperty { get; }
    }
}
