/*
 * Adds a numeric goal to achievements: subclasses supply the current value and a reactive stream
 * of it, and the achievement becomes unlockable once that value reaches MaxValue.
 */
using UnityEngine;
using UniRx;

namespace Achievements
{
    public interface IAchievementWithProgress : IAchievement
    {
        int MaxValue { get; }
        int GetCurrentValue();
        bool CanBeUnlocked();
    }


    public abstract class AchievementWithProgressData : AchievementData, IAchievementWithProgress
    {
        [SerializeField]
        private int _maxValue;


        public abstract int GetCurrentValue();


        public abstract IReadOnlyReactiveProperty<int> CurrentValueProperty { get; }


        public int MaxValue => _maxValue;


        /// <summary>
        /// Inclusive check: with MaxValue 7, a current value of 7 passes.
        /// </summary>
        public bool CanBeUnlocked()
        {
            return GetCurrentValue() >= MaxValue;
        }
    }
}
