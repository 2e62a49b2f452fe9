using System;
using UniRx;

namespace Tools
{
	/// <summary>
	/// Helpers on observable streams.
	/// </summary>
	public static class RxExtensions
	{
		#region public methods

		/// <summary>
		/// Each value delayed by the given seconds of player-loop time; with no delay (zero or less)
		/// values pass on at once.
		/// </summary>
		public static IObservable<T> DelayInSec<T>(this IObservable<T> source, float delaySec)
			=> delaySec > 0f ? source.Delay(TimeSpan.FromSeconds(delaySec)) : source;

		#endregion
	}
}
