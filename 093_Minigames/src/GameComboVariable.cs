/*
 * Keeps a shared combo counter as a reactive asset, clamped between zero and a serialized maximum
 * so that listeners of CurrentCombo see every change.
 */
using UniRx;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = "Scriptables/Minigames/Game Combo Variable")]
    public class GameComboVariable : ScriptableObject
    {
        [SerializeField] int _maxValue = 99;

        readonly ReactiveProperty<int> _combo = new ReactiveProperty<int>(0);

        public IReadOnlyReactiveProperty<int> CurrentCombo => _combo;

        public bool IsMax()
        {
            return Value == _maxValue;
        }

        public long Value => _combo.Value;

        public void Reset()
        {
            _combo.Value = 0;
        }

        public void Increment()
        {
            // The counter stops at the maximum: with 99 it stays at 99, and IsMax then reports
            // true.
            if (_combo.Value >= _maxValue) return;

            _combo.Value += 1;
        }
        public void Decrement()
        {
            if (_combo.Value == 0) return;

            _combo.Value -= 1;
        }
    }
}
