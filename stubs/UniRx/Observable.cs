// Stand-in for UniRx.Observable: the factories and operators the game calls, forwarding to
// System.Reactive.Linq.Observable; time operators run on Scheduler.MainThread (player-loop time).
using System;
using System.Collections.Generic;
using Rx = System.Reactive.Linq.Observable;
using RxScheduler = System.Reactive.Concurrency.IScheduler;

namespace UniRx
{
	public static partial class Observable
	{
		/// <summary>
		/// A null scheduler means Scheduler.MainThread. UniRx accepts any of its own schedulers,
		/// but here a scheduler that is not also a System.Reactive IScheduler fails this cast with
		/// an InvalidCastException.
		/// </summary>
		private static RxScheduler ToRx(IScheduler scheduler) => (RxScheduler)(scheduler ?? Scheduler.MainThread);

		public static IObservable<T> Return<T>(T value) => Rx.Return(value);

		public static IObservable<T> Throw<T>(Exception error) => Rx.Throw<T>(error);

		public static IObservable<T> Defer<T>(Func<IObservable<T>> observableFactory) => Rx.Defer(observableFactory);

		public static IObservable<T> CreateWithState<T, TState>(TState state, Func<TState, IObserver<T>, IDisposable> subscribe) =>
			Rx.Create<T>(observer => subscribe(state, observer));

		public static IObservable<long> Timer(TimeSpan dueTime, IScheduler scheduler = null) => Rx.Timer(dueTime, ToRx(scheduler));

		// Emits once dueTime went by, then every period.
		public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period, IScheduler scheduler = null) => Rx.Timer(dueTime, period, ToRx(scheduler));

		// Emits a value once dueTime went by with no newer one, on the player loop's clock.
		public static IObservable<T> Throttle<T>(this IObservable<T> source, TimeSpan dueTime, IScheduler scheduler = null) => Rx.Throttle(source, dueTime, ToRx(scheduler));

		public static IObservable<long> Interval(TimeSpan period, IScheduler scheduler = null) => Rx.Interval(period, ToRx(scheduler));

