// Stand-in for UniRx's AddTo: ties a subscription's life to a collection of disposables, or to a
// GameObject (disposed when it is destroyed, through its ObservableDestroyTrigger).
using System;
using System.Collections.Generic;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
		{
			container.Add(disposable);
			return disposable;
		}

		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
		{
			if (gameObject == null)
			{
				disposable.Dispose();
				return disposable;
			}
			var trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
			if (trigger == null)
				trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
			trigger.AddDisposableOnDestroy(disposable);
			return disposable;
		}

		public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
		{
			if (component == null)
			{
				disposable.Dispose();
				return disposable;
			}
			return disposable.AddTo(component.gameObject);
		}
	}
}
