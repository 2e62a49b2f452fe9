// Stand-in for UniRx's frame streams (EveryUpdate, TimerFrame, ThrottleFrame, BatchFrame, DelayFrame,
// DelayFrameSubscription, ObserveEveryValueChanged):
// counted in player-loop frames, ticking when PlayerLoop raises FrameStreams.
using System;
using System.Collections.Generic;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	// All frame counts tick at the FrameStreams pass, whatever the type.
	public enum FrameCountType
	{
		Update,
		FixedUpdate,
		EndOfFrame,
	}

	public static partial class Observable
	{
		// Emits 0, 1, 2... once a frame, at the FrameStreams pass.
		public static IObservable<long> EveryUpdate() =>
			Rx.Create<long>(observer =>
			{
				var count = 0L;
				return FrameStreams.Add(() => observer.OnNext(count++));
			});

		// The frame streams tick at the frame's end: once a frame, as EveryUpdate.
		public static IObservable<Unit> EveryEndOfFrame() => Rx.Select(EveryUpdate(), _ => Unit.Default);

		// Emits 0 then completes, dueTimeFrameCount frames after the current one (0: at this frame's end).
		public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update) =>
			Rx.Create<long>(observer =>
			{
				var frames = 0;
				IDisposable registration = null;
				registration = FrameStreams.Add(() =>
				{
					if (frames++ < dueTimeFrameCount)
						return;
					registration.Dispose();
					observer.OnNext(0L);
					observer.OnCompleted();
				});
				return registration;
			});

		// Emits a value once frameCount frames went by with no newer one.
		public static IObservable<T> ThrottleFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update) =>
			Rx.Switch(Rx.Select(source, value => Rx.Select(TimerFrame(frameCount, frameCountType), _ => value)));

		// UniRx's default: the values of this frame, emitted at its end.
		public static IObservable<IList<T>> BatchFrame<T>(this IObservable<T> source) =>
			BatchFrame(source, 0, FrameCountType.EndOfFrame);

		// Gathers the values from the first one on and emits them as one list frameCount frames later (0: at
		// this frame's end).
		public static IObservable<IList<T>> BatchFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType) =>
			Rx.Create<IList<T>>(observer =>
			{
				var batch = new List<T>();
				IDisposable timer = null;
				var subscription = source.Subscribe(value =>
				{
					batch.Add(value);
					if (timer != null)
						return;
					timer = TimerFrame(frameCount, frameCountType).Subscribe(_ =>
					{
						var values = batch;
						batch = new List<T>();
						timer = null;
						observer.OnNext(values);
					});
				}, observer.OnError, observer.OnCompleted);
				return System.Reactive.Disposables.Disposable.Create(() =>
				{
					subscription.Dispose();
					timer?.Dispose();
				});
			});

		// Emits each value frameCount frames after it came.
		public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update) =>
			Rx.SelectMany(source, value => Rx.Select(TimerFrame(frameCount, frameCountType), _ => value));

		// Emits the selected value at once, then at each frame when it differs from the last one; completes once
		// the source, a Unity object, is destroyed.
		public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector, FrameCountType frameCountType = FrameCountType.Update, bool fastDestroyCheck = false)
			where TSource : class =>
			Rx.Create<TProperty>(observer =>
			{
				bool IsGone() => source == null || (source is UnityEngine.Object unityObject && unityObject == null);
				if (IsGone())
				{
					observer.OnCompleted();
					return System.Reactive.Disposables.Disposable.Empty;
				}
				var last = propertySelector(source);
				observer.OnNext(last);
				IDisposable registration = null;
				registration = FrameStreams.Add(() =>
				{
					if (IsGone())
					{
						registration.Dispose();
						observer.OnCompleted();
						return;
					}
					var current = propertySelector(source);
					if (System.Collections.Generic.EqualityComparer<TProperty>.Default.Equals(current, last))
						return;
					last = current;
					observer.OnNext(current);
				});
				return registration;
			});

		public static IObservable<T> DelayFrameSubscription<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update) =>
			Rx.SelectMany(TimerFrame(frameCount, frameCountType), _ => source);
	}
}
