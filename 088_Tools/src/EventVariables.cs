/*
 * ScriptableObject assets that broadcast values through a UniRx Subject. Fire pushes a value only
 * to current subscribers of Event, and nothing is kept for later ones.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tools
{
    public abstract class EventVariable<T> : ScriptableObject
    {
        private readonly Subject<T> _event = new Subject<T>();

        public IObservable<T> Event => _event;

        public void Fire(T value) {
            _event.OnNext(value);
        }
    }
    
    [CreateAssetMenu(menuName = "Scriptables/Variables/Events/Bool")]
    public class BoolEventVariable : EventVariable<bool>
    {
    }
}
