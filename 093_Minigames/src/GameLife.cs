/*
 * Asset holding the current life count as a reactive int, plus a separate signal raised on each
 * loss.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = Tools.Constants.ScriptableAssetMenuPath + "Minigames/Game Life Reactive")]
    public class GameLife : ScriptableObject
    {
        private readonly ReactiveProperty<int> _property = new ReactiveProperty<int>(0);

        /// <summary>
        /// Fires after every LooseOne, even when the count was already zero or below, because the
        /// count is not clamped.
        /// </summary>
        private readonly Subject<Unit> _onLifeLost = new Subject<Unit>();
        
        public IReactiveProperty<int> Property => _property;

        public int Value => _property.Value;

        public IObservable<Unit> OnLifeLost => _onLifeLost;

        /// <summary>
        /// Set replaces the count without raising the loss signal.
        /// </summary>
        public void Set(int life)
        {
            _property.Value = life;
        }

        public void LooseOne()
        {
            _property.Value -= 1;
            _onLifeLost.OnNext(Unit.Default);
        }
    }
}
