// Stand-in for UniRx.Triggers.ObservableDestroyTrigger: the component that AddTo(gameObject) puts on a
// GameObject; it disposes what was added to it when the GameObject is destroyed (its OnDestroy message,
// or, while it was never awake, a destroyed GameObject seen at a frame).
using System;
using UnityEngine;

namespace UniRx.Triggers
{
	[DisallowMultipleComponent]
	public class ObservableDestroyTrigger : MonoBehaviour
	{
		private CompositeDisposable _disposables;
		private IDisposable _sleepWatch;
		private bool _calledDestroy;

		private void OnDestroy() => RaiseOnDestroy();

		internal void AddDisposableOnDestroy(IDisposable disposable)
		{
			if (_calledDestroy || this == null)
			{
				disposable.Dispose();
				return;
			}
			(_disposables ??= new CompositeDisposable()).Add(disposable);
			if (_sleepWatch == null && !Behaviours.IsAwake(this))
				_sleepWatch = FrameStreams.Add(WatchWhileAsleep);
		}

		// A component that never woke gets no OnDestroy, as in Unity: watch its GameObject instead.
		private void WatchWhileAsleep()
		{
			if (this == null)
				RaiseOnDestroy();
			else if (Behaviours.IsAwake(this))
			{
				_sleepWatch.Dispose();
				_sleepWatch = null;
			}
		}

		private void RaiseOnDestroy()
		{
			if (_calledDestroy)
				return;
			_calledDestroy = true;
			_sleepWatch?.Dispose();
			_disposables?.Dispose();
		}
	}
}
