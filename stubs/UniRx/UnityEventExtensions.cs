// Stand-in for UniRx's UnityEvent extensions: a UnityEvent as a stream, listening while subscribed.
using System;
using UnityEngine.Events;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class UnityEventExtensions
	{
		public static IObservable<Unit> AsObservable(this UnityEvent unityEvent) =>
			Rx.Create<Unit>(observer =>
			{
				UnityAction call = () => observer.OnNext(Unit.Default);
				unityEvent.AddListener(call);
				return System.Reactive.Disposables.Disposable.Create(() => unityEvent.RemoveListener(call));
			});

		public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent) =>
			Rx.Create<T>(observer =>
			{
				UnityAction<T> call = observer.OnNext;
				unityEvent.AddListener(call);
				return System.Reactive.Disposables.Disposable.Create(() => unityEvent.RemoveListener(call));
			});
	}
}
