/*
 * Holds the current score as a reactive asset. Set and Reset change it without any extra signal,
 * while Increment also publishes the amount added.
 */
using System;
using UniRx;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = "Scriptables/Minigames/Game Score Variable")]
    public class GameScoreVariable : ScriptableObject
    {
        readonly ReactiveProperty<int> _score = new ReactiveProperty<int>();
        readonly Subject<int> _onScoreIncremented = new Subject<int>();

        public IReadOnlyReactiveProperty<int> Score => _score;

        public int Value => _score.Value;

        public IObservable<int> OnScoreIncremented => _onScoreIncremented;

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
            // This fires after the total is updated, so listeners that read Value see the new
            // total and receive only the delta, for example 5.
            _onScoreIncremented.OnNext(increment);
        }
    }
}
