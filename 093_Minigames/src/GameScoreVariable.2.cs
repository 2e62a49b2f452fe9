/*
 * Holds the current score as a shared asset. Set and Reset overwrite it, while Increment adds to
 * it and also publishes the added amount, so listeners can react to each gain rather than to the
 * total.
 */
using System;
using UniRx;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = "Scriptables/Minigames/Game Score Variable")]
    public class GameScoreVariable : ScriptableObject
    {
        public IReadOnlyReactiveProperty<int> Score => _score;
        public int Value => _score.Value;
        public IObservable<int> OnScoreIncremented => _onScoreIncremented;
        
        private readonly ReactiveProperty<int> _score = new ReactiveProperty<int>();
        
        private readonly Subject<int> _onScoreIncremented = new Subject<int>();
        
        public void Reset()
        {
            _score.Value = 0;
        }

        public void Set(int score)
        {
            _score.Value = score;
        }
        
        public void Increment(int increment)
        {
            _score.Value += increment;
            // Fires after the total is updated, so a listener reading Value sees the new score.
            _onScoreIncremented.OnNext(increment);
        }
        
    }
}
