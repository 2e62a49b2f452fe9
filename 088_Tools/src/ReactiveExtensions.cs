using System;
using UniRx;

namespace Tools
{
	/// <summary>
	/// Helpers on observables.
	/// </summary>
	public static class ReactiveExtensions
	{
		#region public methods

		/// <summary>
		/// The source's values, each sent the given seconds later (player-loop time); zero or less
		/// sends them at once.
		/// </summary>
		public static IObservable<T> DelayInSec<T>(this IObservable<T> source, float seconds)
		{
			return seconds > 0 ? source.Delay(TimeSpan.FromSeconds(seconds)) : source;
		}

		#endregion
	}
}
