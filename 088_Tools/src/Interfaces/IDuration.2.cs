using System;
using JetBrains.Annotations;

namespace Tools.Interfaces
{
	/// <summary>
	/// This interface adds a duration attribute to compatible objects.
	/// </summary>
	[Injected]
	public interface IDuration
	{
		/// <summary>
		/// A read-only length of time.
		/// </summary>
		TimeSpan Duration { get; }
	}
}
