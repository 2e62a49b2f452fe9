// Stand-in for UniRx's ReactiveProperty<T>, ReadOnlyReactiveProperty<T> and their interfaces: a value
// that notifies its subscribers when it changes, and gives the current value on subscribe.
using System;
using System.Collections.Generic;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public interface IReadOnlyReactiveProperty<T> : IObservable<T>
	{
		T Value { get; }

		bool HasValue { get; }
	}

	public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>
	{
		new T Value { get; set; }
	}

	[Serializable]
	public class ReactiveProperty<T> : IReactiveProperty<T>, IDisposable
	{
		private readonly System.Reactive.Subjects.Subject<T> _changes = new System.Reactive.Subjects.Subject<T>();
		private readonly IDisposable _sourceSubscription;
		[SerializeField]
		private T _value;
		private bool _hasValue;
		private bool _isDisposed;

		public ReactiveProperty() : this(default(T))
		{
		}

		public ReactiveProperty(T initialValue)
		{
			_value = initialValue;
			_hasValue = true;
		}

		/// <summary>
		/// This constructor is internal here, though UniRx makes it public, so outside code builds
		/// a property from a stream only through ToReactiveProperty.
		/// </summary>
		internal ReactiveProperty(IObservable<T> source)
		{
			_sourceSubscription = source.Subscribe(value => Value = value, _changes.OnError);
		}

		public bool HasValue => _hasValue;

		public T Value
		{
			get => _value;
			set
			{
				if (_hasValue && EqualityComparer<T>.Default.Equals(_value, value))
					return;
				SetValueAndForceNotify(value);
			}
		}

		public void SetValueAndForceNotify(T value)
		{
			_value = value;
			_hasValue = true;
			if (!_isDisposed)
				_changes.OnNext(value);
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (_isDisposed)
			{
				observer.OnCompleted();
				return System.Reactive.Disposables.Disposable.Empty;
			}
			if (_hasValue)
				observer.OnNext(_value);
			return _changes.Subscribe(observer);
		}

		public void Dispose()
		{
			if (_isDisposed)
				return;
			_isDisposed = true;
			_sourceSubscription?.Dispose();
			_changes.OnCompleted();
		}

		public override string ToString() => _value == null ? "(null)" : _value.ToString();
	}

	public class ReadOnlyReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable
	{
		private readonly ReactiveProperty<T> _property;

		public ReadOnlyReactiveProperty(IObservable<T> source)
		{
			_property = new ReactiveProperty<T>(source);
		}

		public T Value => _property.Value;

		public bool HasValue => _property.HasValue;

		public IDisposable Subscribe(IObserver<T> observer) => _property.Subscribe(observer);

		public void Dispose() => _property.Dispose();

		public override string ToString() => _property.ToString();
	}

	public static class ReactivePropertyExtensions
	{
		public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source) => new ReactiveProperty<T>(source);

		public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source, T initialValue) => new ReactiveProperty<T>(Rx.StartWith(source, initialValue));

		public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source) => new ReadOnlyReactiveProperty<T>(source);

		/// <summary>
		/// Checks HasValue at each subscription, whereas UniRx checks it once, when this method is
		/// called.
		/// </summary>
		public static IObservable<T> SkipLatestValueOnSubscribe<T>(this IReadOnlyReactiveProperty<T> source) =>
			Rx.Defer(() => source.HasValue ? Rx.Skip(source, 1) : source);
	}
}
