using System;
using UniRx;

namespace Tools
{
	/// <summary>
	/// Helpers on observable streams.
	/// </summary>
	public static class ObservableExtensions
	{
		/// <summary>
		/// Each value, passed on the given number of seconds later (player-loop time).
		/// </summary>
		public static IObservable<T> DelayInSec<T>(this IObservable<T> source, double seconds)
			=> source.Delay(TimeSpan.FromSeconds(seconds));
	}
}
