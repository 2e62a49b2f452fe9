/*
 * Runs a process on request, with an observable success event and a reactive availability flag.
 */
using System;
using JetBrains.Annotations;
using UniRx;

namespace Tools.Interfaces
{
	[Injected]
	public interface IProcessor
	{
		IObservable<Unit> SuccessEvent { get; }
		IReadOnlyReactiveProperty<bool> IsProcessAvailable { get; }

		void Process();
	}
}
