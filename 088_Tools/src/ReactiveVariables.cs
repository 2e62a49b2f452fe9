using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Tools
{
    public abstract class ReactiveVariable<T> : ScriptableObject // can't be serialized in inspector. Can be used with Events instead to have Ack messages.
    {
        /// <summary>
        /// A readonly field is not serialized by Unity, so the value lives only in memory.
        /// </summary>
        private readonly ReactiveProperty<T> _property = new ReactiveProperty<T>(default(T));
        public IReactiveProperty<T> Property => _property;
        public T Value => _property.Value;
        
        public void SetValue(T value, bool forceNotify = false) {
            if (forceNotify) {
                _property.SetValueAndForceNotify(value);
                return;
            }
            _property.Value = value;
        }
    }
    
    [CreateAssetMenu(menuName = "Scriptables/Variables/Reactive/Int")]
    public class IntReactiveVariable : ReactiveVariable<int>
    {
        /// <summary>
        /// Uses default unchecked arithmetic, so going past int.MaxValue wraps to a negative value.
        /// </summary>
        public void Increment(int inc) {
            var newValue = Value + inc;
            SetValue(newValue);
        }
    }
    
    [CreateAssetMenu(menuName = "Scriptables/Variables/Reactive/Long")]
    public class ReactiveLongVariable : ReactiveVariable<long>
    {
    }
    
    [CreateAssetMenuAttribute(menuName = "Scriptables/Variables/Reactive/Bool")]
    public class BoolReactiveVariable : ReactiveVariable<bool>
    {
    }

    [CreateAssetMenu(menuName = "Scriptables/Variables/Reactive/Time")]
    public class TimeReactiveVariable : ReactiveVariable<TimeSpan>
    {
        private readonly Subject<TimeSpan> _onInit = new Subject<TimeSpan>();
        public IObservable<TimeSpan> OnInit => _onInit;

        /// <summary>
        /// OnInit fires before SetValue, so OnInit subscribers still read the previous Value. For
        /// example, Init(90) sets the value to 00:01:30.
        /// </summary>
        public void Init(float seconds = 0) {
            var time = TimeSpan.FromSeconds(seconds);
            _onInit.OnNext(time);
            SetValue(time);
        }

        /// <summary>
        /// Negative seconds lower the time. The result can go below zero.
        /// </summary>
        public void Increment(float seconds) {
            SetValue(Value.Add(TimeSpan.FromSeconds(seconds)));
        }
    }
    
    [CreateAssetMenu(menuName = "Scriptables/Variables/Reactive/Vector 2")]
    public class Vector2ReactiveVariable : ReactiveVariable<Vector2>
    {
    }
    
    /// <summary>
    /// Equality is checked by array reference, so changing elements in place emits nothing. Assign
    /// a new array, or use forceNotify.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Variables/Reactive/String array")]
    public class StringArrayReactiveVariable : ReactiveVariable<string[]>
    {
    }

    /// <summary>
    /// Abstract class for entities that can be stored in ScriptableObjects in an observable way, very easily,
    /// without being tied to any other class.
    ///
    /// Attach them to UI and it changes the UI on any modification whatsoever.
    /// No references between classes required, e.g. two managers can exchange information quite simply.
    /// No framework to learn : just instantiate me, modify my data, and see me change. It also allows
    /// notifying UI components whenever the same data is assigned.
    /// </summary>
    public abstract class ReactiveCollectionVariable<T> : ScriptableObject
    {
        private readonly ReactiveCollection<T> _value = new ReactiveCollection<T>();
        public IReadOnlyReactiveCollection<T> Value => _value;

        public void Clear() {
            _value.Clear();
        }

        public void Add(T element, bool unique = true) {
            if (unique && _value.Contains(element)) return;
            _value.Add(element);
        }

        /// <summary>
        /// Removes only the first matching element, if there is one.
        /// </summary>
        public void Remove(T element) {
            _value.Remove(element);
        }
        
        /// <summary>
        /// This is a linear search over the collection.
        /// </summary>
        public bool Contains(T element) {
            return Value.Contains(element);
        }

        public int Count => Value?.Count ?? 0;
    }
    
    /// <summary>
    /// Abstract class to create observable dictionaries, see <see cref="ReactiveCollectionVariable{T}"/>.
    /// </summary>
    public abstract class ReactiveDictionaryVariable<K, V> : ScriptableObject
    {
        private ReactiveDictionary<K, V> _value = new ReactiveDictionary<K, V>();
        public IReadOnlyReactiveDictionary<K, V> Value => _value;

        public void Clear() {
            _value.Clear();
        }

        /// <summary>
        /// The indexer overwrites an existing key without error, emitting a replace rather than an
        /// add.
        /// </summary>
        public void AddOrReplace(K key, V value) {
            _value[key] = value;
        }

        public void Remove(K key) {
            _value.Remove(key);
        }

        /// <summary>
        /// Returns default(V) for a missing key, so a stored default value looks the same as an
        /// absent one.
        /// </summary>
        public V TryGet(K key)
        {
            return _value.ContainsKey(key) ? _value[key] : default(V);
        }
    }
}