		public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) => Rx.Select(source, selector);

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);

		public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Rx.DistinctUntilChanged(source);

		public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);

		public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.TakeWhile(source, predicate);

		public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) => Rx.TakeUntil(source, other);

		public static IObservable<T> Repeat<T>(this IObservable<T> source) => Rx.Repeat(source);

		public static IObservable<T> Concat<T>(this IObservable<T> first, params IObservable<T>[] seconds)
		{
			var sources = new IObservable<T>[seconds.Length + 1];
			sources[0] = first;
			seconds.CopyTo(sources, 1);
			return Rx.Concat(sources);
		}

		public static IObservable<T> SkipUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) => Rx.SkipUntil(source, other);

		// Follows the latest inner stream, dropping the one before.
		public static IObservable<T> Switch<T>(this IObservable<IObservable<T>> sources) => Rx.Switch(sources);

		public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds)
		{
			var sources = new IObservable<T>[seconds.Length + 1];
			sources[0] = first;
			seconds.CopyTo(sources, 1);
			return Rx.Merge(sources);
		}

		public static IObservable<TResult> CombineLatest<TLeft, TRight, TResult>(this IObservable<TLeft> left, IObservable<TRight> right, Func<TLeft, TRight, TResult> selector) =>
			Rx.CombineLatest(left, right, selector);

		public static IObservable<TResult> CombineLatest<T1, T2, T3, TResult>(this IObservable<T1> source1, IObservable<T2> source2, IObservable<T3> source3, Func<T1, T2, T3, TResult> selector) =>
			Rx.CombineLatest(source1, source2, source3, selector);

		public static IObservable<TResult> CombineLatest<T1, T2, T3, T4, TResult>(this IObservable<T1> source1, IObservable<T2> source2, IObservable<T3> source3, IObservable<T4> source4, Func<T1, T2, T3, T4, TResult> selector) =>
			Rx.CombineLatest(source1, source2, source3, source4, selector);

		public static IObservable<TResult> CombineLatest<T1, T2, T3, T4, T5, T6, TResult>(this IObservable<T1> source1, IObservable<T2> source2, IObservable<T3> source3, IObservable<T4> source4, IObservable<T5> source5, IObservable<T6> source6, Func<T1, T2, T3, T4, T5, T6, TResult> selector) =>
			Rx.CombineLatest(source1, source2, source3, source4, source5, source6, selector);

		public static IObservable<IList<T>> CombineLatest<T>(this IEnumerable<IObservable<T>> sources) => Rx.CombineLatest(sources);

		// UniRx's ContinueWith: when the source completes, continues with the stream made from its last value.
		public static IObservable<TResult> ContinueWith<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector) =>
			Rx.SelectMany(Rx.TakeLast(source, 1), selector);

		public static IObservable<TResult> SelectMany<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector) => Rx.SelectMany(source, selector);

		public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);

		public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError) => Rx.Do(source, _ => { }, onError);

		public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) => Rx.Do(source, _ => { }, onCompleted);

		// Runs onSubscribe on each subscription, before the source is subscribed.
		public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action onSubscribe) =>
			Rx.Defer(() =>
			{
				onSubscribe();
				return source;
			});

		// Runs onCancel when the subscription is disposed before the source ended.
		public static IObservable<T> DoOnCancel<T>(this IObservable<T> source, Action onCancel) =>
			Rx.Create<T>(observer =>
			{
				var ended = false;
				var subscription = source.Subscribe(observer.OnNext, error =>
				{
					ended = true;
					observer.OnError(error);
				}, () =>
				{
					ended = true;
					observer.OnCompleted();
				});
				return System.Reactive.Disposables.Disposable.Create(() =>
				{
					if (!ended)
						onCancel();
					subscription.Dispose();
				});
			});

		public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) => Rx.Select(source, _ => Unit.Default);

		public static IObservable<Unit> ReturnUnit() => Rx.Return(Unit.Default);

		public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) => Rx.StartWith(source, value);

		public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => Rx.Skip(source, count);

		public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime, IScheduler scheduler = null) => Rx.Delay(source, dueTime, ToRx(scheduler));

		// The player loop runs every stream on the one main thread: notifications pass on as they come.
		public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) => source;

		// From the second value on, emits each value with the one before it.
		public static IObservable<Pair<T>> Pairwise<T>(this IObservable<T> source) =>
			Rx.Create<Pair<T>>(observer =>
			{
				var hasPrevious = false;
				var previous = default(T);
				return source.Subscribe(value =>
				{
					if (hasPrevious)
						observer.OnNext(new Pair<T>(previous, value));
					previous = value;
					hasPrevious = true;
				}, observer.OnError, observer.OnCompleted);
			});

		public static IObservable<TAccumulate> Scan<T, TAccumulate>(this IObservable<T> source, TAccumulate seed, Func<TAccumulate, T, TAccumulate> accumulator) =>
			Rx.Scan(source, seed, accumulator);

		// Follows whichever source emits first and drops the others.
		public static IObservable<T> Amb<T>(params IObservable<T>[] sources) => Rx.Amb(sources);

		// One Unit when the source completes, whatever it emitted.
		public static IObservable<Unit> AsSingleUnitObservable<T>(this IObservable<T> source) =>
			Rx.Select(Rx.LastOrDefaultAsync(source), _ => Unit.Default);

		public static IObservable<T> Empty<T>() => Rx.Empty<T>();

		// Runs onTerminate when the source completes or fails, before passing the end on.
		public static IObservable<T> DoOnTerminate<T>(this IObservable<T> source, Action onTerminate) =>
			Rx.Do(source, _ => { }, _ => onTerminate(), onTerminate);

		// Raises a TimeoutException when no value comes within dueTime.
		public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime, IScheduler scheduler = null) => Rx.Timeout(source, dueTime, ToRx(scheduler));
	}

	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source) => System.ObservableExtensions.Subscribe(source);

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => System.ObservableExtensions.Subscribe(source, onNext);

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) =>
			System.ObservableExtensions.Subscribe(source, onNext, onError);

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) =>
			System.ObservableExtensions.Subscribe(source, onNext, onCompleted);

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) =>
			System.ObservableExtensions.Subscribe(source, onNext, onError, onCompleted);
	}
}
