// Stand-in for UniRx's Observable.FromCoroutine and the MainThreadDispatcher that runs it: each
// subscription starts the routine as a player-loop coroutine on a hidden dispatcher object kept
// across scenes; disposing the subscription cancels the routine's token and stops its messages.
using System;
using System.Collections;
using System.Threading;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static partial class Observable
	{
		public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine) =>
			Rx.Create<T>(observer =>
			{
				var cancel = new CancellationTokenSource();
				var guarded = System.Reactive.Observer.Create<T>(
					value => { if (!cancel.IsCancellationRequested) observer.OnNext(value); },
					error => { if (!cancel.IsCancellationRequested) observer.OnError(error); },
					() => { if (!cancel.IsCancellationRequested) observer.OnCompleted(); });
				MainThreadDispatcher.StartCoroutine(coroutine(guarded, cancel.Token));
				return System.Reactive.Disposables.Disposable.Create(cancel.Cancel);
			});
	}

	public sealed class MainThreadDispatcher : MonoBehaviour
	{
		private static MainThreadDispatcher _instance;

		private static MainThreadDispatcher Instance
		{
			get
			{
				if (_instance == null)
				{
					var go = new GameObject("MainThreadDispatcher");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<MainThreadDispatcher>();
				}
				return _instance;
			}
		}

		public static new Coroutine StartCoroutine(IEnumerator routine) => ((MonoBehaviour)Instance).StartCoroutine(routine);
	}
}
