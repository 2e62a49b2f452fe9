// Stand-in for UniRx's ReactiveDictionary<K, V>: a dictionary that raises add, remove, replace, reset
// and count-changed events, with the event structs (DictionaryAddEvent...).
using System;
using System.Collections;
using System.Collections.Generic;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public readonly struct DictionaryAddEvent<TKey, TValue>
	{
		public TKey Key { get; }
		public TValue Value { get; }

		public DictionaryAddEvent(TKey key, TValue value)
		{
			Key = key;
			Value = value;
		}

		public override string ToString() => $"Key:{Key} Value:{Value}";
	}

	public readonly struct DictionaryRemoveEvent<TKey, TValue>
	{
		public TKey Key { get; }
		public TValue Value { get; }

		public DictionaryRemoveEvent(TKey key, TValue value)
		{
			Key = key;
			Value = value;
		}

		public override string ToString() => $"Key:{Key} Value:{Value}";
	}

	public readonly struct DictionaryReplaceEvent<TKey, TValue>
	{
		public TKey Key { get; }
		public TValue OldValue { get; }
		public TValue NewValue { get; }

		public DictionaryReplaceEvent(TKey key, TValue oldValue, TValue newValue)
		{
			Key = key;
			OldValue = oldValue;
			NewValue = newValue;
		}

		public override string ToString() => $"Key:{Key} OldValue:{OldValue} NewValue:{NewValue}";
	}

	/// <summary>
	/// UniRx's read-only dictionary interface also declares Count, TryGetValue, ObserveRemove,
	/// ObserveReset and ObserveCountChanged; this one declares only the indexer, ContainsKey,
	/// ObserveAdd and ObserveReplace.
	/// </summary>
	public interface IReadOnlyReactiveDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
	{
		TValue this[TKey key] { get; }

		bool ContainsKey(TKey key);

		IObservable<DictionaryAddEvent<TKey, TValue>> ObserveAdd();

		IObservable<DictionaryReplaceEvent<TKey, TValue>> ObserveReplace();
	}

	public class ReactiveDictionary<TKey, TValue> : IReadOnlyReactiveDictionary<TKey, TValue>, IDictionary<TKey, TValue>, IDisposable
	{
		private readonly Dictionary<TKey, TValue> _inner = new Dictionary<TKey, TValue>();
		private readonly System.Reactive.Subjects.Subject<DictionaryAddEvent<TKey, TValue>> _add = new System.Reactive.Subjects.Subject<DictionaryAddEvent<TKey, TValue>>();
		/// <summary>
		/// Remove, Clear and Add push into this and the next two subjects, but unlike UniRx, this
		/// stub has no ObserveRemove, ObserveReset or ObserveCountChanged, so nothing can subscribe
		/// to them.
		/// </summary>
		private readonly System.Reactive.Subjects.Subject<DictionaryRemoveEvent<TKey, TValue>> _remove = new System.Reactive.Subjects.Subject<DictionaryRemoveEvent<TKey, TValue>>();
		private readonly System.Reactive.Subjects.Subject<DictionaryReplaceEvent<TKey, TValue>> _replace = new System.Reactive.Subjects.Subject<DictionaryReplaceEvent<TKey, TValue>>();
		private readonly System.Reactive.Subjects.Subject<Unit> _reset = new System.Reactive.Subjects.Subject<Unit>();
		private readonly System.Reactive.Subjects.Subject<int> _countChanged = new System.Reactive.Subjects.Subject<int>();

		public int Count => _inner.Count;

		public bool IsReadOnly => false;

		public ICollection<TKey> Keys => _inner.Keys;

		public ICollection<TValue> Values => _inner.Values;

		public TValue this[TKey key]
		{
			get => _inner[key];
			set
			{
				if (_inner.TryGetValue(key, out var oldValue))
				{
					_inner[key] = value;
					_replace.OnNext(new DictionaryReplaceEvent<TKey, TValue>(key, oldValue, value));
					return;
				}
				Add(key, value);
			}
		}

		public void Add(TKey key, TValue value)
		{
			_inner.Add(key, value);
			_add.OnNext(new DictionaryAddEvent<TKey, TValue>(key, value));
			_countChanged.OnNext(Count);
		}

		public bool Remove(TKey key)
		{
			if (!_inner.TryGetValue(key, out var oldValue))
				return false;
			_inner.Remove(key);
			_remove.OnNext(new DictionaryRemoveEvent<TKey, TValue>(key, oldValue));
			_countChanged.OnNext(Count);
			return true;
		}

		public void Clear()
		{
			var countBefore = Count;
			_inner.Clear();
			_reset.OnNext(Unit.Default);
			if (countBefore > 0)
				_countChanged.OnNext(Count);
		}

		public bool ContainsKey(TKey key) => _inner.ContainsKey(key);

		public bool TryGetValue(TKey key, out TValue value) => _inner.TryGetValue(key, out value);

		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

		bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_inner).Contains(item);

		void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)_inner).CopyTo(array, arrayIndex);

		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) =>
			((ICollection<KeyValuePair<TKey, TValue>>)this).Contains(item) && Remove(item.Key);

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _inner.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public IObservable<DictionaryAddEvent<TKey, TValue>> ObserveAdd() => Rx.AsObservable(_add);

		public IObservable<DictionaryReplaceEvent<TKey, TValue>> ObserveReplace() => Rx.AsObservable(_replace);

		public void Dispose()
		{
			_add.OnCompleted();
			_remove.OnCompleted();
			_replace.OnCompleted();
			_reset.OnCompleted();
			_countChanged.OnCompleted();
		}
	}
}
