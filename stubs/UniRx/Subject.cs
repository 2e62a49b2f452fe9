// Stand-in for UniRx.Subject<T> and ISubject<T>: a thin wrapper over System.Reactive's Subject<T>.
using System;

namespace UniRx
{
	public interface ISubject<T> : IObserver<T>, IObservable<T>
	{
	}

	/// <summary>
	/// UniRx's Subject also exposes HasObservers, which this wrapper lacks.
	/// </summary>
	public class Subject<T> : ISubject<T>, IDisposable
	{
		private readonly System.Reactive.Subjects.Subject<T> _inner = new System.Reactive.Subjects.Subject<T>();

		public void OnNext(T value) => _inner.OnNext(value);

		public void OnError(Exception error) => _inner.OnError(error);

		public void OnCompleted() => _inner.OnCompleted();

		public IDisposable Subscribe(IObserver<T> observer) => _inner.Subscribe(observer);

		public void Dispose() => _inner.Dispose();
	}
}
