/*
 * Holds a combo counter as a shared asset that observers watch through CurrentCombo. Increment
 * stops at _maxValue, Decrement stops at zero, and Reset returns it to zero.
 */
using UniRx;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = "Scriptables/Minigames/Game Combo Variable")]
    public class GameComboVariable : ScriptableObject
    {
        [SerializeField] private int _maxValue = 99;
        
        public IReadOnlyReactiveProperty<int> CurrentCombo => _combo;
        public bool IsMax()
        {
            return Value == _maxValue;
        }

        private readonly ReactiveProperty<int> _combo = new ReactiveProperty<int>(0);

        public long Value => _combo.Value;
        
        public void Reset()
        {
            _combo.Value = 0;
        }
        
        public void Increment()
        {
            // Clamped at the top: with _maxValue 99, a call at 99 leaves the value at 99, so IsMax
            // stays true.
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
