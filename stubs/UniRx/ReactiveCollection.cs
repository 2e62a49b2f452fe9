// Stand-in for UniRx's ReactiveCollection<T>: a list that raises add, remove, replace, reset and
// count-changed events, with the event structs (CollectionAddEvent...).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public readonly struct CollectionAddEvent<T>
	{
		public int Index { get; }
		public T Value { get; }

		public CollectionAddEvent(int index, T value)
		{
			Index = index;
			Value = value;
		}

		public override string ToString() => $"Index:{Index} Value:{Value}";
	}

	public readonly struct CollectionRemoveEvent<T>
	{
		public int Index { get; }
		public T Value { get; }

		public CollectionRemoveEvent(int index, T value)
		{
			Index = index;
			Value = value;
		}

		public override string ToString() => $"Index:{Index} Value:{Value}";
	}

	public readonly struct CollectionReplaceEvent<T>
	{
		public int Index { get; }
		public T OldValue { get; }
		public T NewValue { get; }

		public CollectionReplaceEvent(int index, T oldValue, T newValue)
		{
			Index = index;
			OldValue = oldValue;
			NewValue = newValue;
		}

		public override string ToString() => $"Index:{Index} OldValue:{OldValue} NewValue:{NewValue}";
	}

	public interface IReadOnlyReactiveCollection<T> : IEnumerable<T>
	{
		int Count { get; }

		T this[int index] { get; }

		IObservable<CollectionAddEvent<T>> ObserveAdd();

		IObservable<int> ObserveCountChanged(bool notifyCurrentCount = false);

		IObservable<CollectionRemoveEvent<T>> ObserveRemove();

		IObservable<CollectionReplaceEvent<T>> ObserveReplace();

		IObservable<Unit> ObserveReset();
	}

	/// <summary>
	/// UniRx's collection interfaces also declare Move and ObserveMove, which raise and report a
	/// move event; this stub has neither, so an item can only be moved by removing and inserting
	/// it, which raises remove and add events instead.
	/// </summary>
	public interface IReactiveCollection<T> : IList<T>, IReadOnlyReactiveCollection<T>
	{
		new int Count { get; }
	}

	public class ReactiveCollection<T> : Collection<T>, IReactiveCollection<T>, IDisposable
	{
		private readonly System.Reactive.Subjects.Subject<CollectionAddEvent<T>> _add = new System.Reactive.Subjects.Subject<CollectionAddEvent<T>>();
		private readonly System.Reactive.Subjects.Subject<CollectionRemoveEvent<T>> _remove = new System.Reactive.Subjects.Subject<CollectionRemoveEvent<T>>();
		private readonly System.Reactive.Subjects.Subject<CollectionReplaceEvent<T>> _replace = new System.Reactive.Subjects.Subject<CollectionReplaceEvent<T>>();
		private readonly System.Reactive.Subjects.Subject<Unit> _reset = new System.Reactive.Subjects.Subject<Unit>();
		private readonly System.Reactive.Subjects.Subject<int> _countChanged = new System.Reactive.Subjects.Subject<int>();

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			_add.OnNext(new CollectionAddEvent<T>(index, item));
			_countChanged.OnNext(Count);
		}

		protected override void RemoveItem(int index)
		{
			var item = this[index];
			base.RemoveItem(index);
			_remove.OnNext(new CollectionRemoveEvent<T>(index, item));
			_countChanged.OnNext(Count);
		}

		protected override void SetItem(int index, T item)
		{
			var oldItem = this[index];
			base.SetItem(index, item);
			_replace.OnNext(new CollectionReplaceEvent<T>(index, oldItem, item));
		}

		protected override void ClearItems()
		{
			var countBefore = Count;
			base.ClearItems();
			_reset.OnNext(Unit.Default);
			if (countBefore > 0)
				_countChanged.OnNext(Count);
		}

		public IObservable<CollectionAddEvent<T>> ObserveAdd() => Rx.AsObservable(_add);

		public IObservable<int> ObserveCountChanged(bool notifyCurrentCount = false) =>
			notifyCurrentCount ? Rx.Defer(() => Rx.StartWith(_countChanged, Count)) : Rx.AsObservable(_countChanged);

		public IObservable<CollectionRemoveEvent<T>> ObserveRemove() => Rx.AsObservable(_remove);

		public IObservable<CollectionReplaceEvent<T>> ObserveReplace() => Rx.AsObservable(_replace);

		public IObservable<Unit> ObserveReset() => Rx.AsObservable(_reset);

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
