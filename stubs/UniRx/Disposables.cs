// Stand-in for UniRx's disposables (CompositeDisposable, SerialDisposable, Disposable): wrappers over
// System.Reactive's, which are sealed, so that `using UniRx;` alone names them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
	/// <summary>
	/// Unlike UniRx's CompositeDisposable, this wrapper has no IsDisposed property and no
	/// constructor that takes disposables.
	/// </summary>
	public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
	{
		private readonly System.Reactive.Disposables.CompositeDisposable _inner = new System.Reactive.Disposables.CompositeDisposable();

		public int Count => _inner.Count;

		public bool IsReadOnly => false;

		public void Add(IDisposable item) => _inner.Add(item);

		public bool Remove(IDisposable item) => _inner.Remove(item);

		public void Clear() => _inner.Clear();

		public bool Contains(IDisposable item) => _inner.Contains(item);

		public void CopyTo(IDisposable[] array, int arrayIndex) => _inner.CopyTo(array, arrayIndex);

		public void Dispose() => _inner.Dispose();

		public IEnumerator<IDisposable> GetEnumerator() => _inner.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public sealed class SerialDisposable : IDisposable
	{
		private readonly System.Reactive.Disposables.SerialDisposable _inner = new System.Reactive.Disposables.SerialDisposable();

		public IDisposable Disposable
		{
			get => _inner.Disposable;
			set => _inner.Disposable = value;
		}

		public void Dispose() => _inner.Dispose();
	}
}
