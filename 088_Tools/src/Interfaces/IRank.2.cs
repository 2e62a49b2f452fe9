/*
 * Exposes a single read-only integer rank for implementing types.
 */
using JetBrains.Annotations;

namespace Tools.Interfaces
{
	[Injected]
	public interface IRank
	{
		int Rank { get; }
	}
}
