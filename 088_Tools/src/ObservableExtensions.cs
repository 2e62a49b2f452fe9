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
		/// Each value, passed on the given number of seconds later (player-loop time); with no delay (zero or
		/// less) values pass on at once.
		/// </summary>
		public static IObservable<T> DelayInSec<T>(this IObservable<T> source, double delaySec)
			=> delaySec > 0 ? source.Delay(TimeSpan.FromSeconds(delaySec)) : source;
	}
}
