// Stand-in for UniRx's AddTo: ties a subscription's life to a collection of disposables.
using System;
using System.Collections.Generic;

namespace UniRx
{
	public static partial class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
		{
			container.Add(disposable);
			return disposable;
		}
	}
}
